/*
 * Parses an attack-buff command whose argument list ends with three fixed expressions: attack,
 * life, and a temporary-or-permanent marker. Everything before those three is turned into filters.
 * GetBuff evaluates the attack and life amounts for an owner and attack target, and IsSelfBuff
 * checks the filters for a SELF token.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    public class AIAttackBuff : AIScriptArgumentExpressions
    {
        public AIAttackBuff(string text) : base(text)
        {
        }

        public List<AIScriptTokenBase> Filters { get; private set; }
        public AIPolishConvertedExpression Attack { get; private set; }
        public AIPolishConvertedExpression Life { get; private set; }
        public AIScriptTokenArgType TempOrPerm { get; private set; }

        /// <summary>
        /// These offsets count back from the end of the list. With five expressions, indexes 0 and
        /// 1 are filters, 2 is attack, 3 is life and 4 is the marker.
        /// </summary>
        readonly int TEMP_OR_PERM_ARG_OFFSET = 1;
        readonly int LIFE_ARG_OFFSET = 2;
        readonly int ATTACK_ARG_OFFSET = 3;

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            const int PARAM_COUNT = 3;
            // At least four expressions are needed. With three or fewer it returns early and
            // leaves Filters, Attack and Life null.
            if (_exprList.Count <= PARAM_COUNT)
            {
                DebugTool.LogError("AttackBuff: 引数が少ないよ！");
                return;
            }

            // トークンの種類でフィルタ分け
            // 末尾3要素が必須で、「テンポラリーか恒久か」「エクストラ防御力増加」「攻撃力増加」なので、これらを除いてフィルタにかける
            Filters = this.GetFilters(_exprList.GetRange(0, _exprList.Count - ATTACK_ARG_OFFSET));
            Attack = _exprList[_exprList.Count - ATTACK_ARG_OFFSET];
            Life = _exprList[_exprList.Count - LIFE_ARG_OFFSET];
            TempOrPerm = AIScriptTokenArgType.NONE;
            var typedef = _exprList[_exprList.Count - TEMP_OR_PERM_ARG_OFFSET];
            // Only the first token of the last expression is examined.
            if (typedef.tokenList[0] is AIScriptArgumentToken)
            {
                TempOrPerm = ((AIScriptArgumentToken)typedef.tokenList[0]).ArgumentType;
            }

            // Any marker that is not PERM or TEMP, including a missing one, becomes PERM.
            if (TempOrPerm == AIScriptTokenArgType.NONE ||
                ( TempOrPerm != AIScriptTokenArgType.PERM && TempOrPerm != AIScriptTokenArgType.TEMP))
            {
                TempOrPerm = AIScriptTokenArgType.PERM;
            }
        }
        
        /// <summary>
        /// The tuple holds attack first, then life, each converted to Int32 after evaluation on the
        /// owner's field.
        /// </summary>
        public Tuple<Int32, Int32> GetBuff(AIVirtualCard tagOwner, AIVirtualCard attackTarget, List<int> playPtn, AIParamQuery query)
        {
            var attack = (Int32)Attack.GetFloatValue( tagOwner, tagOwner, attackTarget, playPtn, query, tagOwner.SelfField );
            var life = (Int32)Life.GetFloatValue( tagOwner, tagOwner, attackTarget, playPtn, query, tagOwner.SelfField );
            return new Tuple<int, int>( attack, life );
        }

        /// <summary>
        /// This returns true as soon as one filter is the SELF argument token.
        /// </summary>
        public bool IsSelfBuff()
        {
            for (int i = 0; i < Filters.Count; ++i)
            {
                if (Filters[i] is AIScriptArgumentToken &&
                    ((AIScriptArgumentToken)Filters[i]).ArgumentType == AIScriptTokenArgType.SELF)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
