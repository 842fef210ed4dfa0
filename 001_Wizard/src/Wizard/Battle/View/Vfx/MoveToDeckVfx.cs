/*
 * Animates cards returning to a deck. Each card turns to a fixed local rotation, slides to the
 * player's or opponent's card holder and is deactivated. The per-card sequences go into one
 * parallel player, so all cards move together. Only the first card also launches a trail effect
 * toward the holder. The side is stored in _isPlayer and read by the holder and rotation
 * properties, so it is set before any card sequence is built.
 */
namespace Wizard.Battle.View.Vfx
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class MoveToDeckVfx : SequentialVfxPlayer
    {
        /// <summary>カード描画位置のZ方向に引く値</summary>
        private const float MAX_Z_POSITION_MULTIPLIER = 7f;

        /// <summary>カード初期回転角Z プレイヤー</summary>
        private const float CARD_ROT_Z_PLAYER = 280f;

        /// <summary>カード初期回転角Z 対戦相手</summary>
        private const float CARD_ROT_Z_OPPONENT = -100f;

        /// <summary>カード回転時間</summary>
        protected const float CARD_TURN_TIME = 0.2f;

        /// <summary>カード移動時間</summary>
        protected const float CARD_MOVE_TIME = 0.2f;

        /// <summary>カードを反らせる移動演出のZ軸回転数</summary>
        private const float EFFECT_ROTATE_DIFF = 5f;

        /// <summary>
        /// Side chosen by the constructor; it selects both the destination holder and the Z
        /// rotation.
        /// </summary>
        private bool _isPlayer;

        public MoveToDeckVfx(IEnumerable<BattleCardBase> addCards, bool isPlayer)
        {
            // During recovery the constructor returns before registering anything, so this player
            // has no steps.
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return;
            }

            _isPlayer = isPlayer;

            var playAddCardsNoWaitVfx = ParallelVfxPlayer.Create();

            foreach (var card in addCards)
            {
                // Each card is compared with index 0 of a fresh list of addCards. With three
                // cards, only the first gets makeCardEffect true and plays the trail.
                playAddCardsNoWaitVfx.Register(this.CreateCardMove(card, card == addCards.ToList()[0]));
            }

            this.Register(playAddCardsNoWaitVfx);
        }

        private Vector3 GetCardHolderPos
        {
            get
            {
                // Player cards go to CardHolder and opponent cards to ECardHolder; the world
                // position is read each time the property is used.
                return _isPlayer ? BattleMgrBase.GetIns().CardHolder.transform.position : BattleMgrBase.GetIns().ECardHolder.transform.position;
            }
        }

        private float GetCardRotZ
        {
            get
            {
                return _isPlayer ? CARD_ROT_Z_PLAYER : CARD_ROT_Z_OPPONENT;
            }
        }

        /// <summary>
        /// Builds one card's steps in order: turn, optional trail, move, then stop and hide. The
        /// holder position is captured once here, so the card heads to where the holder was when
        /// the sequence was built.
        /// </summary>
        private VfxBase CreateCardMove(BattleCardBase card, bool makeCardEffect)
        {
            var cardHolderPos = this.GetCardHolderPos;

            var sequence = SequentialVfxPlayer.Create();

            var cardTransform = card.BattleCardView.GameObject.transform;
            sequence.Register(InstantVfx.Create(() =>
            {
                // Recovery is checked again when the step plays. If recovery began after
                // construction, the card snaps to the holder with its final rotation instead of
                // tweening.
                if (BattleMgrBase.GetIns().IsRecovery)
                {
                    cardTransform.position = cardHolderPos;
                    cardTransform.localRotation = Quaternion.Euler(0, 180, this.GetCardRotZ);
                }
                else
                {
                    iTween.RotateTo(card.BattleCardView.GameObject, iTween.Hash(
                        "x", 0.0f,
                        "y", 180.0f,
                        "z", this.GetCardRotZ,
                        "time", CARD_TURN_TIME,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeInOutCubic
                    ));
                }
            }));
            // This wait equals the 0.2 s turn tween, so the move starts only after the turn
            // finishes.
            sequence.Register(WaitVfx.Create(CARD_TURN_TIME));

            if (makeCardEffect == true)
            {
                sequence.Register(InstantVfx.Create(() =>
                {
                    // The trail appears at the card's current position with the card's rotation,
                    // turned EFFECT_ROTATE_DIFF degrees about its own Y axis. It tweens to the
                    // holder with the same 0.2 s and easing as the card, so both travel together.
                    // If no effect object comes back, the card still moves.
                    var obj = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_MOVE_2);
                    var eff = obj.GetGameObjIns();
                    if (eff != null)
                    {
                        var tfEff = eff.transform;
                        tfEff.position = cardTransform.position;

                        // 反らせ効果
                        tfEff.rotation = cardTransform.rotation;
                        tfEff.Rotate(0, EFFECT_ROTATE_DIFF, 0);

                        // エフェクトに移動をかける
                        iTween.MoveTo(eff, iTween.Hash(
                            "position", cardHolderPos,
                            "time", CARD_MOVE_TIME,
                            "easetype", iTween.EaseType.easeInOutCubic
                        ));
                    }
                }));
            }

            sequence.Register(InstantVfx.Create(() =>
            {
                if (BattleMgrBase.GetIns().IsRecovery)
                {
                    cardTransform.position = cardHolderPos;
                    cardTransform.localRotation = Quaternion.Euler(0, 180, this.GetCardRotZ);
                }
                else
                {
                    // カードの移動
                    iTween.MoveTo(card.BattleCardView.GameObject, iTween.Hash(
                        "position", cardHolderPos,
                        "time", CARD_MOVE_TIME,
                        "easetype", iTween.EaseType.easeInOutCubic
                    ));
                }
            }));
            sequence.Register(WaitVfx.Create(CARD_MOVE_TIME));
            // After the move wait, any tweens still on the card are stopped before it is
            // deactivated.
            sequence.Register(InstantVfx.Create(() =>
            {
                var cardObj = card.BattleCardView.GameObject;
                iTween.Stop(cardObj);
                cardObj.SetActive(false);
            }));

            return sequence;
        }
    }
}
