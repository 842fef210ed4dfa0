using System.Collections.Generic;
using Wizard;
using Wizard.RoomMatch;

/// <summary>
/// Reads the messages of a replay: the recorded operations of both sides are played back as
/// they were received in the battle. The connection messages of the battle (the opponent's
/// disconnection and return) and the touches are not shown again, and the end of the replay is
/// decided by the replay itself.
/// </summary>
public class NetworkReplayBattleReceiver : NetworkBattleReceiver
{
	public NetworkReplayBattleReceiver(NetworkBattleManagerBase battleMgr) : base(battleMgr)
	{
	}

	public override void ReceivedMessage(NetworkBattleDefine.NetworkBattleURI uri, bool hasSequenceNumber, Dictionary<string, object> data, bool isPlayer = false, WatchDataHandler dataHandler = null)
	{
		switch (uri)
		{
			case NetworkBattleDefine.NetworkBattleURI.OppoDisconnect:
			case NetworkBattleDefine.NetworkBattleURI.Resume:
			case NetworkBattleDefine.NetworkBattleURI.JudgeResult:
				return;
		}
		base.ReceivedMessage(uri, hasSequenceNumber, data, isPlayer, dataHandler);
	}

	public override void ReceivedTouchData(NetworkBattleDefine.NetworkBattleURI uri, bool hasSequenceNumber, Dictionary<string, object> data, bool isOwner, WatchDataHandler dataHandler)
	{
	}
}
