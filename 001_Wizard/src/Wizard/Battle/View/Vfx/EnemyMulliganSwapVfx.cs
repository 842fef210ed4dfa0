/*
 * Shows the opponent's mulligan. The returned cards go back to the enemy deck and the replacement
 * cards come out to slots in a row. The constructor loads every new card's resources, hides their
 * meshes, moves the old cards under the player card place, and then plays the bury-then-draw
 * sequence followed by a half-second wait. During recovery, the old cards are snapped back at once
 * and the new cards are not shown or moved. Each new card is paired with the slot index at the
 * same position in posList.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class EnemyMulliganSwapVfx : SequentialVfxPlayer 
    {
        private IList<BattleCardBase> m_drawCards;
        private IList<BattleCardBase> m_changeList;
        /// <summary>
        /// Slot index for each drawn card, read by position, so it must hold at least as many
        /// entries as m_drawCards.
        /// </summary>
        private IList<int> m_PosIndexList;
        private static readonly Vector3 CARD_ROTATION = new Vector3(10, -180, 0);
        private const float SCREEN_WIDTH = 800f;
        private const float CARD_SORT_OFFSET = 220f;
        /// <summary>
        /// Also used as the Y angle, in degrees, for cards facing the deck, and as the starting X
        /// for slot positions.
        /// </summary>
        private const float FIRST_CARD_POSITION_X = 180f;
        private const float CARD_POSITION_Y = 500f;
        private const float CARD_POSITION_Z = -50f;
        
        /// <summary>
        /// The steps run in the order they are registered: load, hide, move under the new parent,
        /// bury and draw, then wait.
        /// </summary>
        public EnemyMulliganSwapVfx(IList<BattleCardBase> newCards, IList<int> posList, IList<BattleCardBase> oldCards){
            m_drawCards = newCards;
            m_changeList = oldCards;
            m_PosIndexList = posList;
            Register(ParallelVfxPlayer.Create(newCards.Select(c => c.LoadResource())));
            Register(HandViewBase.CreateHideCardMeshesVfx(newCards));
            Register(InstantVfx.Create(() =>
            {
                PrepareBuryCard();
            }));
            Register(BuryAndDrawVfx());
            Register(new DelaySetupVfx(() => WaitVfx.Create(0.5f)));
        }

        /// <summary>
        /// Each returned card is switched off, moved under the player card place, and switched back
        /// on.
        /// </summary>
        private void PrepareBuryCard()
        {
            foreach (BattleCardBase card in m_changeList)
            {
                card.BattleCardView.GameObject.SetActive(false);
                card.BattleCardView.GameObject.transform.parent =
                    BattleMgrBase.GetIns().PCardPlace.transform;
                card.BattleCardView.GameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Runs inside the draw sequence, after the old cards have been returned, and puts each new
        /// card at the enemy deck holder's local position with the 180-degree Y turn.
        /// </summary>
        private void PrepareDrawCard()
        {
            foreach (BattleCardBase card in m_drawCards)
            {
                GameObject CardObject = card.BattleCardView.GameObject;
                CardObject.transform.localPosition =
                    BattleMgrBase.GetIns().ECardHolder.transform.localPosition;
                CardObject.transform.rotation =
                    Quaternion.Euler(new Vector3(0, FIRST_CARD_POSITION_X, 0));
            }
        }

        /// <summary>
        /// Builds a sequence in which every old card returns to the deck in parallel first, then
        /// the new cards are placed at the deck and all of them tween to their slots together.
        /// </summary>
        private VfxBase BuryAndDrawVfx()
        {
            SequentialVfxPlayer player = SequentialVfxPlayer.Create(new VfxBase[] { });
            VfxBase bury = ReturnOldCardsVfx();
            player.Register(bury);
            SequentialVfxPlayer drawCardSeq = SequentialVfxPlayer.Create(new VfxBase[] { });
            drawCardSeq.Register(InstantVfx.Create(() =>
            {
                PrepareDrawCard();
            }));
            ParallelVfxPlayer drawCardParallel = ParallelVfxPlayer.Create(new VfxBase[] { });
            for (int i = 0, l = m_drawCards.Count(); i < l; i++)
            {
                int index = m_PosIndexList.ElementAt(i);
                BattleCardBase drawCard = m_drawCards.ElementAt(i);
                GameObject CardObject = drawCard.BattleCardView.GameObject;
                // Slots are spaced CARD_SORT_OFFSET apart; for example, index 2 gives x = 180 + 2
                // * 220 = 620 at y 500, z -50.
                Vector3 position = new Vector3(FIRST_CARD_POSITION_X + index * CARD_SORT_OFFSET,
                    CARD_POSITION_Y, CARD_POSITION_Z);
                drawCardParallel.Register(InstantVfx.Create(() =>
                {
                    // During recovery the drawn card stays inactive at the deck position with no
                    // tween.
                    if (BattleMgrBase.GetIns().IsRecovery)
                    {
                        return;
                    }
                    CardObject.SetActive(true);
                    iTween.MoveTo(CardObject, iTween.Hash("position", position, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutCirc));
                    iTween.RotateTo(CardObject, iTween.Hash("rotation", CARD_ROTATION, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutCirc));
                }));
            }
            drawCardSeq.Register(drawCardParallel);
            player.Register(drawCardSeq);
            return player;
        }
        
        private VfxBase ReturnOldCardsVfx()
        {
            ParallelVfxPlayer player = ParallelVfxPlayer.Create(new VfxBase[] {});
            foreach (BattleCardBase changeCard in m_changeList)
            {
                player.Register(MoveCardBackToDeck(changeCard.BattleCardView));
            }
            return player;
        }

        /// <summary>
        /// Builds the steps for one old card: move and turn it to the enemy deck, snapping at once
        /// during recovery or tweening for 0.5 s otherwise, wait 0.5 s, then stop any tweens still
        /// running and hide the card.
        /// </summary>
        private VfxBase MoveCardBackToDeck(IBattleCardView view)
        {
            SequentialVfxPlayer player = SequentialVfxPlayer.Create(new VfxBase[] {});
            // The deck position is read when this step is built, not when it plays.
            Vector3 DeckPosition = BattleMgrBase.GetIns().ECardHolder.transform.localPosition;
            GameObject cardObject = view.GameObject;
            player.Register(InstantVfx.Create(() =>
            {
                if (BattleMgrBase.GetIns().IsRecovery)
                {
                    cardObject.transform.localPosition = DeckPosition;
                    cardObject.transform.localRotation = Quaternion.Euler(0, FIRST_CARD_POSITION_X, -100f);
                }
                else
                {
                    iTween.MoveTo(cardObject, iTween.Hash("position", DeckPosition, "time", 0.5f, "islocal",
                        true, "easetype", iTween.EaseType.easeInOutCubic));
                    iTween.RotateTo(cardObject,
                        iTween.Hash("x", 0, "y", FIRST_CARD_POSITION_X, "z", -100f, "time", 0.5f, "islocal", true,
                            "easetype", iTween.EaseType.easeInOutCubic));
                }
            }));
            player.Register(new DelaySetupVfx(() => WaitVfx.Create(0.5f)));
            player.Register(InstantVfx.Create(() =>
            {
                var hiddenObject = view.GameObject;
                // Stopping the tweens before hiding keeps an unfinished move or rotation from
                // carrying on after the card is switched off.
                iTween.Stop(hiddenObject);
                hiddenObject.SetActive(false);
            }));
            return player;
        } 
    }
}
