using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// One argument of an AI script, held in polish (postfix) order and evaluated on a virtual
    /// field, or on the battle through a field made for the call.
    /// </summary>
    public class AIPolishConvertedExpression
    {
        public AIPolishConvertedExpression(string text)
        {
            Text = text;
            tokenList = AIScriptParser.Parse(text);
        }

        public string Text { get; private set; }

        public List<AIScriptTokenBase> tokenList;

        /// <summary>
        /// The card id of an expression that is a single #id.
        /// </summary>
        public int EvalID()
        {
            var idToken = tokenList[0] as AIScriptIDToken;
            return idToken != null ? idToken.ID : (int)tokenList[0].Value;
        }

        public float EvalArg(AIVirtualCard tagOwner, List<int> playPtn, AIParamQuery query, AIVirtualField field, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            return AIScriptExpressionCalculator.CalculateExpression(tokenList, playPtn, query, field ?? (tagOwner != null ? tagOwner.SelfField : null), tagOwner, tagOwner, tagTarget, clashTarget);
        }

        /// <summary>
        /// Evaluates on the battle itself: the cards are looked up in a virtual field made from the
        /// AI's battle players.
        /// </summary>
        public float EvalArg(BattleCardBase tagOwner, List<int> playPtn, AIParamQuery query, BattleCardBase tagTarget)
        {
            AIVirtualField field = AIVirtualField.CreateFieldForBattleCard(tagOwner, query, playPtn);
            AIVirtualCard owner = field.SearchVirtualCard(tagOwner);
            AIVirtualCard target = tagTarget != null ? field.SearchVirtualCard(tagTarget) : null;
            return AIScriptExpressionCalculator.CalculateExpression(tokenList, playPtn, query, field, owner, owner, target, null);
        }

        /// <summary>
        /// subject is the card whose own values (OWN_ATK ...) are read, target the card it acts on.
        /// </summary>
        public float GetFloatValue(AIVirtualCard tagOwner, AIVirtualCard subject, AIVirtualCard target, List<int> playPtn, AIParamQuery query, AIVirtualField field)
        {
            return AIScriptExpressionCalculator.CalculateExpression(tokenList, playPtn, query, field, tagOwner, subject, target, null);
        }

        internal bool IsHoldingEval()
        {
            return tokenList.Exists(t => t is AIScriptFunctionToken && ((AIScriptFunctionToken)t).FuncType.ToString().StartsWith("EVAL_"));
        }
    }
}
