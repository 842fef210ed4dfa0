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
		PlayerBattleView = new NullPlayerBattleView();
		PlayerEmotion = new Wizard.Battle.Card.InnerOptions.NullPlayerEmotion();
	}

	/// <summary>
	/// The view of the side (hand, status panel, turn end button), made when the battle scene
	/// loads; a view that shows nothing in a battle without a scene.
	/// </summary>
	public BattlePlayerView PlayerBattleView { get; set; }
	public override BattlePlayerViewBase BattleView { get { return PlayerBattleView; } }
	/// <summary>
	/// The user's emote buttons; ones that show nothing until the battle scene gives its own.
	/// </summary>
	public IPlayerEmotion PlayerEmotion { get; set; }

	/// <summary>
	/// How many times the user touched a card to play it this battle.
	/// </summary>
	public int PlayCardTouchCount { get; set; }

	/// <summary>
	/// True from the start of the player's turn until its effects are over.
	/// </summary>
	public bool IsTurnStartEffectNotFinished { get; private set; }

	/// <summary>
	/// The cards left in the deck, for the information of the battle log.
	/// </summary>
	public List<BattleCardBase> DeckSkillCardList { get { return DeckCardList.ToList(); } }

	/// <summary>
	/// Whether any of the player's cards in play can attack.
	/// </summary>
	public bool CheckAttackableCards()
	{
		return InPlayCards.Any(c => c.Attackable);
	}

	/// <summary>
	/// Raised after the player's turn has started (and the card was drawn); the effects it returns
	/// are played in order. Its handlers are for that turn alone: they are dropped once raised
	/// (a tutorial adds the one of its popup due at each turn's start).
	/// </summary>
	public event Func<VfxBase> OnAfterPlayerTurnStart;
	public event Func<SkillProcessor, VfxBase> OnTurnStartBeforeDraw;
	public event Action OnShortageDeck;

	public override VfxBase TurnStart(SkillProcessor skillProcessor, bool isDraw = true)
	{
		IsTurnStartEffectNotFinished = true;
		var result = SequentialVfxPlayer.Create();
		if (OnTurnStartBeforeDraw != null)
		{
			foreach (Func<SkillProcessor, VfxBase> handler in OnTurnStartBeforeDraw.GetInvocationList())
			{
				result.Register(handler(skillProcessor));
			}
		}
		result.Register(base.TurnStart(skillProcessor, isDraw));
		Func<VfxBase> afterTurnStart = OnAfterPlayerTurnStart;
		OnAfterPlayerTurnStart = null;
		result.Register(Raise(afterTurnStart));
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
		IsTurnStartEffectNotFinished = false;
		UpdateHandCardsPlayability(true);
	}


	/// <summary>
	/// The user's hand shows which cards can be played now (isCanPlayCard false: none).
	/// </summary>
	public new void UpdateHandCardsPlayability(bool isCanPlayCard = true)
	{
		base.UpdateHandCardsPlayability(isCanPlayCard);
	}

	public BattleCardBase FindCardFromGameObject(GameObject gameObject)
	{
		return AllCards.FirstOrDefault(c => c.BattleCardView != null && c.BattleCardView.GameObject == gameObject);
	}

	public VfxBase Recovery()
	{
		return InstantVfx.Create(() => UpdateHandCardsPlayability(true));
	}

	public override BattlePlayerBase CreateVirtualPlayer()
	{
		return new BattlePlayer(BattleMgr);
	}
}
