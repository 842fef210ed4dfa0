/*
 * Caches, for each play pattern (an ordered list of hand indices), the PP each card costs and the
 * PP left after it, so a later query on the same or a longer pattern can reuse the steps already
 * priced. RegistPlayPtnCostInfo fills the step cache and the list of affordable patterns.
 * GetRestPp, GetRestPpAfterPlayPtn, CalcFixedCost and the enhancement checks read the cache
 * through FindBestMatchPlayPtn and price any step it lacks with CalcUseCostAndRestPp. Results
 * depend on what was registered since the last Clear.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Cute;

namespace Wizard
{
    public class AIPlayPtnCostCache
    {
        /// <summary>
        /// Each entry is a snapshot of one pattern prefix, so registering a three-card pattern from
        /// scratch adds entries of one, two and three steps.
        /// </summary>
        private List<List<HandCostInfo>> costCacheList = new List<List<HandCostInfo>>();

        /// <summary>
        /// Holds patterns whose registration ended with non-negative PP, each stored as a copy of
        /// the caller's list.
        /// </summary>
        public List<List<int>> ValidPlayPtnList = new List<List<int>>();


        public AIPlayPtnCostCache()
        {
        }


        public void Clear()
        {
            this.costCacheList.Clear();
            this.ValidPlayPtnList.Clear();
        }


        /// <summary>
        /// Prices playPtn step by step, starting from maxPp, and caches every new prefix. A null
        /// pattern is ignored, and each index must be valid for handCardList.
        /// </summary>
        public void RegistPlayPtnCostInfo(
            List<int> playPtn,
            List<AIVirtualCard> handCardList,
            int maxPp
        )
        {
            if (playPtn == null) return;

            int currentPp = maxPp;
            int startIndex = 0;
            var costInfoList = new List<HandCostInfo>();

            // 実行した場合にPP0以下になりキャッシュできない部分は除去する.
            var matchPlayPtn = this.FindBestMatchPlayPtn(playPtn, handCardList);
            // Steps already cached for the best matching prefix are reused, and the walk resumes
            // from that prefix's rest PP and length.
            if (matchPlayPtn.IsNotNullOrEmpty())
            {
                var lastInfo = matchPlayPtn[matchPlayPtn.Count - 1];
                // A cached prefix that already ends below zero PP cannot be afforded, so nothing
                // is cached and the pattern is not marked valid.
                if (lastInfo.CostData.RestPp < 0)
                    return;

                costInfoList.AddRange(matchPlayPtn);
                var costData = matchPlayPtn[matchPlayPtn.Count - 1];
                currentPp = costData.CostData.RestPp;
                startIndex = matchPlayPtn.Count;
            }

            for (int i = startIndex; i < playPtn.Count; ++i)
            {
                var card = handCardList[playPtn[i]];
                var costInfo = new HandCostInfo()
                {
                    HandIndex = playPtn[i],
                    Card = card,
                };

                if (0 <= currentPp)
                {
                    UseCostData costData = this.CalcUseCostAndRestPp(card, playPtn, currentPp);
                    // A step that overspends keeps its negative rest PP but records zero use cost
                    // and zero fixed cost.
                    if (costData.RestPp < 0)
                    {
                        costData.UseCost = costData.FixedCost = 0;
                    }
                    costInfo.CostData = costData;
                    currentPp = costData.RestPp;
                }
                else
                {
                    // Once PP has gone negative, later steps are not priced; they carry the same
                    // negative rest PP with zero use cost.
                    costInfo.CostData.UseCost = 0;
                    costInfo.CostData.RestPp = currentPp;
                }

                costInfoList.Add(costInfo);
                // Each step stores its own copy of the list so far, so a prefix entry does not
                // grow when later steps are added.
                this.costCacheList.Add(new List<HandCostInfo>(costInfoList));
            }
            // If every step was already cached, the loop adds nothing, but the pattern is still
            // appended here.
            if (0 <= currentPp)
            {
                this.ValidPlayPtnList.Add(new List<int>(playPtn));
            }
        }


        /// <summary>
        /// Returns the PP left right after srcCard is played within playPtn, stopping at the step
        /// whose card has the same CardIndex. A null card gives 0, an empty pattern gives the
        /// current PP, a card not in the pattern gives the PP after the whole pattern, and a step
        /// below zero gives 0.
        /// </summary>
        public int GetRestPp(AIVirtualCard srcCard, List<int> playPtn)
        {
            int restPp = 0;
            if (srcCard == null) return restPp;

            var field = srcCard.SelfField;

            restPp = field.AllyBattlePlayer.Pp;
            if (!playPtn.IsNotNullOrEmpty()) return restPp;
            
            var matchPlayPtn = this.FindBestMatchPlayPtn(playPtn, field.AllyHandCards);

            for (int i = 0; i < playPtn.Count; ++i)
            {
                var card = field.AllyHandCards[playPtn[i]];
                // Steps covered by the cached prefix take its rest PP directly; later steps are
                // priced from the PP carried so far.
                if (matchPlayPtn != null && i < matchPlayPtn.Count)
                {
                    var costInfo = matchPlayPtn[i];
                    restPp = costInfo.CostData.RestPp;
                }
                else
                {
                    restPp = this.CalcUseCostAndRestPp(card, playPtn, restPp).RestPp;
                }

                if (restPp < 0)
                {
                    restPp = 0;
                    break;
                }
                if (srcCard.CardIndex == card.CardIndex) break;
            }

            return Mathf.Max(0, restPp);
        }


        // 指定した順番で使ったあとのPPが取得できます.
        public int GetRestPpAfterPlayPtn(List<int> playPtn, AIVirtualField field)
        {
            // Reads only the cache, so the pattern must be registered first. Returns -1 when the
            // pattern is not fully cached or any step is unaffordable; otherwise returns the last
            // step's rest PP.
            if (!playPtn.IsNotNullOrEmpty())
                return field.AllyBattlePlayer.Pp;

            var matchPlayPtn = this.FindBestMatchPlayPtn(playPtn, field.AllyHandCards);

            if (matchPlayPtn == null || matchPlayPtn.Count != playPtn.Count)
                return -1;

            var restPp = -1;
            for (int i = 0; i < playPtn.Count; i++)
            {
                var costInfo = matchPlayPtn[i];
                restPp = costInfo.CostData.RestPp;

                // Each cached step is also checked against the pattern's hand index, because the
                // match is ranked only by its leading steps.
                if (matchPlayPtn[i].HandIndex != playPtn[i] || restPp < 0)
                {
                    return -1;
                }
            }
            return restPp;
        }


        /// <summary>
        /// For a card still in hand, the base cost is compared with the fixed cost at its place in
        /// the pattern; for example, base 2 and fixed 5 gives true, while a result of -1 from
        /// CalcFixedCost gives false. Any other card uses GetPlayedCost.
        /// </summary>
        public bool IsEnhanced(AIVirtualCard card, List<int> playPtn)
        {
            if (card == null) return false;

            var field = card.SelfField;

            if (field.AllyHandCards.Any(c => c.CardIndex == card.CardIndex))
            {
                return card.BaseCard.BaseCost < this.CalcFixedCost(card, playPtn);
            }
            else
            {
                return card.BaseCard.BaseCost < card.BaseCard.GetPlayedCost();
            }
        }


        // 変異したかどうか
        private bool IsMutation(AIVirtualCard card, List<int> playPtn)
        {
            // 変異カードかどうかで判定
            if (card == null) return false;

            var field = card.SelfField;

            if (field.AllyHandCards.Any(c => c.CardIndex == card.CardIndex))
            {
                // Only a hand card with both a Skill_transform skill and a Skill_pp_fixeduse skill
                // can count as mutated.
                if (card.BaseCard.Skills.Any(s => s is Skill_transform))
                {
                    if (card.BaseCard.Skills.Any(s => s is Skill_pp_fixeduse))
                    {
                        var cost = this.CalcFixedCost(card, playPtn);

                        // For example, base cost 6 with fixed cost 2 counts as mutated; -1 for a
                        // card absent from the pattern does not.
                        return 0 <= cost && cost < card.BaseCard.BaseCost;
                    }
                }
            }

            return false;
        }


        // アクセラレート
        public bool IsAccelerated(AIVirtualCard card, List<int> playPtn)
        {
            return this.IsMutation(card, playPtn)
                && card.BaseCard.GetTypeAccelerateOrCrystallize() == BattleCardBase.MUTATION_TYPE.ACCELERATE;
        }


        public bool IsCrystalize(AIVirtualCard card, List<int> playPtn)
        {
            return this.IsMutation(card, playPtn)
                && card.BaseCard.GetTypeAccelerateOrCrystallize() == BattleCardBase.MUTATION_TYPE.CRYSTALLIZE;
        }


        // IFでの評価時に呼びます.
        public int CalcFixedCost(AIVirtualCard card, List<int> playPtn)
        {
            // Walks the pattern from the current PP and returns the fixed cost at the step holding
            // card. Cached steps supply their stored value; the others are computed at the PP
            // reached so far. A card not in the pattern gives -1.
            var field = card.SelfField;
            var pp = field.AllyBattlePlayer.Pp;

            if (playPtn.IsNotNullOrEmpty())
            {
                var matchPlayPtn = this.FindBestMatchPlayPtn(playPtn, field.AllyHandCards);

                for (int i = 0; i < playPtn.Count; ++i)
                {
                    var handCard = field.AllyHandCards[playPtn[i]];
                    UseCostData costData;
                    if (matchPlayPtn != null && i < matchPlayPtn.Count)
                    {
                        var info = matchPlayPtn[i];
                        costData = info.CostData;
                        if (handCard.CardIndex == card.CardIndex)
                        {
                            // A cached fixed cost is 0 when that step was unaffordable at
                            // registration.
                            return costData.FixedCost;
                        }
                    }
                    else
                    {
                        if (handCard.CardIndex == card.CardIndex)
                        {
                            return handCard.BaseCard.CalcFixedUseCost(pp, true);
                        }
                        costData = this.CalcUseCostAndRestPp(handCard, playPtn, pp);
                    }
                    // The next step is priced from this step's rest PP, which includes any PP it
                    // recovers.
                    pp = costData.RestPp;
                }
            }
            else
            {
                return card.BaseCard.CalcFixedUseCost(pp, true);
            }

            return -1;
        }


        /// <summary>
        /// Uses the fixed cost when it is between 0 and the PP on hand; otherwise the price is Cost
        /// floored at 0, minus the pattern bonus. With 5 PP: fixed 3 gives use 3 and rest 2; fixed
        /// 7 with Cost 4 and bonus 1 gives use 3 and rest 2.
        /// </summary>
        private UseCostData CalcUseCostAndRestPp(
            AIVirtualCard handCard,
            List<int> playPtn,
            int currentPp
        )
        {
            var costData = new UseCostData();

            costData.RestPp = currentPp;
            costData.FixedCost = handCard.BaseCard.CalcFixedUseCost(costData.RestPp, true);
            if (0 <= costData.FixedCost && costData.FixedCost <= costData.RestPp)
            {
                costData.UseCost = costData.FixedCost;
            }
            else
            {
                costData.UseCost = Mathf.Max(0, handCard.BaseCard.Cost) - handCard.GetCostBonus(playPtn);
            }
            costData.RestPp -= costData.UseCost;
            // Recovered PP is added only when the card was affordable; an overspend keeps its
            // negative rest PP and reports zero use cost.
            if (0 <= costData.RestPp)
            {
                costData.RestPp += handCard.GetPlayRecoverPp(playPtn);
                costData.RestPp += handCard.GetTotalRecoverPp(playPtn);
            }
            else
            {
                costData.UseCost = 0;
            }

            return costData;
        }


        /// <summary>
        /// Returns the cached prefix whose leading steps match playPtn for the most steps,
        /// comparing hand index and CardIndex, or null if none matches the first step. A matched
        /// step that ended below zero returns its list at once.
        /// </summary>
        private List<HandCostInfo> FindBestMatchPlayPtn(List<int> playPtn, List<AIVirtualCard> handCardList)
        {
            List<HandCostInfo> costInfoList = null;
            int matchCount = 0;
            for (int cacheIdx = 0; cacheIdx < this.costCacheList.Count; ++cacheIdx)
            {
                int currentMatchCount = 0;
                var cacheInfoList = this.costCacheList[cacheIdx];
                // A prefix longer than the pattern cannot match it, and one no longer than the
                // best match so far cannot beat it.
                if (playPtn.Count < cacheInfoList.Count)
                    continue;

                if (cacheInfoList.Count <= matchCount)
                    continue;

                for (int i = 0; i < playPtn.Count; ++i)
                {
                    // 取得した長さだけここへ来る場合は失敗.
                    if (cacheInfoList.Count <= i)
                        break;

                    if (playPtn[i] == cacheInfoList[i].HandIndex)
                    {
                        // A different card at the same hand index does not reuse the cached cost.
                        if (handCardList[playPtn[i]].CardIndex == cacheInfoList[i].Card.CardIndex)
                        {
                            var cachedInfo = cacheInfoList[i];
                            if (cachedInfo.CostData.RestPp < 0)
                            {
                                return cacheInfoList;
                            }
                            ++currentMatchCount;
                            continue;
                        }
                    }
                    break;
                }

                // より合致しているほうで
                if (matchCount < currentMatchCount)
                {
                    // Only a strictly longer match replaces the best, so among equal matches the
                    // earliest cached prefix wins.
                    costInfoList = cacheInfoList;
                    matchCount = currentMatchCount;
                }
            }
            return costInfoList;
        }

        /// <summary>
        /// One priced step: the hand index played, the card found there, and its cost data.
        /// </summary>
        private struct HandCostInfo
        {
            public int HandIndex;
            public AIVirtualCard Card;
            public UseCostData CostData;
        }

        /// <summary>
        /// RestPp is the PP after paying and recovering; a negative value marks an unaffordable
        /// step.
        /// </summary>
        private struct UseCostData
        {
            public int UseCost;
            public int FixedCost;
            public int RestPp;
        }
    }
}
