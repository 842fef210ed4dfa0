/*
 * Builds the presentation for several cards summoned at once. A first step pushes each summoned
 * card's collider center slightly toward the camera. A sequence then runs the preparation step for
 * the summoned and overflow cards, followed by one parallel batch. That batch plays a summon
 * effect for each card that fit, an overflow effect for each card that did not, and builds each
 * summoned card's skill icons, all at the same time.
 */
using System;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Extension;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

/// <summary>
/// 即行ユニットのカード召喚エフェクト
/// </summary>
public class StartPickMultiCardVfx : SequentialVfxPlayer
{
    private readonly IBattleResourceMgr _resourceMgr;
    public StartPickMultiCardVfx(SkillBaseSummon.SummonedCardsList summonedCardsList, IBattleResourceMgr resourceMgr, bool isPlayer = true, bool isToken = false, bool isIgnoreVoice = false, bool isRandomVoice = false)
    {
        _resourceMgr = resourceMgr;
        this.Register(InstantVfx.Create(() =>
        {
            foreach (var summonedCard in summonedCardsList)
            {
                summonedCard.BattleCardView.Collider.center = new Vector3(0, 0, -0.1f);
            }
        }));
        this.Register(CreateSummonCardHandToInPlayVfx(summonedCardsList, isPlayer,isToken, isIgnoreVoice, isRandomVoice));
    }

    private VfxBase CreateSummonCardHandToInPlayVfx(SkillBaseSummon.SummonedCardsList summonedCardsList, bool isPlayer, bool isToken, bool isIgnoreVoice, bool isRandomVoice)
    {
        var spreadOutTargetCardSequential = SequentialVfxPlayer.Create();
        var summonedCardEffectPair = summonedCardsList.summonedCardEffectPairList;
        var overflowCardsEffectPair = summonedCardsList.overflowCardEffectPairList;
        spreadOutTargetCardSequential.Register(new SummonCardPreperationVfx(summonedCardsList.summonedCards, summonedCardsList.overflowCards));

        //召喚（溢れ）
        var playEffectParallel = ParallelVfxPlayer.Create();
        //音を一番手前に移動するために拮抗させる
        var frontCard = summonedCardEffectPair.FirstOrDefault();
        // With random voice on, one index from 0 to count-1 is drawn; -1 means no random pick.
        var randomCardIndex = isRandomVoice ? new System.Random().Next(summonedCardsList.summonedCards.Count()) : -1;
        for (int i = 0; i < summonedCardEffectPair.Count; i++)
        {
            var summonedCard = summonedCardEffectPair[i];
            // Without a random pick, a card is front only for a token summon with voices allowed,
            // and then only the first pair is front.
            var isFrontCard = (!isIgnoreVoice && isToken && summonedCard == frontCard);
            
            // A random pick overrides the token rule. For example, three cards with index 1 drawn
            // make only i=1 front, and when voices are ignored no card is front.
            if (!isIgnoreVoice && randomCardIndex != -1 && randomCardIndex == i)
            {
                isFrontCard = true;
            } else if (randomCardIndex != -1)
            {
                isFrontCard = false;
            }
            //召喚（召喚しきれたカード）

            var card = summonedCard.card;
            playEffectParallel.Register(new SummonUnitVfx(card, isToken, isFrontCard, _resourceMgr, summonedCard.summonEffect));
        }
        for (int i = 0; i < overflowCardsEffectPair.Count; i++)
        {
            var overflowCard = overflowCardsEffectPair[i];
            // The overflow card's position i within the overflow list is passed along with its
            // effect.
            playEffectParallel.Register(new SummonUnitOverflowVfx(overflowCard.card, i, isToken, _resourceMgr, overflowCard.summonEffect));
        }
        foreach (var c in summonedCardsList.summonedCards)
        {
            playEffectParallel.Register(c.BattleCardView.InitializeBattleCardIcon(c, c.Skills));
        }

        spreadOutTargetCardSequential.Register(playEffectParallel);
        return spreadOutTargetCardSequential;
    }
}
