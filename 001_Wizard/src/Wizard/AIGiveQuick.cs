/*
 * Lets matching cards attack right away and scores that ability for the AI.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AIGiveQuick : AIFiltersOnlyArgument
    {
        public AIGiveQuick(string text)
              : base(text)
        {
        }

        public float GetQuickPlayBonus(AIVirtualCard playCard, AIVirtualField field, List<int> playPtn, AIVirtualCard tagOwner)
        {
            // A card from the ally hand that passes the filters is scored by EvalInstantAttack
            // from its attack, life and attackable count; other cards score 0.
            if (field.CheckMatchTargetFiltering(playCard, field.AllyHandCards, Filters, playPtn, tagOwner))
            {
                return field.ParamQuery.EvalInstantAttack(playCard.Attack, playCard.Life, playCard.MaxAttackableCount, playPtn, playCard, false);
            }
            return 0;
        }

        public bool GiveQuick(AIVirtualCard receiver, AIVirtualField field, List<int> playPtn, AIVirtualCard tagOwner)
        {
            // A matching ally in-play card is set to one attack, has IsCantAttackClass and
            // IsSummonDrunkenness cleared, and returns true; non-matching cards are left
            // unchanged.
            if (field.CheckMatchTargetFiltering(receiver, field.AllyInplayCards, Filters, playPtn, tagOwner))
            {
                receiver.AttackableCount = 1;
                receiver.IsCantAttackClass = false;
                receiver.IsSummonDrunkenness = false;

                return true;
            }
            return false;
        }




    }

} 
