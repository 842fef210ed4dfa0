/*
 * Builds the player's draw presentation. Each drawn card is flagged as being drawn at
 * construction. Then either each card's draw-skill reveal is shown, or each card moves to a
 * spread-out position, with all cards running together. Nothing is registered during recovery, and
 * a null list yields an empty vfx. Positions depend on the screen's aspect ratio and on the number
 * of cards drawn.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    ///     プレイヤーのカードドロー演出
    /// </summary>
    public class PlayerDrawCardVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// Caps the card count used for depth, so from 7 cards on z stays at 7 * 0.15 - 1.3 =
        /// -0.25.
        /// </summary>
        private const float MAX_Z_POSITION_MULTIPLIER = 7f;

        /// <summary>
        ///     プレイヤーのカードドロー演出
        /// </summary>
        /// <param name="drawCards">ドローするカード</param>
        public PlayerDrawCardVfx(IEnumerable<BattleCardBase> drawCards, bool isOpenDrawSkill = false)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                //処理しない
                return;
            }

            if (drawCards != null)
            {
                foreach (var card in drawCards)
                {
                    // The flag is set at construction, before anything plays; PlayerEndDrawVfx
                    // clears it again.
                    card.SetOnDraw(true);
                }
            }

            //カードドローの演算を追加
            Register(CardOpenVfx(drawCards, isOpenDrawSkill));
        }

        /// <summary>
        ///     カードが引かれて表になる演出
        /// </summary>
        private VfxBase CardOpenVfx(IEnumerable<BattleCardBase> drawCards, bool isOpenDrawSkill = false)
        {
            if (drawCards == null)
            {
                return NullVfx.GetInstance();
            }

            // Width over height; for example, 1920x1080 gives about 1.78, so viewMaxWidth is about
            // 1.6.
            var aspectRatio = (float) Screen.width / Screen.height;

            // 配置の対象となる横Lengthの最大値
            var viewMaxWidth = aspectRatio * 0.9f;

            var vfxCardOpenSet = Create();
            var vfxCardOpenSet2 = ParallelVfxPlayer.Create();

            // Copied once so the sequence is enumerated a single time and can be indexed.
            var cardList = drawCards.ToList();
            var drawCount = cardList.Count;

            for (var i = 0; i < drawCount; i++)
            {
                // With the skill flag set, no position is computed and this vfx does not move the
                // cards.
                if (isOpenDrawSkill)
                {
                    //ドロースキルの表示
                    vfxCardOpenSet2.Register(new OpenDrawSkillVfx(cardList[i].BattleCardView, cardList[i].IsLegend));
                }
                else
                {
                    //移動先の移動
                    var pos = drawCount <= 1
                        ? new Vector3(0.25f * viewMaxWidth, -0.23f * viewMaxWidth, -0.7f)
                        : new Vector3((viewMaxWidth / drawCount * i + viewMaxWidth / drawCount * 0.5f -
                                       viewMaxWidth * 0.5f) * (0.5f + drawCount * 0.1f) /*横幅*/,
                            drawCount * 0.02f - 0.25f /*高さ*/,
                            Mathf.Min(drawCount, MAX_Z_POSITION_MULTIPLIER) * 0.15f - 1.3f /*奥行き*/);

                    // Cards are spread evenly around x = 0 and then scaled by 0.5 + 0.1 per card.
                    // With a width of 1.6 and two cards, x is -0.28 and 0.28, y is -0.21 and z is
                    // -1.0. A single card goes to (0.4, -0.368, -0.7).
                    var vfxDraw = cardList[i].Draw(pos); //カードドロー
                    vfxCardOpenSet2.Register(vfxDraw);
                }
            }

            // The parallel set is wrapped in a sequential one before being returned.
            vfxCardOpenSet.Register(vfxCardOpenSet2);

            return vfxCardOpenSet;
        }
    }
}
