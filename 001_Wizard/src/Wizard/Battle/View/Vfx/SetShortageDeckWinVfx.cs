/*
 * Plays the deck-out win animation on one card of the player's or enemy's card holder. The card is
 * lifted toward a fixed point in front of the board and spun around Y. Partway through the spin
 * its texture is swapped to the "sleeve_deckout_win" texture and two loaded effects play. The card
 * is then moved back to its holder and its original local position and rotation. The constructor
 * registers one sequential chain in which each InstantVfx starts iTween motions and the WaitVfx
 * after it gives them time to run. Locals captured by the lambdas carry values from earlier steps
 * to later ones.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class SetShortageDeckWinVfx : SequentialVfxPlayer
	{
		private static readonly float MOVE_TIME = 1.0f;
		private static readonly float TURN_TIME_1 = 0.5f;
		private static readonly float TURN_TIME_2 = 1.2f;
		private static readonly float END_WAIT_TIME = 1.5f;
		private static readonly float END_MOVE_TIME = 1f;

		/// <summary>
		/// Fraction of the move used for the linear first leg. With MOVE_TIME 1.0 the card covers
		/// 25% of the distance in 0.25 s and the rest in 0.75 s. The return trip uses the same
		/// split of END_MOVE_TIME in reverse order.
		/// </summary>
		private static readonly float MOVE_INTERMEDIATE_TIME = 0.25f;
		public static readonly Vector3 CARD_EFFECT_POSITION = new Vector3(0f, -50f, -500f);
		public static readonly Vector3 CARD_EFFECT_ROTATION = new Vector3(-10f, 0f, 0f);
		public static readonly Vector3 HALF_ROTATE_Y = new Vector3(0f, 180f, 0f);
		/// <summary>
		/// iTween's RotateBy treats these amounts as fractions of a full turn, so 0.25 is 90
		/// degrees, 0.22 is 79.2 degrees and 0.05 is 18 degrees.
		/// </summary>
		private static readonly float START_CARD_ROTATE_Y= 0.25f;
		private static readonly float MIDDLE_CARD_ROTATE_Y= 0.22f;
		private static readonly float END_CARD_ROTATE_Y = 0.05f;

		public SetShortageDeckWinVfx(bool isPlayer, SkillBase skill)
		{
			// In forecast mode nothing is registered, so this player finishes without showing
			// anything.
			if (BattleMgrBase.IsForecast) return;

			BattleMgrBase battleMgr = BattleMgrBase.GetIns();

			GameObject card = null;
			var holderObject = (isPlayer ? battleMgr.CardHolder : battleMgr.ECardHolder);

			if (holderObject.transform.childCount > 0)
			{
				// The child at the index returned by GetMaxDeckCount is the card that gets
				// animated; the childCount test only handles a holder with no children.
				card = holderObject.transform.GetChild(battleMgr.GetMaxDeckCount(isPlayer)).gameObject;
			}
			else
			{
				//デッキが無い場合はここでreturn
				return;
			}

			if (card != null)
			{
				Transform cardTransform = card.transform;
				Vector3 position = cardTransform.localPosition;
				Vector3 rotation = cardTransform.localEulerAngles;
				// Starts as the local position but is overwritten with the world position after
				// the first leg, and it is used with islocal false on the way back.
				Vector3 intermediatePosition = cardTransform.localPosition;

				//復帰シーンの場合はもはやカットインを再生できる時間がないので
				//カットインを再生せずにデッキが削られたかのように描画を差し替える
				if (battleMgr.IsRecovery)
				{
					MeshRenderer meshRenderer = card.GetComponent<MeshRenderer>();
					// Recovery shows the end state only: the texture is swapped and nothing is
					// registered.
					meshRenderer.material.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath("sleeve_deckout_win", Cute.ResourcesManager.AssetLoadPathType.BattleTexture, true), true, false) as Texture;
					return;
				}
				
				GameObject effect1GameObject = null;
				GameObject effect2GameObject = null;

				// Both effects load in parallel. The callbacks store them in the captured locals,
				// which the later PlayEffectVfx lambdas read when they run, after loading has
				// finished.
				var EnsureEffectLoadedVfx = ParallelVfxPlayer.Create(
				new WaitLoadEffectVfx("stt_deckout_change_1", e => 
					effect1GameObject = e),
				new WaitLoadEffectVfx("stt_deckout_change_2", e => 
				effect2GameObject = e));

				// スリーブフリップ演出開始に「ロード中」表示
				this.Register(
					SequentialVfxPlayer.Create(
						UIManager.GetInstance().CreateNowLoadingVfx(EnsureEffectLoadedVfx),
				
						//シーケンスの最初にToBackの子に移動させて、最終的に戻す
						InstantVfx.Create(() =>
					{
						// The card is detached from its holder for the whole animation and
						// reattached to holderObject in the return step.
						cardTransform.SetParent(battleMgr.BtlContainer.transform);
						// The x/y target is a 25% blend toward CARD_EFFECT_POSITION. For example,
						// a card at local x 400 goes to 0*0.25 + 400*0.75 = 300 in 0.25 s.
						iTween.MoveTo(card, iTween.Hash(
							"x", CARD_EFFECT_POSITION.x *MOVE_INTERMEDIATE_TIME + cardTransform.localPosition.x *(1-MOVE_INTERMEDIATE_TIME),
							"y", CARD_EFFECT_POSITION.y *MOVE_INTERMEDIATE_TIME + cardTransform.localPosition.y *(1-MOVE_INTERMEDIATE_TIME),
							"time", MOVE_TIME*MOVE_INTERMEDIATE_TIME,
							"islocal", true,
							"easetype", iTween.EaseType.linear
						));
						// The tilt runs over the whole MOVE_TIME while the two move legs run one
						// after the other.
						iTween.RotateTo(card, iTween.Hash(
							"rotation", CARD_EFFECT_ROTATION,
							"time", MOVE_TIME,
							"islocal", true,
							"easetype", iTween.EaseType.easeInOutExpo
						));
					}),

					WaitVfx.Create(MOVE_TIME *MOVE_INTERMEDIATE_TIME),
					InstantVfx.Create(() =>
					{
						// Saves the world position reached after the first leg; the return move at
						// the end goes back through this point.
						intermediatePosition = cardTransform.position;
						iTween.MoveTo(card, iTween.Hash(
							"position", CARD_EFFECT_POSITION,
							"time", MOVE_TIME *(1-MOVE_INTERMEDIATE_TIME),
							"islocal", true,
							"easetype", iTween.EaseType.easeOutQuart
						));
					}),

					WaitVfx.Create(MOVE_TIME /2 -MOVE_TIME *MOVE_INTERMEDIATE_TIME),
					ParallelVfxPlayer.Create(
						WaitVfx.Create(MOVE_TIME /2),
						new PlayEffectVfx(() => effect1GameObject, () => card.transform.position, false, true)
					),

					InstantVfx.Create(() =>
					{
						// Stops the tilt and any other tween still running on the card before the
						// spin begins.
						iTween.Stop(card);
						iTween.RotateBy(card, iTween.Hash(
							"y", START_CARD_ROTATE_Y,
							"time", TURN_TIME_1 /2,
							"easetype", iTween.EaseType.easeInQuint
						));
					}),
					
					// カード半回転
					WaitVfx.Create(TURN_TIME_1 /2),
					ParallelVfxPlayer.Create(
						InstantVfx.Create(() =>
						{
							// Runs after the first 90-degree turn. The texture is swapped and the
							// card is turned a further 180 degrees at once while effect 2 plays on
							// it.
							MeshRenderer meshRenderer = card.GetComponent<MeshRenderer>();
							meshRenderer.material.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath("sleeve_deckout_win", Cute.ResourcesManager.AssetLoadPathType.BattleTexture, true), true, false) as Texture;
							cardTransform.Rotate(HALF_ROTATE_Y);
						}),
						new PlayEffectVfx(() => effect2GameObject, card.transform, false, false, false)
					),
					ParallelVfxPlayer.Create(
						InstantVfx.Create(() =>
						{
							iTween.RotateBy(card, iTween.Hash(
								"y", MIDDLE_CARD_ROTATE_Y,
								"time", TURN_TIME_1 /2,
								"easetype", iTween.EaseType.easeOutQuint
							));
						}),
						WaitVfx.Create(TURN_TIME_1 /2)
					),
					
					// カード再回転
					InstantVfx.Create(() =>
					{
						// The last 18-degree turn takes TURN_TIME_2 (1.2 s), and the END_WAIT_TIME
						// of 1.5 s that follows covers it.
						iTween.RotateBy(card, iTween.Hash(
							"y", END_CARD_ROTATE_Y,
							"time", TURN_TIME_2,
							"easetype", iTween.EaseType.easeOutQuint
						));
					}),

					// スリーブフリップ演出終了待ち
					WaitVfx.Create(END_WAIT_TIME),

					//位置を親に戻させる
					InstantVfx.Create(() =>
					{
						// Reattached before moving. The world-space move to intermediatePosition
						// takes 0.75 s, while the rotation back to the saved local angles takes
						// the full 1 s.
						cardTransform.SetParent(holderObject.transform);
						iTween.MoveTo(card, iTween.Hash(
							"position", intermediatePosition,
							"time", END_MOVE_TIME *(1-MOVE_INTERMEDIATE_TIME),
							"islocal", false,
							"easetype", iTween.EaseType.easeInQuart
						));
						iTween.RotateTo(card, iTween.Hash(
							"rotation", rotation,
							"time", END_MOVE_TIME,
							"islocal", true,
							"easetype", iTween.EaseType.easeInOutQuint
						));
					}),
					WaitVfx.Create(END_MOVE_TIME*(1-MOVE_INTERMEDIATE_TIME)),
					InstantVfx.Create(() =>
					{
						// Final 0.25 s linear leg to the local position saved before the animation
						// began.
						iTween.MoveTo(card, iTween.Hash(
							"position", position,
							"time", END_MOVE_TIME*MOVE_INTERMEDIATE_TIME,
							"islocal", true,
							"easetype", iTween.EaseType.linear
						));
					})
					));
			}
		}
	}
}
