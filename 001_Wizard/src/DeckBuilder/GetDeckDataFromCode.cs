/*
 * Plain data holder pairing a clan_id with an array of card_ids.
 */
namespace DeckBuilder
{
    public class GetDeckDataFromCode
    {
        public int clan_id;
        public int[] card_ids;
    }
}
