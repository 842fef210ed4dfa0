/*
 * Carries the timing, side and target arguments for a break event, stored exactly as passed and
 * read-only after construction.
 */
namespace Wizard
{
    public class EventBreakParam
    {
        public EventBreakParam(AIScriptTokenArgType timing, AIScriptTokenArgType side, AIScriptTokenArgType target)
        {
            // 適用タイミングの項目
            if (!System.Array.Exists(VALID_TIMING_ARGS, e => e == timing))
            {
            }
            // 除去を適用する対象の項目
            if (!System.Array.Exists(VALID_SIDE_ARGS, e => e == side))
            {
            }
            // バフを適用する対象の項目
            if (!System.Array.Exists(VALID_TARGET_ARGS, e => e == target))
            {
            }

            Timing = timing;
            Side = side;
            Target = target;
        }
        public AIScriptTokenArgType Timing { get; private set; }
        public AIScriptTokenArgType Side { get; private set; }
        public AIScriptTokenArgType Target { get; private set; }
        /// <summary>
        /// Accepted values: WHEN_DESTROY for timing, ALLY or OPPONENT for side, and FOLLOWER for
        /// target.
        /// </summary>
        private static AIScriptTokenArgType[] VALID_TIMING_ARGS = new AIScriptTokenArgType[] { AIScriptTokenArgType.WHEN_DESTROY };
        private static AIScriptTokenArgType[] VALID_SIDE_ARGS = new AIScriptTokenArgType[] { AIScriptTokenArgType.ALLY, AIScriptTokenArgType.OPPONENT };
        private static AIScriptTokenArgType[] VALID_TARGET_ARGS = new AIScriptTokenArgType[] { AIScriptTokenArgType.FOLLOWER };
    }
}
