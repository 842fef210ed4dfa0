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
	/// The first deal (both sides' cards), then each side's mulligan, then the end of it (once this
	/// side's mulligan came back).
	/// </summary>
	public virtual void ReceiveDeal(NetworkBattleReceiver.ReceiveData receiveData, bool isPlayer)
	{
		if (IsFirstDeal(receiveData))
		{
			RaiseDeal(receiveData);
			return;
		}
		RaiseMulligan(receiveData, isPlayer);
		if (NoteMulligan(isPlayer))
		{
			RaiseEndMulligan();
		}
	}

	/// <summary>
	/// Notes that one side's mulligan came back; true once the mulligan is over.
	/// </summary>
	protected virtual bool NoteMulligan(bool isPlayer)
	{
		if (isPlayer)
		{
			_networkBattleData.isPlayerMulliganEnd = true;
		}
		return _networkBattleData.isPlayerMulliganEnd;
	}

	protected bool IsFirstDeal(NetworkBattleReceiver.ReceiveData receiveData)
	{
		return !_networkBattleData.isPlayerMulliganEnd && receiveData.dealIndexes.Count + receiveData.oppoDealIndexes.Count > 0 && OnReceiveDeal != null && !_isDealt;
	}

	bool _isDealt;

	protected void RaiseDeal(NetworkBattleReceiver.ReceiveData receiveData)
	{
		_isDealt = true;
		foreach (Func<List<int>, List<int>, VfxBase> handler in OnReceiveDeal.GetInvocationList())
		{
			_battleMgr.VfxMgr.RegisterSequentialVfx(handler(receiveData.dealIndexes, receiveData.oppoDealIndexes));
		}
	}

	protected void RaiseMulligan(NetworkBattleReceiver.ReceiveData receiveData, bool isPlayer)
	{
		var mulligan = isPlayer ? OnReceivePlayerMulligan : OnReceiveOpponentMulligan;
		if (mulligan == null)
		{
			return;
		}
		foreach (Func<List<int>, VfxBase> handler in mulligan.GetInvocationList())
		{
			_battleMgr.VfxMgr.RegisterSequentialVfx(handler(isPlayer ? receiveData.dealIndexes : receiveData.oppoDealIndexes));
		}
	}

	protected void RaiseEndMulligan()
	{
		if (OnEndMulligan == null)
		{
			return;
		}
		foreach (Func<VfxBase> handler in OnEndMulligan.GetInvocationList())
		{
			_battleMgr.VfxMgr.RegisterSequentialVfx(handler());
		}
	}
}
