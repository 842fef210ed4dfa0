/*
 * Reveals a card the player draws. It stops the card mask, prepares the card at the player's
 * CardHolder, loads resources and updates the deck counter. MoveCard then flies it to pos in world
 * space and plays the open effect.
 */
namespace Wizard.Battle.View.Vfx
{
    using UnityEngine;

    /// <summary>
    /// プレイヤーがドローまたはカード効果で山札からカードを引いた時のVFX
    /// </summary>
    public class PlayerOpenCardVfx : OpenCardVfx
    {
        /// <summary>
        /// 表示演出(プレイヤー)
        /// </summary>
        public PlayerOpenCardVfx(IBattleCardView cardView, Vector3 pos, bool isLegend)
        {
            Init(cardView, pos, isLegend);
            this.RegisterOpenCardVfx();
        }

        /// <summary>
        /// プレイヤーはいきなり画面中央にカードを表示するのではなくその場で生成して手前に引いてくる
        /// </summary>
        private void RegisterOpenCardVfx()
        {
            var isPlayer = this._cardView.CardInfo.IsPlayer;

            this.Register(new StopCardMaskVfx(this._cardView));
            // The holder is CardHolder whatever the card's side; isPlayer only picks whose deck
            // count is shown.
            this.Register(PrepareMoveCard(this._battleManager.CardHolder));
            this.Register(this._cardView.LoadResource());
            this.Register(new DummyDeckChangeCardVfx(this._cardView.CardInfo.IsPlayer, this._battleManager.GetBattlePlayer(isPlayer).DeckCardList.Count));
            // MoveCard is empty during recovery or while the hand is hidden; the earlier steps
            // still run.
            this.Register(this.MoveCard());

        }
    }
}
