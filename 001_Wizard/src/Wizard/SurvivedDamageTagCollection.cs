/*
 * Deals damage when the owner survives. Targets come from the class and in-play cards on both
 * sides, filtered by the tag's target type relative to the owner's side. Then either one chosen
 * card or every target takes the damage a set number of times.
 */
namespace Wizard
{
    public class SurvivedDamageTagCollection : TagCollection
    {
        public SurvivedDamageTagCollection() : base()
        {
        }

        public SurvivedDamageTagCollection(SurvivedDamageTagCollection param) : base(param)
        {
        }

        public void ApplySurvivedDamage(AIVirtualCard tagOwner, System.Collections.Generic.List<int> playPtn = null, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            // The check reads the owner's SurvivedParams.SurvivedDamages, not this instance.
            if (tagOwner == null || tagOwner.SurvivedParams.SurvivedDamages == null || !tagOwner.SurvivedParams.SurvivedDamages.HasTag)
            {
                return;
            }

            var field = tagOwner.SelfField;
            var query = field.ParamQuery;

            for (int i = 0; i < TagList.Count; ++i)
            {
                var tag = TagList[i];
                if (tag.CheckCondition(tagOwner, playPtn, query, field, tagTarget, clashTarget) && tag.ArgumentExpressions is AISurvivedDamage)
                {
                    var survivedDamage = tag.ArgumentExpressions as AISurvivedDamage;

                    // The owner's IsAlly value is passed so the filter can resolve target sides
                    // relative to the owner.
                    var targetList = field.FilterTargetedCards(tagOwner, field.CardListSet.BothClassAndInplayCards, survivedDamage.TargetType, tagOwner.IsAlly, playPtn, clashTarget);

                    // The damage and the repeat count are worked out before the empty-target
                    // check, but they are used only when targets exist.
                    int damage = survivedDamage.GetDamage(tagOwner, playPtn, tagTarget, clashTarget);
                    int times = survivedDamage.GetTimes(tagOwner, playPtn, tagTarget, clashTarget);

                    if (targetList == null || targetList.Count == 0)
                    {
                        continue;
                    }

                    switch (survivedDamage.SelectTargetType)
                    {
                        case AIScriptTokenArgType.RANDOM_SELECT:
                            {
                                // RANDOM_SELECT does not draw at random. It takes the card chosen
                                // by SelectWorstTargetForDamage, and that one card takes every
                                // hit. For example, damage 2 with times 3 gives one card three
                                // hits of 2.
                                var target = AISimulationRemovalUtility.SelectWorstTargetForDamage(targetList, damage);
                                for (int j = 0; j < times; ++j)
                                {
                                    target.AddDamage(damage);
                                }
                            }
                            break;
                        case AIScriptTokenArgType.ALL_SELECT:
                            // Each round hits every target once. For example, 3 targets with times
                            // 2 and damage 1 make six AddDamage calls, 2 damage per target.
                            for (int j = 0; j < times; ++j)
                            {
                                for (int k = 0; k < targetList.Count; ++k)
                                {
                                    targetList[k].AddDamage(damage);
                                }
                            }
                            break;
                    }
                }
            }
        }
    }
}
