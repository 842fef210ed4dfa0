/*
 * Animates cards the opponent has drawn into the hand. Cards that reached the hand move from the
 * in-play view to the hand view, and cards that did not are destroyed, all inside one parallel
 * block. When requested, reveal effects run before that block. After it come a wait of inHandTime,
 * a reset of each card's draw flag, hiding of the card meshes and, in most cases, a shuffle of the
 * enemy hand view. MoveOpenCenter separately builds a block that brings given cards to fixed local
 * positions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 対戦相手がカードを手札に加えたときのVFX
    /// </summary>
    public class OpponentDrawCardToHandVfx : SequentialVfxPlayer
    {
        /// <summary>カードオープン待機時間</summary>
        private const float CARD_OPEN_WAIT_TIME = 0.3f;

        /// <summary>カード1枚分のオフセット</summary>
        private const float CARD_SORT_OFFSET = 220.0f;

        /// <summary>カード座標X初期値</summary>
        private const float FIRST_CARD_POSITION_X = 180.0f;

        /// <summary>カードの高さ</summary>
        private const float CARD_POSITION_Y = 50.0f;

        /// <summary>カードの前後位置</summary>
        private const float CARD_POSITION_Z = -50.0f;

        /// <summary>カード、回転角度</summary>
        private static readonly Vector3 CARD_ROTATION = new Vector3(-10f, 0f, 0f);

        /// <summary>カードの移動時間</summary>
        private const float CARD_MOVE_TIME = 0.2f;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="drawnCards">引いたカード集合</param>
        /// <param name="inHandTime">手札に加わるまでの時間</param>
        /// <param name="isOpenDrawSkill">ドロースキルチェック</param>
        public OpponentDrawCardToHandVfx(IEnumerable<BattleCardBase> drawnCards, float inHandTime,
            bool isOpenDrawSkill = false)
        {
            // With an empty collection the constructor returns here, so nothing is registered and
            // the player ends at once with no steps.
            var firstCard = drawnCards.FirstOrDefault();
            if (firstCard == null) return; // カードが1枚もない場合は何もしない

            // The cast assumes the first card's owner is a BattleEnemy, and every card in the
            // collection is then handled through that owner's hand and views.
            var battleEnemy = (BattleEnemy) firstCard.SelfBattlePlayer;

            var parallelVfx = ParallelVfxPlayer.Create();

            // The collection is enumerated again here and in later steps, so every pass sees the
            // same cards only if the caller's collection does not change.
            foreach (var drawCard in drawnCards)
            {
                // ハンドに加わった時は手札へ移動するVFXを再生する
                if (battleEnemy.HandCardList.Any(c => c == drawCard))
                {
                    // This work runs when the parallel block plays, not at construction, so the
                    // view moves happen in sequence after any reveal effects.
                    parallelVfx.Register(InstantVfx.Create(() =>
                    {
                        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SET_CARD_TO_HAND);
                        battleEnemy.BattleEnemyView.InPlayView.RemoveCardFromView(drawCard.BattleCardView, 0.1f);
                        battleEnemy.BattleView.HandView.AddCardToView(drawCard.BattleCardView, inHandTime);
                        battleEnemy.HandControl.AttachCardView(drawCard.BattleCardView);
                    }));
                    // The hand card info animation is registered beside the move, so it runs at
                    // the same time as the move rather than after it.
                    parallelVfx.Register(drawCard.BattleCardView.ShowHandCardInfo(false));
                }
                else // ハンドに加われなかった時は捨てる
                {
                    // A card that is not in HandCardList at construction time plays its destroy
                    // animation instead of moving to the hand.
                    parallelVfx.Register(drawCard.DestroyInHand());
                }
            }

            // Only in admin watch mode does the sort-order refresh join the same parallel block;
            // the cast assumes the hand view is an EnemyHandView.
            if (GameMgr.GetIns().IsAdminWatch)
            {
                // EnemyHandViewを手札から捨てられる場合があるので
                EnemyHandView handView = (EnemyHandView) battleEnemy.BattleView.HandView;
                parallelVfx.Register(InstantVfx.Create(() => { handView.SetEffectSortingOrderByHandState(); }));
            }

            // Reveal effects are queued one per card, one after another, and are followed by a 0.3
            // second wait, all before any card moves to the hand.
            if (isOpenDrawSkill)
            {
                foreach (var card in drawnCards)
                {
                    this.Register(new OpenDrawSkillVfx(card.BattleCardView, card.IsLegend));
                }
                this.Register(WaitVfx.Create(CARD_OPEN_WAIT_TIME));
            }
            // Each card's move or destroy step starts together in this block. The fixed inHandTime
            // wait then gives the hand view's own move time to finish.
            Register(parallelVfx);
            Register(WaitVfx.Create(inHandTime));

            // Draw flags are cleared only after the wait, so for the whole animation each card
            // still reports that it is being drawn.
            Register(InstantVfx.Create(() =>
            {
                foreach (var drawCard in drawnCards)
                {
                    drawCard.SetOnDraw(false);
                }
            }));

            // NOTE 適当に隠しているのもあるのでどこかで再表示する
            Register(HandViewBase.CreateHideCardMeshesVfx(drawnCards));

            // 対戦開始直後のカードドロー時にスキル発動権がないとCandidateActivateSkillListがnullになり、
            // スキル発動してHovered時にクラッシュがした不具合の対応
            if (firstCard.SelfBattlePlayer.IsPlayer == false)
            {
                // The shuffle is skipped only for a non-player owner, and only when both
                // conditions hold across the drawn cards: some card has a skill with a nonzero
                // OnWhenDraw, and some card has a skill with an open-card preprocess. The two
                // conditions need not be met by the same card.
                if (drawnCards.Any(c => c.Skills.Any(s => s.OnWhenDraw != 0)) &&
                    drawnCards.Any(c => c.Skills.Any(s => s.PreprocessList.Any(p => p is SkillPreprocessOpenCard))))
                {
                    return;
                }
            }
            // The shuffle is always the last step, so it runs after the meshes are hidden.
            Register(battleEnemy.BattleView.HandView.ShuffleHand());
        }

        /// <summary>
        /// 指定のカードを手札から中央にもってきて見せる演出（基本的には敵のスキル発動時に使用される）
        /// </summary>
        /// <param name="drawCards">ドローしたカード</param>
        public VfxBase MoveOpenCenter(IEnumerable<BattleCardBase> drawCards)
        {
            // Each card gets its own instant step inside one parallel block, so all tweens start
            // in the same frame and run together for CARD_MOVE_TIME.
            var parallelVfx = ParallelVfxPlayer.Create();
            int cardIndex = 0;

            // カードのオフセットX座標
            var cardPositionX = (drawCards.Count() % 2 != 1 ? -110.0f : -220.0f);

            // The start X depends on the card count, and (Count - 1) / 2 uses integer division.
            // With 2 cards the start is -110, giving cards at -110 and 110. With 4 cards the start
            // is -110 - 220 = -330, giving -330, -110, 110 and 330.
            cardPositionX += -220f * ((drawCards.Count() - 1) / 2);

            foreach (var card in drawCards)
            {
                var cardObject = card.BattleCardView.GameObject;
                // Each position is captured per card before the closure, so every card tweens to
                // its own slot spaced CARD_SORT_OFFSET apart.
                var position = new Vector3(cardPositionX + cardIndex * CARD_SORT_OFFSET, CARD_POSITION_Y, CARD_POSITION_Z);
                parallelVfx.Register(InstantVfx.Create(() =>
                {
                    iTween.MoveTo(cardObject, iTween.Hash(
                        "position", position,
                        "time", CARD_MOVE_TIME,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeOutCirc
                    ));

                    iTween.RotateTo(cardObject, iTween.Hash(
                        "rotation", CARD_ROTATION,
                        "time", CARD_MOVE_TIME,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeOutCirc
                    ));
                }));
                cardIndex++;
            }
            return parallelVfx;
        }
    }
}
