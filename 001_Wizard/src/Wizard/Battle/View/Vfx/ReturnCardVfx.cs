/*
 * Animates field cards from both sides going back to hand. The constructor gathers per-card steps
 * into two parallel groups. The first group plays each card's return flash plus one shared sound.
 * The second resets each card to its hand look and reloads its image. After these two groups the
 * sequence lines the cards up in rows, removes them from the field view, moves them into each
 * owner's hand, and hides the enemy card meshes. In recovery mode the flash, the sound and the row
 * movement are left out, but the other steps stay. The helpers each return a self-contained effect
 * and read the BattleMgrBase and GameMgr singletons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// カードが手札に戻るエフェクト
    /// </summary>
    public class ReturnCardVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// Horizontal spacing between neighbouring cards in a lined-up row, used by
        /// CalculateXCoordInRow.
        /// </summary>
        private const float cardWidth = 200;

        /// <summary>
        /// Local row position used when only the enemy's cards return.
        /// </summary>
        private const float enemyCenterY = -225f;
        private const float enemyCenterZ = -135f;

        /// <summary>
        /// Local row position used when only the player's cards return.
        /// </summary>
        private const float playerCenterY = 55f;
        private const float playerCenterZ = -135f;

        /// <summary>
        /// When both sides return, the enemy row uses this position and the player row uses the
        /// bottom one. Both rows share the same height and differ only in depth.
        /// </summary>
        private const float topY = -40f;
        private const float topZ = -130;

        private const float bottomY = -40f;
        private const float bottomZ = -80;
        
        public ReturnCardVfx(
                List<BattleCardBase> playerCardsToReturn,
                List<BattleCardBase> enemyCardsToReturn,
                IBattleResourceMgr resourceMgr
                )
        {

            ParallelVfxPlayer cardToHandUniqueVfx = ParallelVfxPlayer.Create();
            ParallelVfxPlayer alwaysVfx = ParallelVfxPlayer.Create();

            // The recovery branch builds the same reset and image steps but no return effects or
            // sound. It has no early exit, and its enemy cards are never flagged for drawing.
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                foreach (var playerCard in playerCardsToReturn)
                {
                    alwaysVfx.Register(CreateInPlayToHandCardVfx(playerCard));
                    alwaysVfx.Register(NormalImageChangeVfx(playerCard, resourceMgr));

                    // This flag is set while the sequence is being built, not when it plays, so it
                    // is already set before any step below runs.
                    playerCard.SetOnDraw(true);
                }
                foreach (var enemyCard in enemyCardsToReturn)
                {
                    alwaysVfx.Register(CreateInPlayToHandCardVfx(enemyCard));
                    alwaysVfx.Register(NormalImageChangeVfx(enemyCard, resourceMgr));
                }
            }
            else
            {

                foreach (var playerCard in playerCardsToReturn)
                {
                    alwaysVfx.Register(CreateInPlayToHandCardVfx(playerCard));
                    alwaysVfx.Register(NormalImageChangeVfx(playerCard, resourceMgr));
                    cardToHandUniqueVfx.Register(CreateReturnEffectVfx(playerCard));

                    playerCard.SetOnDraw(true);
                }
                foreach (var enemyCard in enemyCardsToReturn)
                {
                    alwaysVfx.Register(CreateInPlayToHandCardVfx(enemyCard));
                    alwaysVfx.Register(NormalImageChangeVfx(enemyCard, resourceMgr));
                    cardToHandUniqueVfx.Register(CreateReturnEffectVfx(enemyCard));
                    // Enemy cards are flagged for drawing only when the admin watch flag is on.
                    if (GameMgr.GetIns().IsAdminWatch)
                    {
                        enemyCard.SetOnDraw(true);
                    }
                }

                bool isAnyCardReturned = playerCardsToReturn.Any() || enemyCardsToReturn.Any();
                if (isAnyCardReturned)
                {
                    cardToHandUniqueVfx.Register(InstantVfx.Create(() =>
                    {
                        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CMN_CARD_RETURN_1);
                    }));
                }
                else
                {
                    // With both lists empty the constructor returns before registering anything.
                    // The sequence stays empty, so IsEnd is true at once.
                    return;
                }
            }


            // すでに場から削除されているカードを消す
            {

                // This group is built here but registered after the row layout, so cards leave the
                // field view only after the layout and its half-second wait.
                ParallelVfxPlayer removeCardsVfx = ParallelVfxPlayer.Create();

                if (playerCardsToReturn.Any())
                {
                    // The first card's owner removes the whole list, using a 0.1 interval
                    // argument. Each list must therefore hold cards of one side only.
                    var playerView = playerCardsToReturn[0].SelfBattlePlayer.BattleView;
                    var removeCardsFromViewVfx = playerView.InPlayView
                        .CreateRemoveCardsFromViewVfx(playerCardsToReturn.ConvertToViewList(), 0.1f);

                    removeCardsVfx.Register(removeCardsFromViewVfx);
                }

                if (enemyCardsToReturn.Any())
                {
                    var enemyView = enemyCardsToReturn[0].SelfBattlePlayer.BattleView;
                    var removeCardsFromViewVfx = enemyView.InPlayView
                        .CreateRemoveCardsFromViewVfx(enemyCardsToReturn.ConvertToViewList(), 0.1f);
                    removeCardsVfx.Register(removeCardsFromViewVfx);
                }

                // The order matters: flash and sound, then the hand look and image, then the row
                // layout with its wait, then field removal, then the move into hand, and last the
                // hiding of enemy meshes.
                Register(cardToHandUniqueVfx);
                Register(alwaysVfx);
                Register(CreateLineUpCardsVfx(playerCardsToReturn, enemyCardsToReturn));
                Register(removeCardsVfx);
                Register(CreateReturnCardsToHandVfx(playerCardsToReturn, enemyCardsToReturn));
                Register(HandViewBase.CreateHideCardMeshesVfx(enemyCardsToReturn));
            }

        }

        /// <summary>
        /// Returns a parallel group. Its instant step stops tweens and resets the card's wrap
        /// transform and view to the hand layout. For units it also passes current life as current,
        /// max and base, so life shows the default color and health frame. Attack is compared
        /// against base attack, so a buffed unit keeps its bless color. The chant count is removed
        /// for every card.
        /// </summary>
        protected VfxBase CreateInPlayToHandCardVfx(BattleCardBase targetCard)
        {
            ParallelVfxPlayer parallel = ParallelVfxPlayer.Create();
            var targetCardView = targetCard.BattleCardView;
            parallel.Register(InstantVfx.Create(() =>
            {
                // Stopping running tweens first keeps a field animation from overwriting the
                // position and rotation reset just below.
                iTween.Stop(targetCardView.CardWrapObject);
                Transform t = targetCardView.CardWrapObject.transform;
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;

                // カードView更新
                targetCardView.ResetCardView(targetCard.BaseParameter);

                // Resetだけだと不足しているので、ここで手札の画像に直していく
                CardTemplate cTemplate = targetCardView.CardTemplate;
                // Field labels and the evolve icon are swapped for hand labels only when the card
                // is no longer marked as being on the field.
                if (!targetCard.IsField)
                {
                    cTemplate.FieldEvolMeshTemp.gameObject.SetActive(false); // 場用の進化アイコン消去
                    cTemplate.AtkLabelTemp.transform.parent.gameObject.SetActive(false); // 場用の攻撃力消去
                    cTemplate.LifeLabelTemp.transform.parent.gameObject.SetActive(false); // 場用の体力消去
                    cTemplate.NormalAtkLabelTemp.gameObject.SetActive(true);  // 手札用の攻撃力表示
                    cTemplate.NormalLifeLabelTemp.gameObject.SetActive(true); // 手札用の体力表示
                }
                cTemplate.FieldNormalMeshTemp.gameObject.SetActive(false); // 場モードで手札に戻った場合は、場用のフレームに
                cTemplate.CardNormalTemp.gameObject.SetActive(true); // 通常モード用のオブジェクトを表示
                cTemplate.SkillIconTemp.gameObject.SetActive(false);

                targetCard.BattleCardView.BattleCardIconAnimations.DeleteUnneededSkillIcons();

                // Leaves the card turned 180 degrees about Y with a slight tilt. The row layout
                // later tweens the Y rotation back to 0.
                targetCardView.Transform
                              .localRotation = Quaternion.Euler(new Vector3(-10, 180f, 0));
            }));
            if (targetCard.IsUnit)
            {
                // HP、攻撃力を更新
                parallel.Register(new RefreshHealthVfx(targetCardView,
                                targetCard.Life,
                                targetCard.Life,
                                targetCard.Life));
                parallel.Register(new RefreshAttackVfx(targetCardView,
                                targetCard.Atk,
                                targetCard.Atk,
                                targetCard.BaseAtk));
            }
            parallel.Register(new RemoveChantCountVfx(targetCardView));
            return parallel;
        }

        /// <summary>
        /// Returns an empty effect in recovery. Otherwise it returns an instant step that hides a
        /// unit's evolve frame glow and starts the return effect at the card's position under its
        /// game object.
        /// </summary>
        protected VfxBase CreateReturnEffectVfx(BattleCardBase targetCard)
        {  // 戻る演出
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return NullVfx.GetInstance();
            }
            return InstantVfx.Create(() =>
            {
                if (targetCard.IsUnit)
                {
                    targetCard.BattleCardView.CardTemplate.FrameEffectEvolve.SetActive(false);
                }

                GameMgr.GetIns().GetEffectMgr().Start(
                    EffectMgr.EffectType.CMN_CARD_RETURN_1,
                    targetCard.BattleCardView.Transform.position,
                    targetCard.BattleCardView.GameObject);
            });
        }

        /// <summary>
        /// Places one centred row when a single side returns, or two rows when both sides do. It
        /// then waits half a second so the half-second tweens finish before the field removal step.
        /// </summary>
        protected VfxBase CreateLineUpCardsVfx(
            List<BattleCardBase> playerCardsToReturn,
            List<BattleCardBase> enemyCardsToReturn)
        {

            bool
                playerCardsAreReturned = playerCardsToReturn.Any(),
                enemyCardsAreReturned = enemyCardsToReturn.Any(),
                onlyOnePlayerIsReturning = !(playerCardsAreReturned && enemyCardsAreReturned);

            ParallelVfxPlayer parallel = ParallelVfxPlayer.Create();

            if (onlyOnePlayerIsReturning)
            {
                if (playerCardsAreReturned)
                {
                    parallel.Register(CreateLineUpSingleRowVfx(playerCardsToReturn,
                    playerCenterY, playerCenterZ, true));
                }
                else if (enemyCardsAreReturned)
                {
                    parallel.Register(CreateLineUpSingleRowVfx(enemyCardsToReturn,
                    enemyCenterY, enemyCenterZ, false));
                }
            }
            else
            {
                parallel.Register(CreateLineUpSingleRowVfx(enemyCardsToReturn,
                    topY, topZ, false));
                parallel.Register(CreateLineUpSingleRowVfx(playerCardsToReturn,
                    bottomY, bottomZ, true));
            }

            return SequentialVfxPlayer.Create(parallel, WaitVfx.Create(0.5f));
        }

        /// <summary>
        /// Returns an empty effect in recovery. Otherwise it gives one instant step per card that
        /// starts a half-second local move to the card's slot and a rotation to Y 0. The card and
        /// position are copied into locals inside the loop so each closure captures its own values.
        /// </summary>
        protected VfxBase CreateLineUpSingleRowVfx(
            List<BattleCardBase> cardsToReturn
                , float yCoord, float zCoord
                , bool isPlayer)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return NullVfx.GetInstance();
            }

            ParallelVfxPlayer parallel = ParallelVfxPlayer.Create();

            for (int currentIndex = 0; currentIndex < cardsToReturn.Count; ++currentIndex)
            {
                Vector3 positionInRow = new Vector3(
                    CalculateXCoordInRow(currentIndex, cardsToReturn.Count, isPlayer),
                    yCoord,
                    zCoord);

                var currentCardToReturn = cardsToReturn[currentIndex];
                parallel.Register(InstantVfx.Create(() =>
                {
                    iTween.MoveTo(currentCardToReturn.BattleCardView.GameObject,
                        iTween.Hash("position", positionInRow,
                            "time", (0.5f), "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
                    iTween.RotateTo(
                        currentCardToReturn.BattleCardView.GameObject,
                        iTween.Hash("y", 0,
                            "time", (0.5f), "easetype", iTween.EaseType.easeInOutExpo));
                }));

            }

            return parallel;
        }

        /// <summary>
        /// Centres the row on x 0 with slots cardWidth apart: the player row runs left to right,
        /// the enemy row right to left. Example: 3 player cards (sign -1) give 200*i - 200, so
        /// -200, 0, 200; 3 enemy cards give 200, 0, -200.
        /// </summary>
        protected float CalculateXCoordInRow(int indexInLine, int totalNumberOfCardsInLine, bool isPlayer)
        {
            float sign = isPlayer ? -1f : +1f;
            return -sign * cardWidth * indexInLine + sign * cardWidth * ((totalNumberOfCardsInLine - 1f) / 2);
        }

        /// <summary>
        /// Both owners move their cards into hand in parallel. As with removal, each list goes to
        /// its first card's owner.
        /// </summary>
        protected VfxBase CreateReturnCardsToHandVfx(
            List<BattleCardBase> playerCardsToReturn,
            List<BattleCardBase> enemyCardsToReturn)
        {

            ParallelVfxPlayer parallel = ParallelVfxPlayer.Create();

            if (playerCardsToReturn.Any())
            {
                parallel.Register(playerCardsToReturn[0].SelfBattlePlayer
                    .MoveToHand(playerCardsToReturn));
            }

            if (enemyCardsToReturn.Any())
            {
                parallel.Register(enemyCardsToReturn[0].SelfBattlePlayer
                    .MoveToHand(enemyCardsToReturn));
            }

            return parallel;
        }

        /// <summary>
        /// 通常カードの画像を確実に更新する
        /// </summary>
        protected VfxBase NormalImageChangeVfx(BattleCardBase card, IBattleResourceMgr resourceMgr)
        {
            SequentialVfxPlayer rt = SequentialVfxPlayer.Create();
            try
            {
                // ロード前に叩かないと先頭データ番号の画像になることがある
                rt.Register(resourceMgr.LoadCardImageMaterial(card.BaseParameter.CardId,
                                                            false,
                                                            card.IsUnit));

                rt.Register(InstantVfx.Create(() =>
                {

                    try
                    {
                        var cardTemp = card.BattleCardView.GameObject.GetComponent<CardTemplate>();
                        var mat = resourceMgr.GetCardImageMaterial(card.BaseParameter.CardId,
                                                                        false,
                                                                        card.IsUnit);

                        var lodGrp = cardTemp.CardNormalTemp.GetComponent<LODGroup>();
                        var lods = lodGrp.GetLODs();
                        foreach (LOD lod in lods)
                        {
                            // A renderer's materials property returns a copy of the array, so the
                            // edited array must be assigned back for the change to show.
                            var mats = lod.renderers[0].materials;
                            mats[1] = mat;
                            lod.renderers[0].materials = mats;

                            if (card.IsUnit)
                            {
                                var matsField = cardTemp.FieldEvolMeshTemp.materials;

                                matsField[0] = SBattleLoad.CardFrameMaterialHolder
                                                            .GetInPlayEvolveUnitFrame(
                                                                    card.BaseParameter.Rarity);
                                matsField[1] = mat;
                                cardTemp.FieldEvolMeshTemp.materials = matsField;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LocalLog.AccumulateTraceLog(e.ToString());
                    }

                }));
            }
            catch (Exception e)
            {
                LocalLog.AccumulateTraceLog(e.ToString());
                return NullVfx.GetInstance();
            }
            return rt;

        }
    }
}
