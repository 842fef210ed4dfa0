namespace Battle.EnemyAI.Options
{
    /// <summary>
    /// What card to make: its id and the side it belongs to.
    /// </summary>
    public class CardCreateInfo
    {
        public CardCreateInfo(int cardId, bool isPlayer)
        {
            CardId = cardId;
            IsPlayer = isPlayer;
        }

        public int CardId { get; private set; }
        public bool IsPlayer { get; private set; }
    }
}
