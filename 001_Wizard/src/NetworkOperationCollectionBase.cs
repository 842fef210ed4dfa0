using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Plays out one operation the server reported (a card played, an attack, an evolve, a pick of
/// targets) on the side that did it.
/// </summary>
public class NetworkOperationCollectionBase
{
	protected readonly NetworkBattleManagerBase _battleMgr;
	protected readonly OperateMgr _operateMgr;
	protected readonly NetworkBattleReceiver.ReceiveData _receivedData;
	protected readonly NetworkBattleData _networkBattleData;
	protected readonly bool _isPlayer;

	public NetworkOperationCollectionBase(NetworkBattleManagerBase battleMgr, OperateMgr operateMgr, NetworkBattleReceiver.ReceiveData receivedData, NetworkBattleData networkBattleData, bool isPlayer)
	{
		_battleMgr = battleMgr;
		_operateMgr = operateMgr;
		_receivedData = receivedData;
		_networkBattleData = networkBattleData;
		_isPlayer = isPlayer;
	}

	protected BattleCardBase ActingCard
	{
		get { return NetworkBattleGenericTool.GetIndexToCardBase(_battleMgr, _battleMgr.GetBattlePlayer(_isPlayer), _receivedData.playCardIndex); }
	}

	protected List<BattleCardBase> TargetCards
	{
		get { return _receivedData.targetIndexes.Select(t => NetworkBattleGenericTool.IndexTextToCard(_battleMgr, t)).Where(c => c != null).ToList(); }
	}

	/// <summary>
	/// A card was played, attacked or evolved.
	/// </summary>
	public virtual void SlideObject()
	{
		var card = ActingCard;
		if (card == null)
		{
			return;
		}
		var targets = TargetCards;
		VfxBase vfx;
		switch ((NetworkBattleSender.SLIDE_OBJECT_TYPE)_receivedData.actionType)
		{
			case NetworkBattleSender.SLIDE_OBJECT_TYPE.Attack:
				vfx = targets.Count > 0 ? _operateMgr.Attack(card, targets[0], _isPlayer) : null;
				break;
			case NetworkBattleSender.SLIDE_OBJECT_TYPE.Evolve:
				vfx = _operateMgr.EvolutionCard(card, _isPlayer, targets);
				break;
			case NetworkBattleSender.SLIDE_OBJECT_TYPE.Play:
				vfx = _operateMgr.PlayCard(card, _isPlayer, targets);
				break;
			default:
				vfx = null;
				break;
		}
		if (vfx != null)
		{
			_battleMgr.VfxMgr.RegisterSequentialVfx(vfx);
		}
	}

	/// <summary>
	/// Targets were picked for a skill.
	/// </summary>
	public virtual void SelectObjectOperation()
	{
		foreach (var target in TargetCards)
		{
			_operateMgr.SelectCard(target, false);
		}
	}

	/// <summary>
	/// The side is about to end its turn.
	/// </summary>
	public virtual void TurnEndReady()
	{
	}
}
