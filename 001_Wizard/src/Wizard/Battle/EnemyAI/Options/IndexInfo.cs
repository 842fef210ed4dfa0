namespace Battle.EnemyAI.Options
{
    /// <summary>
    /// Where a made card stands: its card index, its index in its zone, whether it is in play, and
    /// its order; -1 for an index the battle gives itself.
    /// </summary>
    public class IndexInfo
    {
        public IndexInfo(int cardIndex, int zoneIndex, bool isInplay, int order)
        {
            CardIndex = cardIndex;
            ZoneIndex = zoneIndex;
            IsInplay = isInplay;
            Order = order;
        }

        public int CardIndex { get; private set; }
        public int ZoneIndex { get; private set; }
        public bool IsInplay { get; private set; }
        public int Order { get; private set; }
    }
}
