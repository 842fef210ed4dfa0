namespace Wizard
{
    /// <summary>
    /// How a battle sequence is simulated: IsSimple leaves out the effects that need the battle's
    /// skills and runs only the AI's tags.
    /// </summary>
    public class SimulationSetting
    {
        public SimulationSetting(bool isSimple)
        {
            IsSimple = isSimple;
        }

        public bool IsSimple { get; private set; }
    }
}
