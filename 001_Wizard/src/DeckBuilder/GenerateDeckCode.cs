/*
 * Holds a deck_code string as a plain public field, with no behavior.
 */
using LitJson;

namespace DeckBuilder
{
    public class GenerateDeckCode
    {
        public string deck_code;
    }
}
