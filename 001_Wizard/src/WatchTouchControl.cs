/*
 * Touch handling for watching a battle. From the constructor on, attack, emote, card play and
 * evolve are all blocked, each by a flag that outside code may clear. Card hits are looked up
 * across both sides so the viewer can still open card details. Arrow dragging and alerts are
 * switched off.
 */
using System.Linq;
using UnityEngine;
using Wizard.Battle.Touch;
using Wizard.Battle.View.Vfx;

public class WatchTouchControl : NetworkTouchControl
{
	private const float IDLE_TIME = 20f; //いつもとは異なる挙動をやめた時間
	private const int IDLE_EMOTE_KIND = 3; //アイドル時のエモート種類

	private Coroutine idleTimeCoroutine; //いつもとは異なる挙動をやめた時間のコルーチン格納変数
	private ClassCharaPrm.EmotionType _previousEmotionType; //観戦時にエモートすると1回目のエモートだけなぜか動作しないので、それを解決するために一つ前のエモートを格納しておく

	public WatchTouchControl(BattleMgrBase battleMgr, BattleCamera battleCamera, BackGroundBase backGround) : base(battleMgr, battleCamera, backGround)
	{
		notAttackFlag = true;
		notEmoteFlag = true;
		notDragPlayCardFlag = true;
		notEvolCardFlag = true;
	}

	/// <summary>
	/// The setter is public but the getter is private, so other code can switch the block on or off
	/// but only this class reads it.
	/// </summary>
	public bool notAttackFlag
	{
		private get;
		set;
	}

	public bool notEmoteFlag
	{
		private get;
		set;
	}

	public bool notDragPlayCardFlag
	{
		private get;
		set;
	}

	public bool notEvolCardFlag
	{
		private get;
		set;
	}

	protected override bool IsFeasibleAttack()
	{
		if (notAttackFlag)
		{
			return false;
		}

		return base.IsFeasibleAttack();
	}

	protected override bool IsFeasibleEmote()
	{
		if (notEmoteFlag)
		{
			return false;
		}

		return base.IsFeasibleEmote();
	}

	protected override bool IsFeasiblePlayCard()
	{
		if (notDragPlayCardFlag)
		{
			return false;
		}

		return base.IsFeasiblePlayCard();
	}

	protected override bool IsFeasibleEvol()
	{
		if (notEvolCardFlag)
		{
			return false;
		}

		return base.IsFeasibleEvol();
	}


	//観戦では矢印のドラッグ処理は実施しない
	protected override void StopDraggingArrow()
	{
	}

	protected override BattleCardBase GetHitCardFromRayCastHit(RaycastHit hit)
	{
		// The collider is taken to sit on a child of the card's root object.
		GameObject cardRootGameObject = hit.collider.gameObject.transform.parent.gameObject;

		// Lookup order is own cards, own selection list, enemy cards, then enemy selection list.
		// The first match wins, and null means no card was hit.
		BattleCardBase selectedCard = BattlePlayer.FindCardFromGameObject(cardRootGameObject);
		if (selectedCard != null)
		{
			return selectedCard;
		}
		selectedCard = BattlePlayer.BattleView.GetSelectCardList().FirstOrDefault(s => s.BattleCardView.GameObject == cardRootGameObject); //アビリティ対象選択や身代わり表示中にのイメージ
		if (selectedCard != null)
		{
			return selectedCard;
		}
		BattleCardBase enemyCard = BattleEnemy.FindCardFromGameObject(cardRootGameObject);
		if (enemyCard != null)
		{
			return enemyCard;
		}

		enemyCard = BattleEnemy.BattleView.GetSelectCardList().FirstOrDefault(s => s.BattleCardView.GameObject == cardRootGameObject); //アビリティ対象選択や身代わり表示中にのイメージ
		if (enemyCard != null)
		{
			return enemyCard;
		}

		return null;
	}

	protected override void WatchChoiceDetail(BattleCardBase hitCard, ParallelVfxPlayer parallelVfx)
	{
		// Only cards outside hand, deck and play get handled here. A card at less than full scale
		// gets the selection processor but no detail panel.
		if (hitCard != null && !hitCard.IsInHand && !hitCard.IsInDeck && !hitCard.IsInplay)
		{
			_hitCard = hitCard;
			var selectTouchProcessor = new SelectCardProcessor(_battleMgr, _hitCard, _inputMgr, _pressedCard != null);

			parallelVfx.Register(RegisterTouchProcessor(selectTouchProcessor));
			if (hitCard.BattleCardView.Transform.localScale.x >= 1f)
			{
				StartOpenHandDetail(_hitCard, false);
			}
		}
	}

	protected override void HideAlert()
	{
		_alertCard = null;
	}

	protected override bool IsShowingAlert()
	{
		return false; //観戦では警告表示はないのでfalse
	}
}
