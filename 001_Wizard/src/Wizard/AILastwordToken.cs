/*
 * Summons tokens for the owner on the owner's own virtual field. It uses token IDs from the base
 * class and the owner's token conditions for the WHEN_DESTROY timing.
 */
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// ラストワード
    /// </summary>
    public class AILastwordToken : AICommonTokenArgument
    {
        public AILastwordToken(string text)
            : base(text)
        {
        }
        
        // 実行
        public override void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            var tokenIds = GetTokenIds(tagOwner, playPtn);
            if (0 < tokenIds.Count) {
                // Both the conditions and the summon go through tagOwner.SelfField, not the field
                // argument. Nothing happens when no token IDs are returned.
                List<AIPlayTag> tokenConds = tagOwner.SelfField.ParamQuery.GetTokenConds(tagOwner.SelfField, tagOwner, AIScriptTokenArgType.WHEN_DESTROY);
                tagOwner.SelfField.summonTokenOnVirtualField(tokenIds, tagOwner, tagOwner.IsAlly, tokenConds, false);
            }
        }
    }
}
