/*
 * Evaluates a postfix token list with a value stack. Numbers, argument keywords, ids and variables
 * push values, operators pop two values, and functions pop their declared argument count and push
 * one result. A Context built once per call carries the field, play pattern, owner, subject,
 * target and clash target. It decides which side is "mine" from the owner's IsAlly. Function and
 * Variable read the virtual field for counts, sums and Value estimates, giving 0 when the field or
 * a needed card is missing. The result is whatever sits on top of the stack after the last token.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// Evaluates an AI script expression in polish order on a virtual field. Comparisons, AND and OR
    /// give 1 or 0; an argument gives its enum number, an id its card id. Functions and variables
    /// read the field seen from the tag owner: "ally" is the owner's side.
    /// </summary>
    public static class AIScriptExpressionCalculator
    {
        /// <summary>
        /// Keeps each operand's source token beside its value, so a function can read an argument
        /// as a filter or side keyword instead of as a number. Results of operators and functions
        /// carry no token.
        /// </summary>
        private class Operand
        {
            public float Value;
            public AIScriptTokenBase Token;
        }

        private class Context
        {
            public AIVirtualField Field;
            public AIParamQuery Query;
            public List<int> PlayPtn;
            public AIVirtualCard Owner;
            public AIVirtualCard Subject;
            public AIVirtualCard Target;
            public AIVirtualCard ClashTarget;

            /// <summary>
            /// A null owner counts as the ally side, so an expression evaluated without an owner
            /// reads the ally lists as "mine".
            /// </summary>
            public bool OwnerIsAlly { get { return Owner == null || Owner.IsAlly; } }
            /// <summary>
            /// These four properties swap ally and enemy lists when the owner is an enemy card, so
            /// scripts are written from the owner's point of view.
            /// </summary>
            public List<AIVirtualCard> MyInplay { get { return OwnerIsAlly ? Field.AllyInplayCards : Field.EnemyInplayCards; } }
            public List<AIVirtualCard> OppInplay { get { return OwnerIsAlly ? Field.EnemyInplayCards : Field.AllyInplayCards; } }
            public AIVirtualCard MyClass { get { return OwnerIsAlly ? Field.AllyClass : Field.EnemyClass; } }
            public AIVirtualCard OppClass { get { return OwnerIsAlly ? Field.EnemyClass : Field.AllyClass; } }
        }

        public static float CalculateExpression(List<AIScriptTokenBase> tokens, List<int> playPtn, AIParamQuery query, AIVirtualField field, AIVirtualCard tagOwner)
        {
            // The public overload uses the owner as the subject too, with no target and no clash
            // target.
            return CalculateExpression(tokens, playPtn, query, field, tagOwner, tagOwner, null, null);
        }

        internal static float CalculateExpression(List<AIScriptTokenBase> tokens, List<int> playPtn, AIParamQuery query, AIVirtualField field,
            AIVirtualCard tagOwner, AIVirtualCard subject, AIVirtualCard tagTarget, AIVirtualCard clashTarget)
        {
            // A null or empty token list evaluates to 0 without building a context.
            if (tokens == null || tokens.Count == 0)
            {
                return 0f;
            }
            // Field falls back to the owner's SelfField. If that is null too, Variable and every
            // function except POW and RANDOM give 0. PlayPtn falls back to EnemyAI.EmptyPlayPtn,
            // and Subject falls back to the owner.
            var ctx = new Context
            {
                Field = field ?? (tagOwner != null ? tagOwner.SelfField : null),
                Query = query,
                PlayPtn = playPtn ?? EnemyAI.EmptyPlayPtn,
                Owner = tagOwner,
                Subject = subject ?? tagOwner,
                Target = tagTarget,
                ClashTarget = clashTarget,
            };
            var stack = new Stack<Operand>();
            foreach (var token in tokens)
            {
                switch (token.Type)
                {
                    case AIScriptTokenType.NUMERIC:
                        // Literal numbers keep their token too, so Filters also collects a number
                        // passed to a function.
                        stack.Push(new Operand { Value = token.Value, Token = token });
                        break;
                    case AIScriptTokenType.ARG:
                        // An argument keyword pushes its enum number, so it can be compared like a
                        // value. Its token still lets functions treat it as a filter or side
                        // keyword.
                        stack.Push(new Operand { Value = (int)((AIScriptArgumentToken)token).ArgumentType, Token = token });
                        break;
                    case AIScriptTokenType.ID:
                        stack.Push(new Operand { Value = ((AIScriptIDToken)token).ID, Token = token });
                        break;
                    case AIScriptTokenType.VARIABLE:
                        // Variables are read at the moment their token is met, from the context
                        // fixed above.
                        stack.Push(new Operand { Value = Variable(((AIScriptVariableToken)token).VariableType, ctx), Token = token });
                        break;
                    case AIScriptTokenType.FUNC:
                        {
                            var func = (AIScriptFunctionToken)token;
                            // Pops at most ArgCount operands, so an underfilled stack gives a
                            // shorter array instead of throwing. The Arg helpers then fall back to
                            // defaults; for example, ArgCount 2 with one operand left gives args
                            // of length 1.
                            var args = new Operand[Math.Min(func.ArgCount, stack.Count)];
                            // Filled from the end so args keep source order. For tokens 3 5 POW,
                            // args[0] is 3 and args[1] is 5, giving 243.
                            for (int i = args.Length - 1; i >= 0; i--)
                            {
                                args[i] = stack.Pop();
                            }
                            stack.Push(new Operand { Value = Function(func.FuncType, args, ctx) });
                        }
                        break;
                    default:
                        {
                            // The right operand is popped first because postfix puts it last. For
                            // tokens 7 2 MINUS, right is 2, left is 7 and the result is 5. A
                            // missing operand reads as 0.
                            float right = stack.Count > 0 ? stack.Pop().Value : 0f;
                            float left = stack.Count > 0 ? stack.Pop().Value : 0f;
                            stack.Push(new Operand { Value = Operate(token.Type, left, right) });
                        }
                        break;
                }
            }
            // When several values remain, the last one pushed is returned. An empty stack gives 0.
            return stack.Count > 0 ? stack.Peek().Value : 0f;
        }

        private static float Operate(AIScriptTokenType type, float left, float right)
        {
            switch (type)
            {
                case AIScriptTokenType.PLUS: return left + right;
                case AIScriptTokenType.MINUS: return left - right;
                case AIScriptTokenType.MULTI: return left * right;
                // Division by zero gives 0 instead of infinity or NaN.
                case AIScriptTokenType.DIV: return right == 0f ? 0f : left / right;
                case AIScriptTokenType.MORE_THAN: return left > right ? 1f : 0f;
                case AIScriptTokenType.LESS_THAN: return left < right ? 1f : 0f;
                case AIScriptTokenType.MORE_EQUAL: return left >= right ? 1f : 0f;
                case AIScriptTokenType.LESS_EQUAL: return left <= right ? 1f : 0f;
                // Equality uses a 0.0001 tolerance, so small float rounding still matches. For
                // example, 0.1 + 0.2 against 0.3 gives 1.
                case AIScriptTokenType.EQUAL: return Math.Abs(left - right) < 0.0001f ? 1f : 0f;
                // MAX and MIN are binary operators here, separate from the function tokens.
                case AIScriptTokenType.MAX: return Math.Max(left, right);
                case AIScriptTokenType.MIN: return Math.Min(left, right);
                // Any nonzero value counts as true. Both logical operators always return exactly 1
                // or 0.
                case AIScriptTokenType.AND: return (left != 0f && right != 0f) ? 1f : 0f;
                case AIScriptTokenType.OR: return (left != 0f || right != 0f) ? 1f : 0f;
            }
            // Any token type not handled here turns its two popped operands into 0.
            return 0f;
        }

        /// <summary>
        /// Collects the tokens of args from index `from` onward, skipping computed results, which
        /// have none. A nested function's result therefore never acts as a filter.
        /// </summary>
        private static List<AIScriptTokenBase> Filters(Operand[] args, int from)
        {
            var filters = new List<AIScriptTokenBase>();
            for (int i = from; i < args.Length; i++)
            {
                if (args[i].Token != null)
                {
                    filters.Add(args[i].Token);
                }
            }
            return filters;
        }

        /// <summary>
        /// Gives defaultValue when the function received fewer than index + 1 operands.
        /// </summary>
        private static float Arg(Operand[] args, int index, float defaultValue = 0f)
        {
            return index < args.Length ? args[index].Value : defaultValue;
        }

        /// <summary>
        /// SELF and TAG_OWNER name the owner, CLASH_TARGET the clash target, and ALLY_CLASS or
        /// ENEMY_CLASS the class card of the owner's side or of the other side. Any other keyword,
        /// a number or a missing argument falls back to the target, then to the subject.
        /// </summary>
        private static AIVirtualCard CardArg(Operand[] args, int index, Context ctx)
        {
            if (index < args.Length && args[index].Token is AIScriptArgumentToken)
            {
                switch (((AIScriptArgumentToken)args[index].Token).ArgumentType)
                {
                    case AIScriptTokenArgType.SELF:
                    case AIScriptTokenArgType.TAG_OWNER: return ctx.Owner;
                    case AIScriptTokenArgType.CLASH_TARGET: return ctx.ClashTarget;
                    case AIScriptTokenArgType.ALLY_CLASS: return ctx.MyClass;
                    case AIScriptTokenArgType.ENEMY_CLASS: return ctx.OppClass;
                }
            }
            return ctx.Target ?? ctx.Subject;
        }

        private static List<AIVirtualCard> Match(List<AIVirtualCard> cards, List<AIScriptTokenBase> filters, Context ctx)
        {
            // With no filters, only living cards are kept.
            if (filters.Count == 0)
            {
                return cards.Where(c => !c.IsDead).ToList();
            }
            // Otherwise the field's MultipleFiltering decides. A null result becomes an empty list
            // so callers can always count, sum or average it.
            return ctx.Field.MultipleFiltering(cards, filters, ctx.Owner, ctx.PlayPtn, ctx.ClashTarget) ?? new List<AIVirtualCard>();
        }

        private static float Function(AIScriptTokenFuncType type, Operand[] args, Context ctx)
        {
            var field = ctx.Field;
            switch (type)
            {
                case AIScriptTokenFuncType.POW:
                    // The exponent defaults to 1, so POW with one argument returns that argument.
                    return (float)Math.Pow(Arg(args, 0), Arg(args, 1, 1f));
                case AIScriptTokenFuncType.RANDOM:
                    {
                        // Integer UnityEngine.Random.Range excludes its maximum, so adding 1 makes
                        // both ends reachable. RANDOM(2,4) yields 2, 3 or 4, and RANDOM(5) yields
                        // 5.
                        int min = (int)Arg(args, 0);
                        int max = args.Length > 1 ? (int)Arg(args, 1) : min;
                        return UnityEngine.Random.Range(min, max + 1);
                    }
            }
            // The two functions above need no field. Every function below reads the field, so
            // without one they all give 0.
            if (field == null)
            {
                return 0f;
            }
            switch (type)
            {
                case AIScriptTokenFuncType.MEMBER_COUNT:
                    // MEMBER_COUNT filters class cards as well as in-play cards on both sides,
                    // while INPLAY_COUNT filters only in-play cards.
                    return Match(field.CardListSet.BothClassAndInplayCards, Filters(args, 0), ctx).Count;
                case AIScriptTokenFuncType.INPLAY_COUNT:
                    return Match(field.CardListSet.BothInplayCards, Filters(args, 0), ctx).Count;
                case AIScriptTokenFuncType.HAND_COUNT:
                    {
                        // The side defaults to ALLY when no keyword is given. The equality picks
                        // the enemy hand when OPPONENT is asked from an ally owner, or any other
                        // keyword from an enemy owner, so sides stay relative to the owner. BOTH
                        // adds the two hands. The ally hand counts living virtual cards, and the
                        // enemy hand is the battle player's list count.
                        var side = args.Length > 0 && args[0].Token is AIScriptArgumentToken ? ((AIScriptArgumentToken)args[0].Token).ArgumentType : AIScriptTokenArgType.ALLY;
                        int ally = field.AllyHandCards.Count(c => !c.IsDead);
                        int enemy = field.EnemyBattlePlayer != null ? field.EnemyBattlePlayer.HandCardList.Count : 0;
                        return side == AIScriptTokenArgType.BOTH ? ally + enemy : ((side == AIScriptTokenArgType.OPPONENT) == ctx.OwnerIsAlly ? enemy : ally);
                    }
                case AIScriptTokenFuncType.DECK_COUNT:
                    {
                        var side = args.Length > 0 && args[0].Token is AIScriptArgumentToken ? ((AIScriptArgumentToken)args[0].Token).ArgumentType : AIScriptTokenArgType.ALLY;
                        // Uses the same side rule as HAND_COUNT, applied to deck counts.
                        return side == AIScriptTokenArgType.BOTH ? field.AllyDeckCount + field.OpponentDeckCount
                            : ((side == AIScriptTokenArgType.OPPONENT) == ctx.OwnerIsAlly ? field.OpponentDeckCount : field.AllyDeckCount);
                    }
                case AIScriptTokenFuncType.PLAYOUT_ATTACKER_COUNT:
                    // Counts the owner's living units that can attack and are not barred from
                    // attacking the class.
                    return ctx.MyInplay.Count(c => !c.IsDead && c.IsUnit && c.Attackable && !c.IsCantAttackClass);
                case AIScriptTokenFuncType.BEFORE_PLAYPTN_COUNT:
                    {
                        // Finds the owner's hand index by CardIndex and then its position in the
                        // play pattern. With pattern [4,1,6] and the owner at hand index 1, one
                        // card comes before it. An owner missing from the pattern counts the whole
                        // pattern.
                        int index = ctx.Owner != null ? field.AllyHandCards.FindIndex(c => c.CardIndex == ctx.Owner.CardIndex) : -1;
                        int position = ctx.PlayPtn.IndexOf(index);
                        return position < 0 ? ctx.PlayPtn.Count : position;
                    }
                case AIScriptTokenFuncType.PLAY_TOKEN_COUNT:
                case AIScriptTokenFuncType.SKILL_COUNT_FROM_ID:
                    {
                        // The first argument is a card id. The result counts living ally cards
                        // with that BaseId, whatever side the owner is on.
                        int id = (int)Arg(args, 0);
                        return field.CardListSet.AllAllyCards.Count(c => c.BaseId == id && !c.IsDead);
                    }
                case AIScriptTokenFuncType.EVO_COUNT_IN_GAME:
                    return field.AllyBattlePlayer != null ? field.AllyBattlePlayer.EvolCount : 0;
                case AIScriptTokenFuncType.LIFE:
                    {
                        var card = CardArg(args, 0, ctx);
                        return card != null ? card.Life : 0;
                    }
                case AIScriptTokenFuncType.ATTACK:
                    {
                        var card = CardArg(args, 0, ctx);
                        return card != null ? card.Attack : 0;
                    }
                case AIScriptTokenFuncType.IS_CLASH_TARGET:
                    // Without arguments, this is 1 whenever a clash target exists. With arguments,
                    // the clash target must also pass their filters.
                    return ctx.ClashTarget != null && (args.Length == 0 || field.CheckMatchTargetFiltering(ctx.ClashTarget, null, Filters(args, 0), ctx.PlayPtn, ctx.Owner, ctx.ClashTarget)) ? 1f : 0f;
                case AIScriptTokenFuncType.IS_TRIBE:
                    {
                        // Checks the target when there is one, otherwise the subject.
                        var card = ctx.Target ?? ctx.Subject;
                        return card != null && field.CheckMatchTargetFiltering(card, null, Filters(args, 0), ctx.PlayPtn, ctx.Owner, ctx.ClashTarget) ? 1f : 0f;
                    }
                case AIScriptTokenFuncType.BROKEN_COUNT:
                    // BROKEN_COUNT and BROKEN_COST_SUM read the destroyed cards of the owner's
                    // side.
                    return (ctx.OwnerIsAlly ? field.CardListSet.AllyDestroyedCards : field.CardListSet.EnemyDestroyedCards).Count;
                case AIScriptTokenFuncType.BROKEN_COST_SUM:
                    return (ctx.OwnerIsAlly ? field.CardListSet.AllyDestroyedCards : field.CardListSet.EnemyDestroyedCards).Sum(c => c.Cost);
                case AIScriptTokenFuncType.MAX_ATTACK_UNIT_VALUE:
                    {
                        var units = ctx.OppInplay.Where(c => c.IsUnit && !c.IsDead).ToList();
                        // Returns the Value of the opposing unit with the highest attack, not the
                        // attack itself. OrderByDescending is stable, so a tie keeps the first
                        // unit in list order.
                        return units.Count == 0 ? 0f : units.OrderByDescending(c => c.Attack).First().Value;
                    }
                case AIScriptTokenFuncType.PLAYED_COUNT:
                    // Adds the cards in the pattern to those the ally player has already played
                    // this turn.
                    return ctx.PlayPtn.Count + (field.AllyBattlePlayer != null ? field.AllyBattlePlayer.TurnPlayCardCount : 0);
                case AIScriptTokenFuncType.PLAYED_COUNT_IN_GAME:
                    // Counts on the ally side only: destroyed cards, in-play cards and the
                    // pattern's cards.
                    return field.CardListSet.AllyDestroyedCards.Count + field.AllyInplayCards.Count + ctx.PlayPtn.Count;
                case AIScriptTokenFuncType.IS_REANIMATE:
                    // The argument defaults to 10 when missing. A negative cost from
                    // GetReanimateCost counts as false.
                    return field.VirtualCemetery.GetReanimateCost((int)Arg(args, 0, 10), ctx.OwnerIsAlly) >= 0 ? 1f : 0f;
                case AIScriptTokenFuncType.EVAL_REANIMATE:
                    {
                        int cost = field.VirtualCemetery.GetReanimateCost((int)Arg(args, 0, 10), ctx.OwnerIsAlly);
                        // Scales the found cost into a value. A cost of 4 gives 4 ×
                        // VALUE_PER_COST, and a negative cost gives 0.
                        return cost < 0 ? 0f : cost * AIVirtualCard.VALUE_PER_COST;
                    }
                case AIScriptTokenFuncType.DAMAGE_COUNT:
                    // Counts damaged cards on both sides, class cards included.
                    return field.CardListSet.BothClassAndInplayCards.Count(c => c.DamageReceived > 0);
                case AIScriptTokenFuncType.TOTAL_DAMAGE:
                    // Sums the damage received by class and in-play cards not on the owner's side.
                    return field.CardListSet.BothClassAndInplayCards.Where(c => c.IsAlly != ctx.OwnerIsAlly).Sum(c => c.DamageReceived);
                case AIScriptTokenFuncType.EVAL_TARGETING_DAMAGE:
                case AIScriptTokenFuncType.EVAL_ECHO_DAMAGE:
                    {
                        int damage = (int)Arg(args, 0);
                        // Keeps opposing units that are not independent and whose simulated damage
                        // is at least their life, then returns the best Value among them. With
                        // damage 3 against lives 2 and 5, only the first unit counts.
                        var killed = ctx.OppInplay.Where(c => c.IsUnit && !c.IsDead && !c.IsIndependent && c.SimulateDamageAmount(damage, true, true) >= c.Life).ToList();
                        return killed.Count == 0 ? 0f : killed.Max(c => c.Value);
                    }
                case AIScriptTokenFuncType.EVAL_TARGETING_DESTROY:
                case AIScriptTokenFuncType.EVAL_TARGETING_BOUNCE:
                case AIScriptTokenFuncType.EVAL_TARGETING_BANISH:
                case AIScriptTokenFuncType.EVAL_TARGETING_METAMORPHOSE:
                case AIScriptTokenFuncType.FORCED_EXCHANGE:
                    {
                        // Only EVAL_TARGETING_DESTROY also skips indestructible cards. The other
                        // kinds, FORCED_EXCHANGE included, make the same best-Value pick among
                        // filtered, non-independent opposing cards.
                        var targets = Match(ctx.OppInplay, Filters(args, 0), ctx).Where(c => !c.IsIndependent && (type != AIScriptTokenFuncType.EVAL_TARGETING_DESTROY || !c.IsIndestructible)).ToList();
                        return targets.Count == 0 ? 0f : targets.Max(c => c.Value);
                    }
                case AIScriptTokenFuncType.EVAL_TARGETING_HEAL:
                    {
                        int heal = (int)Arg(args, 0);
                        // Candidates are the owner's living in-play cards plus its class card. The
                        // field's helper scores each one for this heal, and the best score is
                        // returned.
                        var targets = ctx.MyInplay.Concat(new[] { ctx.MyClass }).Where(c => c != null && !c.IsDead).ToList();
                        return targets.Count == 0 ? 0f : targets.Max(c => field.EvalTargetingHealToCertainFollowerWithBattle(c, heal));
                    }
                case AIScriptTokenFuncType.EVAL_ALL_DAMAGE:
                    {
                        int damage = (int)Arg(args, 0);
                        // The first argument is the damage, so filters start at index 1.
                        var hit = Match(field.CardListSet.BothInplayCards, Filters(args, 1), ctx);
                        // Cards on the owner's side subtract their Value and opposing cards add
                        // it. Killing an enemy worth 5 and an ally worth 3 scores 2.
                        return hit.Where(c => c.IsUnit && c.SimulateDamageAmount(damage, true, true) >= c.Life).Sum(c => c.IsAlly == ctx.OwnerIsAlly ? -c.Value : c.Value);
                    }
                case AIScriptTokenFuncType.EVAL_ALL_DESTROY:
                case AIScriptTokenFuncType.EVAL_ALL_BOUNCE:
                    {
                        var hit = Match(field.CardListSet.BothInplayCards, Filters(args, 0), ctx);
                        // Uses the same sign rule with filters from index 0 and no kill check.
                        // Every matched non-independent card counts.
                        return hit.Where(c => !c.IsIndependent).Sum(c => c.IsAlly == ctx.OwnerIsAlly ? -c.Value : c.Value);
                    }
                case AIScriptTokenFuncType.EVAL_RANDOM_DESTROY:
                case AIScriptTokenFuncType.EVAL_RANDOM_BANISH:
                case AIScriptTokenFuncType.EVAL_RANDOM_BOUNCE:
                    {
                        var targets = Match(ctx.OppInplay, Filters(args, 0), ctx);
                        // Returns the mean Value of the matched opposing cards, or 0 when none
                        // match.
                        return targets.Count == 0 ? 0f : targets.Average(c => c.Value);
                    }
                case AIScriptTokenFuncType.EVAL_RANDOM_MULTI_DAMAGE:
                case AIScriptTokenFuncType.EVAL_RANDOM_MULTI_SELECT_DAMAGE:
                    {
                        int damage = (int)Arg(args, 0);
                        // The count defaults to 1. With no opposing units, damage × count is
                        // returned as it stands.
                        int count = (int)Arg(args, 1, 1f);
                        var targets = ctx.OppInplay.Where(c => c.IsUnit && !c.IsDead).ToList();
                        if (targets.Count == 0) return damage * count;
                        // Total damage is split over units + 1 with integer division. For 3 damage
                        // × 2 hits over 2 units, each unit takes 6 / 3 = 2, and the Values of
                        // units that damage would kill are summed.
                        return targets.Where(c => c.SimulateDamageAmount(damage * count / (targets.Count + 1), true, true) >= c.Life).Sum(c => c.Value);
                    }
                case AIScriptTokenFuncType.EVAL_LEADER_DAMAGE:
                    // Caps the damage at the opposing class's life, so 5 damage against life 3
                    // gives 3.
                    return ctx.OppClass != null ? Math.Min(Arg(args, 0), ctx.OppClass.Life) : 0f;
                case AIScriptTokenFuncType.EVAL_LEADER_HEAL:
                    // Caps the heal at the owner class's missing life, so 5 healing at 18 of 20
                    // gives 2.
                    return ctx.MyClass != null ? Math.Min(Arg(args, 0), ctx.MyClass.MaxLife - ctx.MyClass.Life) : 0f;
                case AIScriptTokenFuncType.EVAL_INSTANT_ATTACK:
                case AIScriptTokenFuncType.EVAL_RUSH:
                    {
                        // The subject is the attacker. Opposing units whose life is no greater
                        // than its attack count as killable. EVAL_INSTANT_ATTACK also weighs
                        // hitting the opposing class for its attack, capped at that class's life,
                        // and keeps the larger value. EVAL_RUSH considers units only.
                        var attacker = ctx.Subject;
                        if (attacker == null) return 0f;
                        var killable = ctx.OppInplay.Where(c => c.IsUnit && !c.IsDead && c.Life <= attacker.Attack).ToList();
                        float best = killable.Count == 0 ? 0f : killable.Max(c => c.Value);
                        return type == AIScriptTokenFuncType.EVAL_INSTANT_ATTACK ? Math.Max(best, ctx.OppClass != null ? Math.Min(attacker.Attack, ctx.OppClass.Life) : 0f) : best;
                    }
                case AIScriptTokenFuncType.EVAL_CHANT_COUNT_CHANGE:
                case AIScriptTokenFuncType.EVAL_CHANT_COUNT_CHANGE_ALL:
                    // Multiplies the first argument by the number of the owner's living amulets.
                    return Arg(args, 0) * ctx.MyInplay.Count(c => c.IsAmulet && !c.IsDead);
            }
            // Any function not handled here gives 0.
            return 0f;
        }

        private static float Variable(AIScriptTokenVariableType type, Context ctx)
        {
            var field = ctx.Field;
            var self = ctx.Subject;
            if (field == null)
            {
                return 0f;
            }
            // Living units on each side, relative to the owner. Many cases below read these two
            // lists.
            var myUnits = ctx.MyInplay.Where(c => c.IsUnit && !c.IsDead).ToList();
            var oppUnits = ctx.OppInplay.Where(c => c.IsUnit && !c.IsDead).ToList();
            switch (type)
            {
                case AIScriptTokenVariableType.NOW_TURN: return field.Turn;
                // COUNTDOWN always gives 0 here, as do ARTIFACT_COUNT_IN_ALLY_DECK, IS_BARBAROSSA,
                // IS_SILVA and IS_DELAY_HEAL.
                case AIScriptTokenVariableType.COUNTDOWN: return 0f;
                // Passes the cemetery cost through unchanged, so unlike IS_REANIMATE a negative
                // result stays negative.
                case AIScriptTokenVariableType.REINCARNATION_MAX: return field.VirtualCemetery.GetReanimateCost(10, ctx.OwnerIsAlly);
                case AIScriptTokenVariableType.HEAL_MAX: return ctx.MyClass != null ? ctx.MyClass.MaxLife - ctx.MyClass.Life : 0;
                // Counts pattern entries that index a spell in the ally hand. Entries past the end
                // of the hand are skipped.
                case AIScriptTokenVariableType.SPELL_NUM_HANDPTN: return ctx.PlayPtn.Count(i => i < field.AllyHandCards.Count && field.AllyHandCards[i].IsSpell);
                case AIScriptTokenVariableType.SPELLBOOST: return field.AllyHandCards.Count(c => c.IsSpell);
                // Free slots are MAX_INPLAY minus the owner's living cards, floored at 0.
                case AIScriptTokenVariableType.FIELD_SPACE: return Math.Max(0, AIVirtualField.MAX_INPLAY - ctx.MyInplay.Count(c => !c.IsDead));
                case AIScriptTokenVariableType.MEMBER_UNIT_MIN:
                case AIScriptTokenVariableType.ALLY_UNIT_MIN: return myUnits.Count == 0 ? 0 : myUnits.Min(c => c.Life);
                case AIScriptTokenVariableType.MEMBER_UNIT_MAX:
                case AIScriptTokenVariableType.ALLY_UNIT_MAX: return myUnits.Count == 0 ? 0 : myUnits.Max(c => c.Life);
                // DefaultIfEmpty(0) makes these maxima and minima give 0 on an empty list instead
                // of throwing.
                case AIScriptTokenVariableType.ALLY_ATTACKABLE_ATK_MAX: return myUnits.Where(c => c.Attackable).Select(c => c.Attack).DefaultIfEmpty(0).Max();
                case AIScriptTokenVariableType.ALLY_NON_ATTACKABLE_ATK_MAX: return myUnits.Where(c => !c.Attackable).Select(c => c.Attack).DefaultIfEmpty(0).Max();
                case AIScriptTokenVariableType.ALLY_MAX_ATTACKABLE_LIFE: return myUnits.Where(c => c.Attackable).Select(c => c.Life).DefaultIfEmpty(0).Max();
                case AIScriptTokenVariableType.ALLY_INPLAY_TOTAL: return ctx.MyInplay.Count(c => !c.IsDead);
                case AIScriptTokenVariableType.ENEMY_INPLAY_TOTAL: return ctx.OppInplay.Count(c => !c.IsDead);
                case AIScriptTokenVariableType.ENEMY_UNIT_MIN: return oppUnits.Count == 0 ? 0 : oppUnits.Min(c => c.Life);
                case AIScriptTokenVariableType.ENEMY_UNIT_MAX: return oppUnits.Count == 0 ? 0 : oppUnits.Max(c => c.Life);
                case AIScriptTokenVariableType.HAND_COUNT_E: return field.EnemyBattlePlayer != null ? field.EnemyBattlePlayer.HandCardList.Count : 0;
                case AIScriptTokenVariableType.PLAYPTN_COUNT: return ctx.PlayPtn.Count;
                case AIScriptTokenVariableType.PLAYPTN_TOTAL_SPACE: return ctx.PlayPtn.Count(i => i < field.AllyHandCards.Count && !field.AllyHandCards[i].IsSpell);
                case AIScriptTokenVariableType.MEMBER_MAX_ATK: return myUnits.Select(c => c.Attack).DefaultIfEmpty(0).Max();
                case AIScriptTokenVariableType.MEMBER_MAX_LIFE: return myUnits.Select(c => c.Life).DefaultIfEmpty(0).Max();
                case AIScriptTokenVariableType.MEMBER_ATK_SUM: return myUnits.Sum(c => c.Attack);
                case AIScriptTokenVariableType.MEMBER_LIFE_SUM: return myUnits.Sum(c => c.Life);
                // Each ready unit adds its attack times its attackable count, counting at least
                // once. A 3-attack unit with AttackableCount 2 adds 6. Units that cannot attack
                // the class, or have summon drunkenness, are left out.
                case AIScriptTokenVariableType.INPLAY_ATTACK_SUM_TO_LEADER: return myUnits.Where(c => c.Attackable && !c.IsCantAttackClass && !c.IsSummonDrunkenness).Sum(c => c.Attack * Math.Max(1, c.AttackableCount));
                case AIScriptTokenVariableType.ATTACK_TARGET_ATK_MAX: return oppUnits.Select(c => c.Attack).DefaultIfEmpty(0).Max();
                case AIScriptTokenVariableType.SUMMON_DRUNKEN_ATK_MAX: return myUnits.Where(c => c.IsSummonDrunkenness).Select(c => c.Attack).DefaultIfEmpty(0).Max();
                case AIScriptTokenVariableType.ENEMY_MIN_ATK: return oppUnits.Select(c => c.Attack).DefaultIfEmpty(0).Min();
                case AIScriptTokenVariableType.ENEMY_MAX_ATK: return oppUnits.Select(c => c.Attack).DefaultIfEmpty(0).Max();
                case AIScriptTokenVariableType.ENEMY_MAX_LIFE: return oppUnits.Select(c => c.Life).DefaultIfEmpty(0).Max();
                case AIScriptTokenVariableType.ENEMY_ATK_SUM: return oppUnits.Sum(c => c.Attack);
                case AIScriptTokenVariableType.GRAVE_COUNT: return field.VirtualCemetery.Count(ctx.OwnerIsAlly);
                case AIScriptTokenVariableType.ALLY_MAX_PP: return field.AllyBattlePlayer != null ? field.AllyBattlePlayer.PpTotal : 0;
                case AIScriptTokenVariableType.ENEMY_MAX_PP: return field.EnemyBattlePlayer != null ? field.EnemyBattlePlayer.PpTotal : 0;
                // Remaining PP after the pattern, as computed by the field's cost cache for the
                // subject.
                case AIScriptTokenVariableType.REST_PP: return field.PlayPtnCostCache.GetRestPp(self, ctx.PlayPtn);
                case AIScriptTokenVariableType.NOW_REST_PP: return field.AllyBattlePlayer != null ? field.AllyBattlePlayer.Pp : 0;
                case AIScriptTokenVariableType.ALLY_EP: return field.AllyBattlePlayer != null ? field.AllyBattlePlayer.EpTotal : 0;
                case AIScriptTokenVariableType.ENEMY_EP: return field.EnemyBattlePlayer != null ? field.EnemyBattlePlayer.EpTotal : 0;
                case AIScriptTokenVariableType.OWN_ATK: return self != null ? self.Attack : 0;
                case AIScriptTokenVariableType.OWN_LIFE: return self != null ? self.Life : 0;
                case AIScriptTokenVariableType.OWN_COST: return self != null ? self.Cost : 0;
                case AIScriptTokenVariableType.BASE_COST: return self != null ? self.BaseCost : 0;
                // The highest Value among opposing living units.
                case AIScriptTokenVariableType.KILLER_ATTACK_VALUE: return oppUnits.Select(c => c.Value).DefaultIfEmpty(0).Max();
                case AIScriptTokenVariableType.ARTIFACT_COUNT_IN_ALLY_DECK: return 0f;
                case AIScriptTokenVariableType.ENHANCE_COST: return self != null ? field.PlayPtnCostCache.CalcFixedCost(self, ctx.PlayPtn) : 0;
                case AIScriptTokenVariableType.BASE_SKILL_COUNT: return self != null && self.BaseCard.Skills != null ? self.BaseCard.Skills.Count() : 0;
                case AIScriptTokenVariableType.LAST_LIFE:
                case AIScriptTokenVariableType.LEADER_CURRENT_LIFE: return ctx.MyClass != null ? ctx.MyClass.Life : 0;
                case AIScriptTokenVariableType.LEADER_DEF_LIFE: return ctx.MyClass != null ? ctx.MyClass.MaxLife : 0;
                case AIScriptTokenVariableType.MAX_ATTACKABLE_COUNT: return self != null ? self.MaxAttackableCount : 0;
                case AIScriptTokenVariableType.HAND_MIN_COST: return field.AllyHandCards.Select(c => c.Cost).DefaultIfEmpty(0).Min();
                case AIScriptTokenVariableType.IS_EVO_TURN: return field.AllyBattlePlayer != null && field.AllyBattlePlayer.IsEvolve ? 1 : 0;
                case AIScriptTokenVariableType.IS_ABLE_EVO: return self != null && self.IsAbleEvolution() ? 1 : 0;
                case AIScriptTokenVariableType.IS_F_ADV: return myUnits.Count > oppUnits.Count ? 1 : 0;
                case AIScriptTokenVariableType.IS_F_DISADV: return myUnits.Count < oppUnits.Count ? 1 : 0;
                case AIScriptTokenVariableType.IS_AWAKE: return field.AllyBattlePlayer != null && field.AllyBattlePlayer.PpTotal >= 7 ? 1 : 0;
                // Compares the owner class's life with 10.
                case AIScriptTokenVariableType.IS_BERSERK: return ctx.MyClass != null && ctx.MyClass.Life <= 10 ? 1 : 0;
                // Adds the opposing attack sum to the same bound. Life 14 with an opposing attack
                // sum of 5 gives 14 ≤ 15, so 1.
                case AIScriptTokenVariableType.IS_TO_BE_BERSERK: return ctx.MyClass != null && ctx.MyClass.Life <= 10 + ctx.OppInplay.Where(c => c.IsUnit && !c.IsDead).Sum(c => c.Attack) ? 1 : 0;
                case AIScriptTokenVariableType.IS_ON_FIELD: return self != null && self.IsOnField ? 1 : 0;
                case AIScriptTokenVariableType.IS_IN_HAND: return self != null && field.AllyHandCards.Contains(self) ? 1 : 0;
                case AIScriptTokenVariableType.IS_IN_PLAYPTN:
                    {
                        // The subject counts only when it sits in the ally hand and its hand index
                        // appears in the pattern.
                        int index = self != null ? field.AllyHandCards.FindIndex(c => c.CardIndex == self.CardIndex) : -1;
                        return index >= 0 && ctx.PlayPtn.Contains(index) ? 1 : 0;
                    }
                // Gives 1 when the owner's side matches the side whose turn it is.
                case AIScriptTokenVariableType.IS_OWNER_TURN: return ctx.OwnerIsAlly == field.IsAllyTurn ? 1 : 0;
                case AIScriptTokenVariableType.IS_ALLY: return self != null && self.IsAlly ? 1 : 0;
                case AIScriptTokenVariableType.IS_ENEMY: return self != null && !self.IsAlly ? 1 : 0;
                case AIScriptTokenVariableType.IS_ALLY_FIRST: return field.IsAllyFirst ? 1 : 0;
                case AIScriptTokenVariableType.IS_SNEAK: return self != null && self.HasKeyword(AIScriptTokenArgType.SNEAK) ? 1 : 0;
                // IS_MEDUSA and IS_KILLER test the same KILLER keyword.
                case AIScriptTokenVariableType.IS_MEDUSA:
                case AIScriptTokenVariableType.IS_KILLER: return self != null && self.HasKeyword(AIScriptTokenArgType.KILLER) ? 1 : 0;
                case AIScriptTokenVariableType.IS_EVOLVED: return self != null && self.IsEvolution ? 1 : 0;
                case AIScriptTokenVariableType.IS_GUARD: return self != null && self.HasKeyword(AIScriptTokenArgType.GUARD) ? 1 : 0;
                case AIScriptTokenVariableType.IS_RUSH: return self != null && self.HasKeyword(AIScriptTokenArgType.RUSH) ? 1 : 0;
                case AIScriptTokenVariableType.IS_PLAYOUT_ATTACKER: return self != null && self.Attackable && !self.IsCantAttackClass ? 1 : 0;
                case AIScriptTokenVariableType.IS_ENHANCED: return self != null && field.PlayPtnCostCache.IsEnhanced(self, ctx.PlayPtn) ? 1 : 0;
                case AIScriptTokenVariableType.IS_ACCELERATE: return self != null && self.IsAccelerated(ctx.PlayPtn) ? 1 : 0;
                case AIScriptTokenVariableType.IS_CRYSTALIZE: return self != null && field.PlayPtnCostCache.IsCrystalize(self, ctx.PlayPtn) ? 1 : 0;
                case AIScriptTokenVariableType.IS_ATTACK_LEADER: return ctx.Target != null && ctx.Target.IsLeader ? 1 : 0;
                // Gives 1 for any subject that is not on the field.
                case AIScriptTokenVariableType.IS_FANFARE: return self != null && !self.IsOnField ? 1 : 0;
                case AIScriptTokenVariableType.IS_SKILL_REMOVED: return self != null && self.HasKeyword(AIScriptTokenArgType.NO_SKILL) ? 1 : 0;
                case AIScriptTokenVariableType.IS_BARBAROSSA: return 0;
                // Tests the parity of the ally deck count. A count of 20 gives IS_RESONANCE 1 and
                // IS_TO_BE_RESONANCE 0.
                case AIScriptTokenVariableType.IS_RESONANCE: return field.AllyDeckCount % 2 == 0 ? 1 : 0;
                case AIScriptTokenVariableType.IS_TO_BE_RESONANCE: return field.AllyDeckCount % 2 == 1 ? 1 : 0;
                // Reuses INPLAY_ATTACK_SUM_TO_LEADER by calling Variable again. An attack sum of 8
                // against opposing life 8 gives 1.
                case AIScriptTokenVariableType.IS_LETHAL: return ctx.OppClass != null && Variable(AIScriptTokenVariableType.INPLAY_ATTACK_SUM_TO_LEADER, ctx) >= ctx.OppClass.Life ? 1 : 0;
                case AIScriptTokenVariableType.IS_USED_EVO: return field.AllyBattlePlayer != null && field.AllyBattlePlayer.EvolCount > 0 ? 1 : 0;
                case AIScriptTokenVariableType.IS_SILVA: return 0;
                case AIScriptTokenVariableType.IS_FIRST_TURN: return self != null && self.IsFirstTurn ? 1 : 0;
                case AIScriptTokenVariableType.IS_FIRST_TARGET_SELECTED: return ctx.Target != null ? 1 : 0;
                // True while the subject's life is below its MaxLife.
                case AIScriptTokenVariableType.IS_DAMAGED: return self != null && self.Life < self.MaxLife ? 1 : 0;
                case AIScriptTokenVariableType.IS_DELAY_HEAL: return 0;
            }
            // Any variable not handled here gives 0.
            return 0f;
        }
    }
}
