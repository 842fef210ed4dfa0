namespace Wizard
{
    using System;
    using System.Collections.Generic;
    using Wizard.Battle;

    /// <summary>
    /// Turns the operator text of a skill ("=", "!=", "&gt;", "&gt;=", "&lt;", "&lt;=") into a comparison of a
    /// card's value (left) with the skill's value (right).
    /// </summary>
    public static class SkillCompareFuncCreator
    {
        /// <summary>
        /// Mode for counters that only count on cards that carry them (spell charge, chant count).
        /// </summary>
        public const int ChantCount = 1;

        public static Func<int, int, bool> Create(string op)
        {
            switch ((op ?? string.Empty).Trim())
            {
                case "!=":
                    return (l, r) => l != r;
                case ">":
                    return (l, r) => l > r;
                case ">=":
                    return (l, r) => l >= r;
                case "<":
                    return (l, r) => l < r;
                case "<=":
                case "<:=":
                    return (l, r) => l <= r;
                default:
                    return (l, r) => l == r;
            }
        }

        public static Func<int, int, IReadOnlyBattleCardInfo, IEnumerable<IReadOnlyBattleCardInfo>, bool> Create(string op, int mode)
        {
            var compare = Create(op);
            return (l, r, card, cards) => compare(l, r);
        }

        /// <summary>
        /// The element with the smallest key; the first one on a tie, default for an empty list.
        /// </summary>
        public static T FindMin<T>(IList<T> list, Func<T, long> getKey)
        {
            T result = default(T);
            bool found = false;
            long min = 0;
            foreach (var item in list)
            {
                long key = getKey(item);
                if (!found || key < min)
                {
                    result = item;
                    min = key;
                    found = true;
                }
            }
            return result;
        }
    }
}
