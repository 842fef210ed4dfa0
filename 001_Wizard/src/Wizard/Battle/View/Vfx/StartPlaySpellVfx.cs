/*
 * Plays a spell card out of the queue: it waits for the card to be queued and plays the disappear
 * step. It then removes the card from the play queue view and reparents it under its player's
 * cemetery.
 */
namespace Wizard.Battle.View.Vfx
{
    public class StartPlaySpellVfx : StartPickCardVfx
    {
        public StartPlaySpellVfx(BattleCardView cardView) : base(cardView)
        {
            // The return exits the constructor, so during recovery even the final removal step is
            // never registered.
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                return;
            }
            else
            {
                //Queueにカードが来るまで待つ
                Register(_waitUntilCardIsInPlayQueueVfx);
                //カードを体験消し
                Register(new PlayCardDisappearVfx(cardView));
            }
            Register(InstantVfx.Create(() =>
            {   
                //QueueからPlayerのCemetery下にカードを移動する
                _baseCard.SelfBattlePlayer.BattleView.PlayQueueView.RemoveCardFromView(cardView, false);
                // Passing true keeps the world position while the parent changes.
                cardView.Transform.SetParent(_baseCard.SelfBattlePlayer.BattleView.CemeteryParent.transform, true);
            }));

        }
    }
}
