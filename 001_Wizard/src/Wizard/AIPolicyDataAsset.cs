namespace Wizard
{
    /// <summary>
    /// Raw text of one play-style policy (category, priority, type, argument, condition), before
    /// AIPolicyData parses it.
    /// </summary>
    public class AIPolicyDataAsset
    {
        public AIPolicyDataAsset()
        {
        }

        public int ID { get; set; }
        public string Category { get; set; }
        public int Priority { get; set; }
        public string Type { get; set; }
        public string Arg { get; set; }
        public string Cond { get; set; }
    }
}
