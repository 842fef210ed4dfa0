using System;
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// The argument text of a play tag or policy, split at its top-level commas into expressions.
    /// Subclasses read their filters and values out of _exprList in InitExpressions, and Execute
    /// applies the tag's effect to a virtual field.
    /// </summary>
    public class AIScriptArgumentExpressions
    {
        /// <summary>
        /// The arguments that open a filter group: a filter list is one or more groups, each
        /// starting with one of these and narrowed by the conditions that follow it.
        /// </summary>
        public static readonly AIScriptTokenArgType[] INIT_FILTERS = new AIScriptTokenArgType[]
        {
            AIScriptTokenArgType.ALL, AIScriptTokenArgType.SELF, AIScriptTokenArgType.TAG_OWNER, AIScriptTokenArgType.CLASH_TARGET,
            AIScriptTokenArgType.ALLY_CLASS, AIScriptTokenArgType.ENEMY_CLASS,
            AIScriptTokenArgType.ALLY_FOLLOWER, AIScriptTokenArgType.ENEMY_FOLLOWER, AIScriptTokenArgType.BOTH_FOLLOWER,
            AIScriptTokenArgType.OTHER_FOLLOWER, AIScriptTokenArgType.SUMMON_FOLLOWER, AIScriptTokenArgType.FOLLOWER,
            AIScriptTokenArgType.ALLY_AMULET, AIScriptTokenArgType.AMULET, AIScriptTokenArgType.FOLLOWER_AND_AMULET,
            AIScriptTokenArgType.DAMAGED_FOLLOWER, AIScriptTokenArgType.EVOLVED_FOLLOWER, AIScriptTokenArgType.BUFFED_FOLLOWER,
            AIScriptTokenArgType.NEUTRAL_FOLLOWER, AIScriptTokenArgType.ROYAL_FOLLOWER, AIScriptTokenArgType.DRAGON_FOLLOWER,
            AIScriptTokenArgType.ELF_FOLLOWER, AIScriptTokenArgType.WITCH_FOLLOWER, AIScriptTokenArgType.NECROMANCER_FOLLOWER,
            AIScriptTokenArgType.VAMPIRE_FOLLOWER, AIScriptTokenArgType.BISHOP_FOLLOWER, AIScriptTokenArgType.NEMESIS_FOLLOWER,
        };

        private static readonly AIScriptTokenArgType[] SIDE_TYPES = new AIScriptTokenArgType[]
        {
            AIScriptTokenArgType.ALLY, AIScriptTokenArgType.OPPONENT, AIScriptTokenArgType.BOTH,
        };

        private static readonly AIScriptTokenArgType[] TIMING_TYPES = new AIScriptTokenArgType[]
        {
            AIScriptTokenArgType.WHEN_PLAY, AIScriptTokenArgType.WHEN_DESTROY, AIScriptTokenArgType.WHEN_ATTACK, AIScriptTokenArgType.WHEN_CLASH,
            AIScriptTokenArgType.WHEN_DAMAGED, AIScriptTokenArgType.WHEN_EVO, AIScriptTokenArgType.WHEN_TURNEND,
            AIScriptTokenArgType.TURN, AIScriptTokenArgType.GAME,
        };

        protected List<AIPolishConvertedExpression> _exprList;

        /// <summary>
        /// The select types that IsLegalSelectType accepts.
        /// </summary>
        protected AIScriptTokenArgType[] LegalSelecyTypes;

        public AIScriptArgumentExpressions(string text)
        {
            Text = text;
            CreateLegalSelectTypes();
            InitExpressions(text);
        }

        public string Text { get; private set; }

        protected virtual void CreateLegalSelectTypes()
        {
            LegalSelecyTypes = new AIScriptTokenArgType[] { AIScriptTokenArgType.ALL_SELECT, AIScriptTokenArgType.RANDOM_SELECT };
        }

        protected virtual void InitExpressions(string text)
        {
            _exprList = new List<AIPolishConvertedExpression>();
            foreach (var part in AIScriptParser.SplitTopLevel(text, ','))
            {
                if (part.Length > 0)
                {
                    _exprList.Add(new AIPolishConvertedExpression(part));
                }
            }
        }

        /// <summary>
        /// The index-th argument, or null past the end.
        /// </summary>
        internal AIPolishConvertedExpression GetExpression(int index)
        {
            return _exprList != null && 0 <= index && index < _exprList.Count ? _exprList[index] : null;
        }

        internal bool IsHoldingEval()
        {
            return _exprList != null && _exprList.Exists(e => e.IsHoldingEval());
        }

        /// <summary>
        /// Applies the tag's effect to the field; arguments that only carry values do nothing.
        /// </summary>
        public virtual void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
        }

        /// <summary>
        /// The filter tokens of the given expressions, in order.
        /// </summary>
        protected List<AIScriptTokenBase> GetFilters(List<AIPolishConvertedExpression> exprs)
        {
            var filters = new List<AIScriptTokenBase>();
            for (int i = 0; i < exprs.Count; i++)
            {
                filters.AddRange(exprs[i].tokenList);
            }
            return filters;
        }

        /// <summary>
        /// True when expr is an argument that opens a filter group (one of initFilters).
        /// </summary>
        protected bool IsFirstFiltersEnd(AIPolishConvertedExpression expr, AIScriptTokenArgType[] initFilters, out AIScriptTokenArgType argType)
        {
            return IsArgumentOf(expr, initFilters, out argType);
        }

        protected bool IsLegalSelectType(AIPolishConvertedExpression expr, out AIScriptTokenArgType argType)
        {
            return IsArgumentOf(expr, LegalSelecyTypes, out argType);
        }

        protected bool IsSideTokenArgType(AIPolishConvertedExpression expr, ref AIScriptTokenArgType value)
        {
            AIScriptTokenArgType argType;
            if (IsArgumentOf(expr, SIDE_TYPES, out argType))
            {
                value = argType;
                return true;
            }
            return false;
        }

        protected bool IsTimingTokenArgType(AIPolishConvertedExpression expr, ref AIScriptTokenArgType value)
        {
            AIScriptTokenArgType argType;
            if (IsArgumentOf(expr, TIMING_TYPES, out argType))
            {
                value = argType;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Splits "{a}{b}{c}" into its braced words; a text with no braces is split at its spaces.
        /// </summary>
        protected string[] SplitTextToWords(string text)
        {
            var words = new List<string>();
            if (string.IsNullOrEmpty(text))
            {
                return words.ToArray();
            }
            if (text.IndexOf('{') < 0)
            {
                return text.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            }
            int depth = 0;
            int start = -1;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '{')
                {
                    if (depth++ == 0) start = i;
                }
                else if (text[i] == '}' && depth > 0 && --depth == 0)
                {
                    words.Add(text.Substring(start, i - start + 1));
                }
            }
            return words.ToArray();
        }

        private static bool IsArgumentOf(AIPolishConvertedExpression expr, AIScriptTokenArgType[] types, out AIScriptTokenArgType argType)
        {
            argType = AIScriptTokenArgType.NONE;
            if (expr == null || expr.tokenList.Count == 0 || !(expr.tokenList[0] is AIScriptArgumentToken))
            {
                return false;
            }
            argType = ((AIScriptArgumentToken)expr.tokenList[0]).ArgumentType;
            return types != null && Array.IndexOf(types, argType) >= 0;
        }
    }
}
