/*
 * Builds the sequence for a unit card being played and summoned. Outside recovery it waits for the
 * card to be queued and plays its disappear step. In every case it then removes the card from the
 * play queue view, creates its skill icons, runs summon preparation, and plays the summon effect
 * as a non-token front card.
 */
using UnityEngine;
using Wizard.Battle.Extension;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 即行ユニットのカード情報生成Vfx
    /// </summary>
    public class StartSummonCardVfx : StartPickCardVfx
    {
        private readonly BattleCardBase _card;
        private readonly BattleCardView _cardView;
        private WaitUntilCardIsQueuedToBePlayedVfx waitUntilCardIsInPlayQueueVfx;

        public StartSummonCardVfx(BattleCardView cardView, IBattleResourceMgr resourceMgr) : base(cardView)
        {
            // Applied at once in the constructor, not as a step, so the collider shifts before any
            // step plays.
            cardView.Collider.center = new Vector3(0, 0, -0.1f);

            _card = cardView.GameObject.GetBattleCard();
            _cardView = cardView;

            if (!BattleMgrBase.GetIns().IsRecovery)
            {
                //Queueにカードが来るまで待つ
                waitUntilCardIsInPlayQueueVfx = new WaitUntilCardIsQueuedToBePlayedVfx(cardView);
                // A separate wait step from the base class's one, built for the same view.
                Register(waitUntilCardIsInPlayQueueVfx);
                //カードを体験消し
                Register(new PlayCardDisappearVfx(cardView));
            }

            //視認できないよう、Queueの下に移動させる
            Register(InstantVfx.Create(() =>
            {
                _card.SelfBattlePlayer.BattleView.PlayQueueView.RemoveCardFromView(cardView, false);
            }));
            //Card用のSkillアイコンを生成
            Register(_cardView.InitializeBattleCardIcon(_card, _card.Skills));
            //召喚前の準備
            Register(new SummonCardPreperationVfx(_card));
            //召喚
            Register(new SummonUnitVfx(_card, false, true, resourceMgr: resourceMgr));
        }
    }
}
