/*
 * Parses a deck-count script command whose arguments are a side, a timing and an amount. When it
 * runs, it adds the evaluated amount to one or both deck counts on a virtual field. Side is read
 * relative to the card that owns the tag, while the field keeps ally and opponent counts. If the
 * side or timing argument cannot be parsed, no amount expression is stored, so Execute does
 * nothing.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AIAddDeck : AIScriptArgumentExpressions
    {
        private const int SIDE_ARG_INDEX       = 0;
        private const int TIMING_TYPE_ARG_INDEX = 1;
        private const int ADD_VALUE_ARG_INDEX = 2;

        public AIAddDeck(string text) : base(text)
        {
        }

        public AIScriptTokenArgType Side { get; private set; }
        public AIScriptTokenArgType TimingType { get; private set; }
        private AIPolishConvertedExpression addValueArg;

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            AIScriptTokenArgType value = AIScriptTokenArgType.NONE;
            // Each failed check stops parsing before addValueArg is set, which leaves the command
            // inert.
            if ( IsSideTokenArgType( _exprList[SIDE_ARG_INDEX], ref value ) ) {
                this.Side = value;
            }
            else {
                DebugTool.Log( "第二引数がSide指定として読み取れませんでした" );
                // 仕方がないので、何もしない
                return;
            }

            if ( IsTimingTokenArgType  ( _exprList[TIMING_TYPE_ARG_INDEX], ref value ) ) {
                this.TimingType = value;
            }
            else {
                DebugTool.Log( "第四引数がタイミング指定として読み取れませんでした" );
                // ここも仕方がないので、何もしない
                return;
            }

            addValueArg = _exprList[ADD_VALUE_ARG_INDEX];
        }

        public override void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            // A null value here means parsing stopped early, so the field is left untouched.
            if (null == this.addValueArg) return;

            // A negative result lowers the deck counts.
            var deckDelta = (int)this.addValueArg.EvalArg(tagOwner, playPtn, query, field);

            // 相手デッキの枚数を増減させる
            if (this.Side == AIScriptTokenArgType.BOTH || (tagOwner.IsAlly != (this.Side == AIScriptTokenArgType.ALLY)))
            {
                // Side ALLY means the owner's own side. So an enemy-owned card with Side ALLY
                // gives false != true, which changes OpponentDeckCount. Any side other than ALLY
                // or BOTH targets the camp opposite the owner.
                field.OpponentDeckCount += deckDelta;
            }

            // 自デッキの枚数を増減させる
            if (this.Side == AIScriptTokenArgType.BOTH || (tagOwner.IsAlly == (this.Side == AIScriptTokenArgType.ALLY)))
            {
                // This mirrors the check above. An ally owner with Side ALLY gives true == true,
                // so AllyDeckCount changes, and BOTH changes both counts.
                field.AllyDeckCount += deckDelta;
            }
        }
    }
}
