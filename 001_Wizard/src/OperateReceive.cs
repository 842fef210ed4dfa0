using System;
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Hands the mulligan messages of a network battle to the mulligan phase: the deal, each side's
/// exchanged cards and the end of the mulligan.
/// </summary>
public class OperateReceive
{
	protected readonly NetworkBattleManagerBase _battleMgr;
	protected readonly RegisterActionManager _registerActionManager;
	protected readonly OperateMgr _operateMgr;
	protected readonly NetworkBattleData _networkBattleData;

	public OperateReceive(NetworkBattleManagerBase battleMgr, RegisterActionManager registerActionManager, OperateMgr operateMgr, NetworkBattleData networkBattleData)
	{
		_battleMgr = battleMgr;
		_registerActionManager = registerActionManager;
		_operateMgr = operateMgr;
		_networkBattleData = networkBattleData;
	}

	public event Func<List<int>, List<int>, VfxBase> OnReceiveDeal;
	public event Func<List<int>, VfxBase> OnReceivePlayerMulligan;
	public event Func<List<int>, VfxBase> OnReceiveOpponentMulligan;
	public event Func<VfxBase> OnEndMulligan;

	/// <summary>
	/// The first deal (both sides' cards), then each side's mulligan, then the end of it.
	/// </summary>
	public virtual void ReceiveDeal(NetworkBattleReceiver.ReceiveData receiveData, bool isPlayer)
	{
		var vfxMgr = _battleMgr.VfxMgr;
		if (!_networkBattleData.isPlayerMulliganEnd && receiveData.dealIndexes.Count > 0 && OnReceiveDeal != null)
		{
			foreach (Func<List<int>, List<int>, VfxBase> handler in OnReceiveDeal.GetInvocationList())
			{
				vfxMgr.RegisterSequentialVfx(handler(isPlayer ? receiveData.dealIndexes : new List<int>(), isPlayer ? new List<int>() : receiveData.dealIndexes));
			}
			return;
		}
		var mulligan = isPlayer ? OnReceivePlayerMulligan : OnReceiveOpponentMulligan;
		if (mulligan != null)
		{
			foreach (Func<List<int>, VfxBase> handler in mulligan.GetInvocationList())
			{
				vfxMgr.RegisterSequentialVfx(handler(receiveData.dealIndexes));
			}
		}
		if (isPlayer)
		{
			_networkBattleData.isPlayerMulliganEnd = true;
		}
		if (_networkBattleData.isPlayerMulliganEnd && OnEndMulligan != null)
		{
			foreach (Func<VfxBase> handler in OnEndMulligan.GetInvocationList())
			{
				vfxMgr.RegisterSequentialVfx(handler());
			}
		}
	}
}
