/*
 * Plays the deck-out win sequence for the side passed in. Both effects load first behind loading
 * screens. A card from that side's holder then flies forward, a change effect plays with its
 * sound, and the card tints to CARD_COLOR. Finally the win effect appears on the card and flies to
 * the opposing class card while the card is hidden.
 */
using UnityEngine;
using Cute;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// デッキアウトで勝利した時の演出
	/// </summary>
	public class DeckOutWinVfx : SequentialVfxPlayer
	{
		#region Consts

		public static readonly Vector3 CARD_EFFECT_POSITION = new Vector3(0f, -110f, -500f);
		
		private static readonly float MOVE_TIME = 1f;
		private static readonly float EFFECT_TIME = 2f;
		private static readonly float EFFECT_DELAY_TIME = 0.75f;
		private static readonly float EFFECT_MOVE_TIME = 0.25f;
		private static readonly string DECK_OUT_WIN_EFFECT = "stt_deckout_win_1";
		private static readonly string DECK_OUT_EFFECT = "btl_deckout_change_1";
		private static readonly string SE_DECK_OUT_WIN = "se_btl_deckout_win_1";
		private static readonly Color CARD_COLOR = new Color(1f, 0.875f, 0.25f);

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="battlePlayer">勝利した方の敵対象</param>
		public DeckOutWinVfx(BattlePlayerBase battlePlayer)
		{
			BattleMgrBase battleMgr = battlePlayer.BattleMgr;
			// The card comes from the holder of the side passed in, either the player's or the
			// enemy's.
			GameObject holderObject = battlePlayer.IsPlayer ? battleMgr.CardHolder : battleMgr.ECardHolder;
			GameObject card = null;
			GameObject effectGameObject = null;
			GameObject deckOutEffect = null;
			
			// The load callbacks fill these locals. Later steps read them through lambdas because
			// the objects only exist once loading has finished.
			WaitLoadEffectVfx loadVfx = new WaitLoadEffectVfx(DECK_OUT_WIN_EFFECT, (e) => effectGameObject = e);
			WaitLoadEffectAndSetSeVfx changeVfx = new WaitLoadEffectAndSetSeVfx(DECK_OUT_EFFECT, SE_DECK_OUT_WIN, (e) => deckOutEffect = e);

			this.Register(SequentialVfxPlayer.Create(
				UIManager.GetInstance().CreateNowLoadingVfx(loadVfx),
				UIManager.GetInstance().CreateNowLoadingVfx(changeVfx),
				InstantVfx.Create(() =>
				{
					// GetChild throws if the holder has no child at the index GetMaxDeckCount
					// returns.
					card = holderObject.transform.GetChild(battleMgr.GetMaxDeckCount(battlePlayer.IsPlayer)).gameObject;
					card.transform.SetParent(battleMgr.BtlContainer.transform);

					Vector3 position = CARD_EFFECT_POSITION;
					iTween.MoveTo(card, iTween.Hash("position", position, "time", MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
					// Uses the rotation constant of SetShortageDeckWinVfx.
					iTween.RotateTo(card, iTween.Hash("rotation", SetShortageDeckWinVfx.CARD_EFFECT_ROTATION, "time", MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
				}),
				new PlayEffectAndSeVfx(()=>deckOutEffect, Vector3.zero, false, false),
				WaitVfx.Create(MOVE_TIME / 2),
				InstantVfx.Create(() => TweenColor.Begin(card.gameObject, MOVE_TIME / 2, CARD_COLOR)),
				WaitVfx.Create(MOVE_TIME / 2),

				new PlayEffectVfx(() => effectGameObject, () => card.transform.position, false, false),
				InstantVfx.Create(() =>
				{
					effectGameObject.transform.position = card.transform.position;
					// The target is the opposing class card: the enemy's when battlePlayer is the
					// player, otherwise the player's.
					Vector3 playerPosition = battlePlayer.IsPlayer ? battleMgr.BattleEnemy.Class.BattleCardView.Transform.position : battleMgr.BattlePlayer.Class.BattleCardView.Transform.position;
					// The flight starts after 2 × 0.75 = 1.5 s and lasts 2 × 0.25 = 0.5 s. The two
					// waits below cover exactly those spans, and the card is hidden between them.
					iTween.MoveTo(effectGameObject, iTween.Hash("position", playerPosition, "time", EFFECT_TIME * EFFECT_MOVE_TIME, "delay", EFFECT_TIME * EFFECT_DELAY_TIME, "easetype", iTween.EaseType.easeInQuad));
				}),
				WaitVfx.Create(EFFECT_TIME * EFFECT_DELAY_TIME),

				InstantVfx.Create(() =>
				{
					card.SetActive(false);
				}),
				WaitVfx.Create(EFFECT_TIME * EFFECT_MOVE_TIME)
			));
		}

		#endregion
	}
}
