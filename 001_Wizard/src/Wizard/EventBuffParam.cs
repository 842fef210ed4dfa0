/*
 * Holds the target, timing and attack and life buff amounts for a buff event, read-only once
 * built.
 */
namespace Wizard
{
    public class EventBuffParam
    {
        public EventBuffParam(AIScriptTokenArgType target, AIScriptTokenArgType timing, int atkBuff, int lifeBuff)
        {
            Target = target;
            Timing = timing;
            AtkBuff = atkBuff;
            LifeBuff = lifeBuff;
        }

        public AIScriptTokenArgType Target { get; private set; }
        public AIScriptTokenArgType Timing { get; private set; }
        public int AtkBuff { get; private set; }
        public int LifeBuff { get; private set; }
    }
}
