/*
 * Moves the hand cards chosen by a skill into a grid in the cut-in container and keeps them
 * floating there for selection. The constructor computes target positions with CalculatePositions
 * and then registers two parallel steps in order. ShiftLayer first reparents each card and sets it
 * to layer 31. MoveHandCardsToCenter then runs MoveHandCard for each card: move, rotate and scale,
 * hide the hand info, wait, then start a floating loop. Choice and ChoiceEvolution tilt the cards,
 * spread and enlarge the positions, and add a colored frame effect instead of a random tilt loop;
 * ChoiceEvolution also places the cards at once instead of tweening them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// スキル中に手札からカードを複数選択する時の演出
	/// </summary>
	public class SkillSelectHandCardsVfx : SequentialVfxPlayer
	{
		public enum Kind
		{
			Default,
			Choice, //選択肢
			ChoiceEvolution, //選択進化
		}

		private BattleMgrBase m_BattleMgrBase;
		private IList<BattleCardBase> m_TargetCards;

		public SkillSelectHandCardsVfx(IList<BattleCardBase> targets, Kind kind = Kind.Default)
		{
			_kind = kind;

			m_TargetCards = targets;
			m_BattleMgrBase = BattleMgrBase.GetIns();
			// Positions match m_TargetCards by index, so card i is sent to entry i.
			var moveCardsPosList = CalculatePositions(m_TargetCards.Count, IsChoice);
			this.Register(ShiftLayer());
			this.Register(MoveHandCardsToCenter(moveCardsPosList));
		}

		/// <summary>
		/// Added to each choice position before the whole vector is multiplied by CHOICE_CARD_RATE.
		/// </summary>
		private static Vector3 CHOICE_CARD_POSITION_OFFSET = new Vector3(0, 50, 0);

		private const float UPPER_CORDINATE_Y = 150;    // 選択対象カードの基点座標 （上側）
		private const float CENTER_CORDINATE_Y = 0;     // 選択対象カードの基点座標 （中央）
		private const float BOTTOM_CORDINATE_Y = -150;  // 選択対象カードの基点座標 （下側）
		private const float FOUR_CARDS_HORIZONTAL_BORDER = 350f; // 選択対象が4枚までの場合の左右の基点座標
		private const float CORDINATE_Z = -20f;
		private const float CHOICE_CARD_RATE = 1.7f; //選択肢時の手札倍率

		private const float CHOICE_ROTATION = -11.5f;
		/// <summary>
		/// Depth of the floating loop; choice layouts use half of it.
		/// </summary>
		private const float SELECTION_MOVE_Z = -0.0390625f;
		private const float ROTATE_TIME = 0.4f;
		private const float WAIT_TIME = 0.4f;
		private const float ROTATION_RANDOM_RANGE = 10f;
		private const float LOOP_TIME_MIN = 1f;
		private const float LOOP_TIME_MAX = 1.5f;
		private const float MOVE_AND_ROTATE_TIME = 0.4f;
		private const float SCALE_TIME = 0.2f;

		// 手札表示周りのフレームエフェクトの上下見栄えの問題のためのオフセット
		private const int CHOICE_OFFSET_Y = -35;

		private SkillSelectHandCardsVfx.Kind _kind;

		readonly Vector3 EFFECT_SCALE = new Vector3(1.3f, 1.3f, 1.3f);
		readonly Color EFFECT_COLOR_0 = new Color(20f / 255f, 118f / 255f, 1f);     //青
		readonly Color EFFECT_COLOR_1 = new Color(241f / 255f, 88f / 255f, 58f / 255f);     //赤
		readonly Color EFFECT_COLOR_2 = new Color(27f / 255f, 122f / 255f, 110f / 255f);    //緑
		readonly Color EFFECT_COLOR_3 = new Color(1f, 194f / 255f, 13f / 255f); //黄色

		private bool IsChoice
		{
			get { return _kind == Kind.Choice || _kind == Kind.ChoiceEvolution; }
		}

		private VfxBase MoveHandCardsToCenter(IList<Vector3> PosList)
		{
			var ret = ParallelVfxPlayer.Create();
			for (int i = 0; i < m_TargetCards.Count; i++)
			{
				var cardView = m_TargetCards.ElementAt(i).BattleCardView;
				var targetPos = PosList.ElementAt(i);
				ret.Register(MoveHandCard(cardView, targetPos, i));
			}
			return ret;
		}

		private VfxBase ShiftLayer()
		{
			var ret = ParallelVfxPlayer.Create();
			foreach (var targetCard in m_TargetCards)
			{
				var card = targetCard;
				var CardObject = targetCard.BattleCardView.GameObject;
				ret.Register(InstantVfx.Create(() =>
				{
					card.BattleCardView.InitCostViewAnim();
					card.BattleCardView.Transform.parent = m_BattleMgrBase.CutInContainer.transform;
					CardObject.SetActive(false);
					MotionUtils.SetLayerAll(CardObject, 31);
					CardObject.SetActive(true);
				}));
			}
			return ret;
		}

		private VfxBase MoveHandCard(BattleCardView cardView, Vector3 pos, int index)
		{
			HandViewBase playerHandView;

			if (GameMgr.GetIns().IsAdminWatch)
			{
				// In admin watch the card is hidden from its own side's hand view; otherwise it is
				// always the player's hand view.
				playerHandView = m_BattleMgrBase.GetBattlePlayer(cardView.CardInfo.IsPlayer).BattleView.HandView;
			}
			else
			{
				playerHandView = m_BattleMgrBase.GetBattlePlayer(true).BattleView.HandView;
			}
			GameObject cardObject = cardView.GameObject;
			// Each card gets its own loop period between 1 and 1.5 s, so the cards float out of
			// step.
			float floatLoopTime = Random.Range(LOOP_TIME_MIN, LOOP_TIME_MAX);

			InstantVfx StartMove = InstantVfx.Create(() =>
			{
				iTween.Stop(cardObject);
				playerHandView.HideCardFromView(cardView);
				if (_kind == Kind.ChoiceEvolution)
				{
					cardObject.transform.localPosition = pos;
				}
				else
				{
					iTween.MoveTo(cardObject, iTween.Hash(
						"position", pos, "islocal", true,
						"time", ROTATE_TIME, "easetype", iTween.EaseType.easeOutBack
					));
				}

				// Choice cards are tilted -11.5 degrees on X; the other kinds are turned flat.
				var rotationTo = IsChoice ? new Vector3(CHOICE_ROTATION, 0f, 0f) : Vector3.zero;
				iTween.RotateTo(cardObject, iTween.Hash(
					"rotation", rotationTo,
					"islocal", true,
					"time", ROTATE_TIME,
					"easetype", iTween.EaseType.easeOutBack
				));
				iTween.ScaleTo(cardObject, iTween.Hash(
					"scale", Global.CARD_BATTLE_SCALE,
					"time", SCALE_TIME,
					"islocal", true,
					"easetype", iTween.EaseType.easeInCubic
				));
			});
			InstantVfx HideEffect = InstantVfx.Create(() =>
			{
				cardView.HideHandCardInfo();
			});
			// LoopUpDown starts only after this ROTATE_TIME wait, when the move and rotation have
			// finished.
			WaitVfx WaitMove = WaitVfx.Create(ROTATE_TIME);
			InstantVfx LoopUpDown = InstantVfx.Create(() =>
			{
				float moveZ = SELECTION_MOVE_Z;

				if (IsChoice)
				{
					moveZ /= 2f;
				}

				// カードの上下ループ：手首スナップ風（MoveAdd--PingPong）
				// カードの傾きループ：手首スナップ風
				iTween.MoveAdd(cardObject, iTween.Hash(
					"z", moveZ, "time", floatLoopTime, "looptype",
					iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutQuad
				));
				if (!IsChoice)
				{
					// Random tilt between -5 and +5 degrees on X: (Random.value - 0.5) * 10.
					iTween.RotateTo(cardView.CardTemplate.CardWrapObjTemp, iTween.Hash(
						"rotation", new Vector3((Random.value - 0.5f) * ROTATION_RANDOM_RANGE, 0f, 0f),
						"time", floatLoopTime,
						"islocal", true,
						"looptype", iTween.LoopType.pingPong,
						"easetype", iTween.EaseType.easeInOutQuad
					));
				}
				else
				{
					AddChoiceEffect(index, cardView);
				}

			});
			var SeqHandCardsMoveToCenter = SequentialVfxPlayer.Create(StartMove, HideEffect, WaitMove, LoopUpDown);
			return SeqHandCardsMoveToCenter;
		}

		private void AddChoiceEffect(int index, BattleCardView cardView)
		{
			Color color;
			// Index 0 is blue, 1 red, 2 green and 3 yellow; any index from 4 upward falls back to
			// blue.
			if (index == 0)
			{
				color = EFFECT_COLOR_0;
			}
			else if (index == 1)
			{
				color = EFFECT_COLOR_1;
			}
			else if (index == 2)
			{
				color = EFFECT_COLOR_2;
			}
			else if (index == 3)
			{
				color = EFFECT_COLOR_3;
			}
			else
			{
				color = EFFECT_COLOR_0;
			}

			GameObject go = cardView.GameObject;
			Effect effect;

			// The frame type depends on the card kind: units, fields, and everything else.
			if (cardView.CardInfo.IsUnit)
			{
				effect = GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_FRAME_CHOICE_1, go);
			}
			else if (cardView.CardInfo.IsField)
			{
				effect = GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_FRAME_CHOICE_2, go);
			}
			else
			{
				effect = GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_FRAME_CHOICE_3, go);
			}
			// The effect is scaled to 1.3, given the card's layer recursively so it renders with
			// the card, and recolored.
			effect.transform.localScale = EFFECT_SCALE;
			effect.gameObject.SetLayer(go.layer, true);
			effect.ChangeParticleColor(color);
		}

		public static IList<Vector3> CalculatePositions(int count, bool isChoice)
		{
			// More than nine targets yields null instead of a list.
			if (count > 9) return null;

			IList<Vector3> posList = new List<Vector3>();

			// 選択対象が1枚の時は特別な計算でポジションの指定を行う
			if (count == 1)
			{
				// A single card is centered at (0, 0, -20) with no choice offset or scaling.
				posList.Add(new Vector3(0, 0, CORDINATE_Z));
				return posList;
			}

			//コマンド内の個数に応じた配置の作成
			var col = count <= 3 ? count : 4;          // カードを置く列数(左右で変数を分ける時もある)
			// Only with nine cards does a row hold five: the fifth column lands at -350 +
			// (4/3)*700 ≈ 583.3, so the top row has five cards and the bottom row four.
			var unique_col = count == 9 ? col + 1 : col;     // 選択中のカードの座標(9の場合は、列数+1)
			var cardHorizontalBorder = FOUR_CARDS_HORIZONTAL_BORDER - (4 - col) * 100f;
			var cardsWidthX = cardHorizontalBorder * 2;   // 左端のカードから右端のカードまでの距離(X方向)
			var rowNum = count <= 4 ? 1 : 2;     // カードを置く行数

			for (int i = 0; i < count; i++)
			{
				int currentCol = i % unique_col;
				// Spacing is cardsWidthX / (col - 1). For example, 3 cards give border 250 and x
				// -250, 0, 250.
				float posX = -cardHorizontalBorder + (currentCol / (col - 1f)) * cardsWidthX;

				float posY;
				if (rowNum == 1)
				{
					// カードを置く行数が1行だけの時
					posY = CENTER_CORDINATE_Y;
					// Single-row choice layouts drop 35 units, before the offset and scale below
					// are applied.
					if (isChoice) posY += CHOICE_OFFSET_Y;
				}
				else
				{
					// カードを置く行数が2行の時
					int currentRow = i / unique_col + 1;
					// Only the first row uses the upper y; every later row uses the bottom y.
					posY = currentRow <= 1 ? UPPER_CORDINATE_Y : BOTTOM_CORDINATE_Y;
				}

				Vector3 targetPos = new Vector3(posX, posY, CORDINATE_Z);
				if (isChoice)
				{
					targetPos += CHOICE_CARD_POSITION_OFFSET;
					// The scale also multiplies z. For example, (-250, -35, -20) for 3 choice
					// cards becomes (-250, 15, -20) * 1.7 = (-425, 25.5, -34).
					targetPos *= CHOICE_CARD_RATE;
				}

				posList.Add(targetPos);
			}
			return posList;
		}
	}
}
