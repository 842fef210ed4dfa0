namespace Wizard
{
    /// <summary>
    /// Arguments: the emote id, then the side whose turn end plays it (ALLY, OPPONENT or BOTH;
    /// BOTH when left out).
    /// </summary>
    public class AIEmoOnTurnEnd : AIScriptArgumentExpressions
    {
        public AIEmoOnTurnEnd(string text)
            : base(text)
        {
        }

        public int EmoteId { get; private set; }
        public AIScriptTokenArgType Side { get; private set; }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);
            EmoteId = _exprList.Count > 0 && _exprList[0].tokenList.Count > 0 ? (int)_exprList[0].tokenList[0].Value : -1;
            AIScriptTokenArgType side = AIScriptTokenArgType.BOTH;
            if (_exprList.Count > 1)
            {
                IsSideTokenArgType(_exprList[1], ref side);
            }
            Side = side;
        }

        /// <summary>
        /// The emote id when the turn that ends is on the tag's side, otherwise -1.
        /// </summary>
        public int GetEmoteIdIfSideIsCorrect(bool isAllyTurn)
        {
            if (Side == AIScriptTokenArgType.BOTH || (Side == AIScriptTokenArgType.ALLY) == isAllyTurn)
            {
                return EmoteId;
            }
            return -1;
        }
    }
}
