/*
 * Builds the sequence for a card taken from the deck and banished. The card is placed at its
 * owner's card holder, its resources load and the deck counter updates. Then it flies to a fixed
 * point, plays a destroy effect and is hidden. It reuses the preparation and move steps of
 * OpenCardVfx. Init fills the fields those steps read, so it runs first.
 */
namespace Wizard.Battle.View.Vfx
{
    using UnityEngine;

    public class BanishDeckCardVfx : OpenCardVfx
    {
        /// <summary>カードを非表示にする時間</summary>
        private const float CARD_HIDDEN_TIME = 0.2f;

        /// <summary>
        /// 除外が終わった後(演出の最後)の待ち時間
        /// </summary>
        private const float BANISH_WAIT_TIME = 1.2f;

        public BanishDeckCardVfx(IBattleCardView cardView) 
        {
            // Init must come before RegisterOpenCardVfx because every registered step reads
            // _cardView, _position and _battleManager; the legend flag is always false here.
            Init(cardView, CARD_TRANSFORM_POSITION, false);
            this.RegisterOpenCardVfx();
        }

        private void RegisterOpenCardVfx()
        {
            var isPlayer = this._cardView.CardInfo.IsPlayer;

            this.Register(new StopCardMaskVfx(this._cardView));
            this.Register(this.PrepareMoveCard(isPlayer ? this._battleManager.CardHolder : this._battleManager.ECardHolder));
            this.Register(this._cardView.LoadResource());
            // The deck count is read while the sequence is being built, not when this step plays.
            this.Register(new DummyDeckChangeCardVfx(this._cardView.CardInfo.IsPlayer, _battleManager.GetBattlePlayer(isPlayer).DeckCardList.Count));
            this.Register(this.MoveCardAndBanish());
        }

        /// <summary>
        /// 山札から引いたカードが、除外するカードだった場合の演出
        /// </summary>
        /// <returns>除外演出</returns>
        protected VfxBase MoveCardAndBanish()
        {
            // During recovery, or while the player's hand is not visible, only this
            // move-and-banish part becomes NullVfx; the preparation, resource load and deck
            // counter steps registered before it still run.
            if (BattleMgrBase.GetIns().IsRecovery || !BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.HandControl.IsVisibleHand())
            {
                return NullVfx.GetInstance();
            }

            var sequence = SequentialVfxPlayer.Create(MoveCardCenter());

            var effectFiles = new DestroyVfx.FileNamePair("cmn_card_destroy_6"); // 専用のエフェクト
            sequence.Register(new LoadAndPlayEffectVfx(effectFiles.ObjectFileName, effectFiles.SeFileName, this._cardView.Transform));

            // The destroy effect starts first and the card stays visible for 0.2 s under it before
            // being deactivated. The final 1 s wait keeps the sequence running after the card
            // disappears.
            sequence.Register(WaitVfx.Create(CARD_HIDDEN_TIME));
            sequence.Register(InstantVfx.Create(() =>
            {
                this._cardView.GameObject.SetActive(false);
            }));

            sequence.Register(WaitVfx.Create(1f));

            return sequence;
        }
    }
}
