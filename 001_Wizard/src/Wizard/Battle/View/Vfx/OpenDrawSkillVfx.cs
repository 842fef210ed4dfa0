/*
 * Reveals a card drawn by a skill. It runs the usual preparation at the owner's holder, loads
 * resources and updates the deck counter. Then it shows the number label, moves the card to a
 * fixed centre point, holds 0.3 s and plays a normal or legend open effect. Unlike
 * BanishDeckCardVfx, only recovery skips the move, not a hidden hand.
 */
namespace Wizard.Battle.View.Vfx
{
    using UnityEngine;

    public class OpenDrawSkillVfx : OpenCardVfx
    {
        /// <summary>カードを中央に移動後の待ち時間</summary>
        private const float CARD_CENTER_STOP_TIME = 0.3f;

        /// <summary>
        /// カードを引くときの設計書上のトルードローの余りはカードアクティベートで表示できる機能があり
        /// そのカードアクティベート単独でドローと同一演出にするとあまりにも演出が重複して冗長に見えるためディレイが必要
        /// </summary>
        public OpenDrawSkillVfx(IBattleCardView cardView, bool isLegend)
        {
            // Init comes before RegisterOpenCardVfx, because the registered steps read the fields
            // it sets.
            Init(cardView, CARD_TRANSFORM_POSITION, isLegend);
            this.RegisterOpenCardVfx();
        }

        /// <summary>
        /// カードを中央から回転させながら移動する演出
        /// </summary>
        private void RegisterOpenCardVfx()
        {
            var isPlayer = this._cardView.CardInfo.IsPlayer;

            this.Register(new StopCardMaskVfx(this._cardView));
            // The holder follows the card's owner: CardHolder for the player, ECardHolder for the
            // opponent.
            this.Register(this.PrepareMoveCard(isPlayer ? this._battleManager.CardHolder : this._battleManager.ECardHolder));
            this.Register(this._cardView.LoadResource());
            this.Register(new DummyDeckChangeCardVfx(this._cardView.CardInfo.IsPlayer, _battleManager.GetBattlePlayer(isPlayer).DeckCardList.Count));
            this.Register(this.MoveCardAndTurn());
        }


        /// <summary>
        /// カードを中央から回転させながら移動
        /// 引いたカードのコスト情報をオープンしていないため、同カードと違ってカード単体を移動して返却するだけでOK
        /// </summary>
        protected VfxBase MoveCardAndTurn()
        {
            // During recovery only this move-and-open part becomes NullVfx; the preparation steps
            // still run.
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return NullVfx.GetInstance();
            }

            // The number label shows first, then the centre move, the 0.3 s hold and the open
            // effect, each after the one before.
            var sequence = SequentialVfxPlayer.Create(new ShowCardNumberLabelVfx(this._cardView, true));

            sequence.Register(this.MoveCardCenter());
            sequence.Register(WaitVfx.Create(CARD_CENTER_STOP_TIME));

            sequence.Register(InstantVfx.Create(() =>
            {
                // カードオープンの演出
                this.PlayCardOpenEffect();
            }));

            return sequence;
        }

        protected override void PlayCardOpenEffect()
        {
            // This override always plays an open effect, legend or normal. The base version only
            // plays one for legendary cards.
            var effectType = (!_isLegend) ? EffectMgr.EffectType.CMN_CARD_OPEN_NORMAL_1 : EffectMgr.EffectType.CMN_CARD_OPEN_LEGEND_1;
            var effect = GameMgr.GetIns().GetEffectMgr().Start(effectType, this._cardView.Transform.position);
            if (effect != null)
            {
                effect.GetGameObjIns().transform.rotation = this._cardView.Transform.rotation;
            }
        }
    }
}
