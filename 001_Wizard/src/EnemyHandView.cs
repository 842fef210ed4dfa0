/*
 * Drives the opponent's hand display on top of HandViewBase and hands layout work to the
 * HandControlEnemy built by CreateHandControl. Shuffle, focus and touch requests return Vfx
 * objects for the caller to play, and their lambdas only change the cards when those objects run.
 * Focus changes also re-layer the frame effects of the enemy's hand cards, but only while GameMgr
 * reports IsAdminWatch.
 */
using System.Linq;
using UnityEngine;
using Cute;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class EnemyHandView : HandViewBase
{
    public EnemyHandView(GameObject gameObject, BattleCamera battleCamera)
        : base(gameObject, battleCamera)
    {
    }

    protected override void RearrangeHand(float rearrangeTime)
    {
        _handControl.RearrangeHand(rearrangeTime, _battleCardViewList);
    }

    /// <summary> 手札をシャッフルする </summary>
    /// <remarks> 操作はできるが、見た目に反映されない仕様です </remarks>
    public override VfxBase ShuffleHand()
    {
        // Admin sessions get a no-op effect, so the hand order stays as it is.
        if (GameMgr.GetIns().IsAdmin)
        {
            return NullVfx.GetInstance();
        }

        return InstantVfx.Create(() =>
        {
            // Only the view list is reordered, and the cards are then laid out again with zero
            // duration.
            _battleCardViewList.FisherYatesShuffle();
            RearrangeHand(0f);
        });
    }

    public override VfxBase HandFocus()
    {
        // The sequence runs the sorting update only after the base focus effect has finished, so
        // it reads the hand state at that point.
        return SequentialVfxPlayer.Create(base.HandFocus(), InstantVfx.Create(
            () => { SetEffectSortingOrderByHandState(); }));
    }

    public override VfxBase HandUnfocus()
    {
        return SequentialVfxPlayer.Create(base.HandUnfocus(), InstantVfx.Create(
            () => { SetEffectSortingOrderByHandState(); }));
    }

    public void SetEffectSortingOrderByHandState()
    {
        // Hand states other than Focus and Normal leave the sorting order unchanged.
        switch (_handControl.GetHandState())
        {
            case HandControl.HandState.Focus:
                ChangeEffectSortingOrder(1);
                break;
            case HandControl.HandState.Normal:
                ChangeEffectSortingOrder(0);
                break;
        }
    }

    private void ChangeEffectSortingOrder(int order)
    {
        if (GameMgr.GetIns().IsAdminWatch)
        {
            // Walks the enemy's hand cards from the battle manager, not this view's list, and an
            // exception on any card is swallowed so the remaining cards are still updated.
            foreach (var card in BattleMgrBase.GetIns().BattleEnemy.HandCardList)
            {
                try
                {
                    for (int i = 0; i < card
                        .BattleCardView.CardTemplate.FrameEffectHandRenderer.Count(); i++)
                    {
                        card
                            .BattleCardView.CardTemplate.FrameEffectHandRenderer[i].sortingOrder = order;
                    }
                }
                catch
                {
                }
            }
        }
    }

    /// <summary> 非同期なカード操作 </summary>
    public override VfxBase AsyncTouchCard(GameObject card)
    {
        var vfxPlayer = SequentialVfxPlayer.Create();
        vfxPlayer.Register(InstantVfx.Create(() =>
        {
            RearrangeHand(WATCH_REARRANGE_TIME);
        }));
        // The wait lets the rearrangement play out before the touched card moves.
        vfxPlayer.Register(WaitVfx.Create(WATCH_REARRANGE_TIME));
        vfxPlayer.Register(InstantVfx.Create(() =>
        {
            // The offset is read when this step runs: a card at local y 120 eases down to 70.
            iTween.MoveTo(card, iTween.Hash("y", card.transform.localPosition.y - 50f, "time", WATCH_REARRANGE_TIME,
                "islocal", true, "easetype", iTween.EaseType.easeInOutQuad));
        }));

        return vfxPlayer;
    }

    protected override HandControl CreateHandControl(GameObject handGameObject, BattleCamera battleCamera)
    {
        return new HandControlEnemy(handGameObject, battleCamera);
    }
}
