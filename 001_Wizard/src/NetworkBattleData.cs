/// <summary>
/// What a network battle remembers of the messages it received.
/// </summary>
public class NetworkBattleData
{
	protected readonly NetworkBattleManagerBase _battleMgr;
	NetworkBattleReceiver.ReceiveData _receiveData = new NetworkBattleReceiver.ReceiveData();

	public NetworkBattleData(NetworkBattleManagerBase battleMgr)
	{
		_battleMgr = battleMgr;
	}

	public bool isPlayerMulliganEnd;
	public bool isReceiveTurnEndAction;

	/// <summary>
	/// The data of the last message received.
	/// </summary>
	public NetworkBattleReceiver.ReceiveData GetReceiveData()
	{
		return _receiveData;
	}

	public void SetReceiveData(NetworkBattleReceiver.ReceiveData receiveData)
	{
		_receiveData = receiveData;
	}
}
