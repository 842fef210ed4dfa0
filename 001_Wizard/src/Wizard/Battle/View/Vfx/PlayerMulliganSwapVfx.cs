/*
 * Plays the mulligan swap. First, the cards being given back are reparented under PCardPlace.
 * Then, in one parallel step, they fly back to the deck holder while the replacement cards are
 * loaded and drawn into their slots and a return sound plays; a 0.2 second pause follows. posList
 * gives each new card's slot index, and isPlayer chooses the holder and the z angle for the player
 * or the opponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// マリガン入れ替え演出
    /// </summary>
    public class PlayerMulliganSwapVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// The z angle the returned cards turn to, chosen by GetCardRotZ: 280 for the player and
        /// -100 for the opponent.
        /// </summary>
        private const float CARD_ROT_Z_PLAYER = 280f;
        private const float CARD_ROT_Z_OPPONENT = -100f;
        private bool _isPlayer = true;

        public PlayerMulliganSwapVfx(
            IList<BattleCardBase> newCards,
            IList<int> posList,
            IList<BattleCardBase> oldCards, bool isPlayer)
        {
            // The fields are assigned before any Register call because BuryAndDrawVfx reads them
            // while the sequence is being built.
            m_drawCards = newCards;
            m_changeList = oldCards;
            m_PosIndexList = posList;
            _isPlayer = isPlayer;

            // ドロースピードを速くするために前準備
            Register(
                InstantVfx.Create(
                    delegate { PrepareBuryCard(); }));

            // Registered after the reparent step, so the cards are under PCardPlace before they
            // start moving.
            Register(BuryAndDrawVfx());
        }

        /// <summary>
        /// 山札に戻す・引くをまとめてしまう
        /// </summary>
        private VfxBase BuryAndDrawVfx()
        {
            var aspectRatio = (float) Screen.width / Screen.height;

            // 配置の対象となる横Lengthの最大値
            var viewMaxWidth = aspectRatio * 0.9f;

            var vfxSet = ParallelVfxPlayer.Create();

            // 山札に戻す
            var vfxReturnSet = ReturnOldCardsVfx();

            // Returning the old cards and drawing the new ones are siblings in a parallel set, so
            // they overlap in time.
            vfxSet.Register(vfxReturnSet);

            // 山札から引く
            var vfxDrawSet = Create();

            // ドロー用のリソースロードを事前に
            var vfxLoadDrawCardsResources = LoadDrawCardsResourcesVfx();
            // Loading comes first in the draw sequence, so no new card is drawn before its
            // resources are loaded.
            vfxDrawSet.Register(vfxLoadDrawCardsResources);

            // 山札から引く
            var vfxSetDraw = ParallelVfxPlayer.Create();
            // posList needs at least as many entries as there are new cards, because it is indexed
            // by i.
            var cardCount_forPosition = m_drawCards.Count();

            for (var i = 0; i < cardCount_forPosition; i++)
            {
                // Slot k is centred at width / 3 * k + width / 6 - width / 2; with a width of 1.6,
                // slots 0, 1 and 2 lie at x of about -0.533, 0 and 0.533.
                var pos = new Vector3(
                    viewMaxWidth / 3f * m_PosIndexList[i] + viewMaxWidth / 3f * 0.5f -
                    viewMaxWidth * 0.5f /*横幅*/,
                    -0.19f /*高さ*/,
                    -0.8499999f /*奥行き*/);

                // The new-card list is converted to a list again on each pass so it can be
                // indexed.
                var vfxDraw = m_drawCards.ToList()[i].Draw(pos); // カードドロー
                vfxSetDraw.Register(vfxDraw);
            }

            vfxDrawSet.Register(vfxSetDraw);

            vfxSet.Register(vfxDrawSet);

            // 効果音を鳴らす
            vfxSet.Register(
                InstantVfx.Create(
                    delegate
                    {
                        // The sound is a sibling of the moves, so it starts together with them
                        // rather than after them.
                        GameMgr.GetIns().GetSoundMgr()
                            .PlaySe(Se.TYPE.MULLIGAN_CARD_RETURN);
                    }));

            // The whole parallel set must end before the 0.2 second wait begins.
            var pauseVfx = Create();
            pauseVfx.Register(vfxSet);
            pauseVfx.Register(WaitVfx.Create(0.2f));

            return pauseVfx;
        }

        /// <summary>
        /// マリガンで入れ替えるカードを集める
        /// </summary>
        private void PrepareBuryCard()
        {
            foreach (var card in m_changeList)
            {
                var go = card.BattleCardView.GameObject;
                go.SetActive(false);
                // This always uses PCardPlace, whatever the value of isPlayer.
                go.transform.parent = BattleMgrBase.GetIns().PCardPlace.transform;
                MotionUtils.SetLayerAll(go, 10);
                go.SetActive(true);
            }
        }

        /// <summary>
        /// 交換前のカード達を取得するVFX
        /// </summary>
        private VfxBase ReturnOldCardsVfx()
        {
            //山札に戻す
            var vfxSet = ParallelVfxPlayer.Create();

            // Builds one return sequence per old card, and all of them run together.
            foreach (var card in m_changeList)
            {
                vfxSet.Register(MoveCardToDeck(card));
            }

            return vfxSet;
        }

        /// <summary>
        /// カードを山札に戻す演出
        /// </summary>
        /// <param name="card"></param>
        private VfxBase MoveCardToDeck(
            BattleCardBase card)
        {
            // The holder position is read when this vfx is built, not when it plays.
            var cardHolderPos = GetCardHolderPos(); // カードを格納しておく場所

            var vfxSet = Create();
            vfxSet.Register(
                InstantVfx.Create(
                    delegate
                    {
                        // Recovery is checked when the step plays. In both branches the card ends
                        // at the holder position with y rotation 180 and the side's z angle.
                        if (BattleMgrBase.GetIns().IsRecovery)
                        {
                            //リカバリ時は位置を場所に飛ばしておく
                            card.BattleCardView.GameObject.transform.localPosition = cardHolderPos;
                            card.BattleCardView.GameObject.transform.localRotation =
                                Quaternion.Euler(0, 180, GetCardRotZ());
                        }
                        else
                        {
                            // Both the move and the rotation take 0.5 seconds in local space,
                            // matching the 0.5 second wait below.
                            iTween.MoveTo(card.BattleCardView.GameObject, iTween.Hash(
                                "position", cardHolderPos,
                                "time", 0.5f,
                                "islocal", true,
                                "easetype", iTween.EaseType.easeInOutCubic));

                            iTween.RotateTo(card.BattleCardView.GameObject, iTween.Hash(
                                "x", 0f,
                                "y", 180f,
                                "z", GetCardRotZ(),
                                "time", 0.5f,
                                "islocal", true,
                                "easetype", iTween.EaseType.easeInOutCubic));
                        }
                    }));

            vfxSet.Register(
                InstantVfx.Create(
                    delegate
                    {
                        GameMgr.GetIns().GetSoundMgr()
                            .PlaySe(Se.TYPE.SYS_HAND_MOVE_CENTER);
                    }));

            // Waits out the 0.5 second tweens before the card is hidden.
            vfxSet.Register(WaitVfx.Create(0.5f));

            vfxSet.Register(
                InstantVfx.Create(
                    delegate
                    {
                        var go = card.BattleCardView.GameObject;
                        // Any tween still running on the card is stopped before the card is
                        // deactivated.
                        iTween.Stop(go);
                        go.SetActive(false);
                    }));

            return vfxSet;
        }

        /// <summary>入れ替えるカードを格納するNode</summary>
        private IList<BattleCardBase> m_changeList;

        /// <summary>引くカード</summary>
        private IList<BattleCardBase> m_drawCards;

        /// <summary>交換先のカードIndexのリスト</summary>
        private IList<int> m_PosIndexList;

        /// <summary>
        /// 引くカードのリソースを読み込む演出
        /// </summary>
        protected VfxBase LoadDrawCardsResourcesVfx()
        {
            // The loader for the new cards is wrapped in the UI manager's now-loading vfx.
            return UIManager.GetInstance().CreateNowLoadingVfx(new LoadDrawCardsResourcesVfx(m_drawCards));
        }

        private Vector3 GetCardHolderPos()
        {
            // Player cards go to CardHolder and opponent cards to ECardHolder, both by local
            // position.
            return _isPlayer
                ? BattleMgrBase.GetIns().CardHolder.transform.localPosition
                : BattleMgrBase.GetIns().ECardHolder.transform.localPosition;
        }

        private float GetCardRotZ()
        {
            return _isPlayer ? CARD_ROT_Z_PLAYER : CARD_ROT_Z_OPPONENT;
        }
    }
}
