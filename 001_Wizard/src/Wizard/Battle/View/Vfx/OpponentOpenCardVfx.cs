/*
 * Handles an opponent card drawn from the deck. In admin watch mode it is shown like a player
 * draw: base preparation at ECardHolder, resource load, deck counter, then MoveCard to pos.
 * Otherwise the card is only placed at the enemy holder by the lighter override and the deck
 * counter updates. Then this player marks itself ended, with no resource load and no move.
 */
namespace Wizard.Battle.View.Vfx
{
    using UnityEngine;

    /// <summary>
    /// 相手がドローまたはカード効果で山札からカードを引いた時のVFX
    /// </summary>
    public class OpponentOpenCardVfx : OpenCardVfx
    {
        /// <summary>
        /// 表示演出(対戦相手)
        /// </summary>
        public OpponentOpenCardVfx(IBattleCardView cardView, Vector3 pos, bool isLegend)
        {
            Init(cardView, pos, isLegend);
            this.RegisterOpenCardVfx();
        }

        /// <summary>
        /// 相手はゲームミスを起こさないためにカードを表示せずカード生成時にディスカード側に移動させる(カード情報の取得が不可能なため)
        /// </summary>
        private void RegisterOpenCardVfx()
        {
            var isPlayer = this._cardView.CardInfo.IsPlayer;

            if (GameMgr.GetIns().IsAdminWatch)
            {
                this.Register(new StopCardMaskVfx(this._cardView));
                // base.PrepareMoveCard bypasses the override below, so the full reset runs,
                // including the wrapper, hand info and template objects.
                this.Register(base.PrepareMoveCard(this._battleManager.ECardHolder));
                this.Register(this._cardView.LoadResource());
                this.Register(new DummyDeckChangeCardVfx(this._cardView.CardInfo.IsPlayer, this._battleManager.GetBattlePlayer(isPlayer).DeckCardList.Count));
                this.Register(this.MoveCard());
            }
            else
            {
                // This call goes to the override. The last step then sets IsEnd on this player
                // itself.
                this.Register(PrepareMoveCard(this._battleManager.ECardHolder));
                this.Register(new DummyDeckChangeCardVfx(this._cardView.CardInfo.IsPlayer, this._battleManager.GetBattlePlayer(isPlayer).DeckCardList.Count));
                this.Register(InstantVfx.Create(() =>
                {
                    this.IsEnd = true;
                }));
            }
        }

        /// <summary>
        /// カードを移動準備
        /// </summary>
        protected override VfxBase PrepareMoveCard(GameObject cardHolder)
        {
            // The lighter preparation stops tweens, reparents the card to Battle3DContainer and
            // places it at the holder. It sets local angles (0,180,-100), reactivates the card and
            // shows the normal template. The wrapper, hand info and labels are left as they are.
            return InstantVfx.Create(() =>
            {
                // 現在実行中のアニメーションは全て中止
                iTween.Stop(this._cardView.GameObject);

                // 基本設定
                this._cardView.GameObject.SetActive(false);

                // カード準備
                this._cardView.GameObject.transform.parent = this._battleManager.Battle3DContainer.transform;
                this._cardView.GameObject.transform.position = cardHolder.transform.position;
                this._cardView.GameObject.transform.localEulerAngles = new Vector3(0f, 180f, -100f);
                this._cardView.GameObject.SetActive(true);
                this._cardView.CardTemplate.CardNormalTemp.gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// 相手のカードを表面に向けるモーション
        /// </summary>
        /// <param name="cardView"></param>
        public void MoveSpin(IBattleCardView cardView)
        {
            // The passed view is activated and the draw SE plays. The 0.2 s turn to local Z 180 is
            // applied to the _cardView stored by Init.
            cardView.GameObject.SetActive(true);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.DRAW);
            iTween.RotateTo(_cardView.GameObject, iTween.Hash(
                "z", 180.0f,
                "time", 0.2f,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad));
        }
    }
}
