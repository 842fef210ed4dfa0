using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard;
using Wizard.Battle.Player.Emotion;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The side of the user of this client.
/// </summary>
public class BattlePlayer : BattlePlayerBase
{
	public BattlePlayer(BattleMgrBase battleMgr) : base(battleMgr, true)
	{
	}

	/// <summary>
	/// The view of the side (hand, status panel, turn end button), made when the battle scene
	/// loads; null in a battle without a scene.
	/// </summary>
	public BattlePlayerView PlayerBattleView { get; set; }
	public BattlePlayerViewBase BattleView { get { return PlayerBattleView; } }
	public HandControl HandControl { get { return BattleView != null ? BattleView.HandControl : null; } }
	public IStatusPanelControl StatusPanelControl { get { return BattleView != null ? BattleView.StatusPanelControl : null; } }
	public BattleCamera BattleCamera { get { return BattleMgr._battleCamera; } }
	public IPlayerEmotion Emotion { get; set; }
	public PlayerEmotion PlayerEmotion { get { return Emotion as PlayerEmotion; } }
	public IClassInfomationUI _classInfomationUI;

	/// <summary>
	/// Raised after the player's turn has started (and the card was drawn); the effects it returns
	/// are played in order.
	/// </summary>
	public event Func<VfxBase> OnAfterPlayerTurnStart;
	public event Func<VfxBase> OnTurnStartBeforeDraw;
	public event Action OnShortageDeck;

	public override VfxBase TurnStart(SkillProcessor skillProcessor, bool isDraw = true)
	{
		var result = SequentialVfxPlayer.Create();
		result.Register(Raise(OnTurnStartBeforeDraw));
		result.Register(base.TurnStart(skillProcessor, isDraw));
		result.Register(Raise(OnAfterPlayerTurnStart));
		return result;
	}

	public override VfxBase SendShortageDeck()
	{
		if (OnShortageDeck != null)
		{
			OnShortageDeck();
		}
		return base.SendShortageDeck();
	}

	static VfxBase Raise(Func<VfxBase> handlers)
	{
		if (handlers == null)
		{
			return NullVfx.GetInstance();
		}
		var result = SequentialVfxPlayer.Create();
		foreach (Func<VfxBase> handler in handlers.GetInvocationList())
		{
			result.Register(handler());
		}
		return result;
	}

	/// <summary>
	/// The turn start effects are over: the player may act.
	/// </summary>
	public void TurnStartEffectEnd()
	{
		UpdateHandCardsPlayability(true);
	}

	public VfxBase LoadResources()
	{
		var result = ParallelVfxPlayer.Create();
		foreach (var card in AllCards)
		{
			result.Register(card.LoadResource());
		}
		return result;
	}

	public BattleCardBase FindCardFromGameObject(GameObject gameObject)
	{
		return AllCards.FirstOrDefault(c => c.BattleCardView != null && c.BattleCardView.GameObject == gameObject);
	}

	public void Recovery()
	{
		UpdateHandCardsPlayability(true);
	}

	public void InitHandParameterIconPos(HandParameter.IconLayout layout)
	{
		foreach (var card in HandCardList.Where(c => c.BattleCardView != null))
		{
			card.BattleCardView.InitHandParameterIconPos(layout);
		}
	}

	public void UpdateHandCostViewStrategy()
	{
		foreach (var card in HandCardList.Where(c => c.BattleCardView != null))
		{
			card.BattleCardView.UpdateCostViewStrategy(true);
		}
	}

	public override BattlePlayerBase CreateVirtualPlayer()
	{
		return new BattlePlayer(BattleMgr);
	}
}
