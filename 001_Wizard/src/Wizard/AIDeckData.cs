/*
 * Keeps AI card data keyed by card ID. Registration keeps the first entry for each ID, and lookups
 * return null when an ID is absent.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AIDeckData
    {
        private Dictionary<int, AICardData> cardDic;
        
        public AIDeckData()
        {
            cardDic = new Dictionary<int, AICardData>();
        }

        public void Clear()
        {
            cardDic.Clear();
        }
        
        /// <summary>
        /// This returns the live dictionary, so callers that change it change the deck.
        /// </summary>
        public Dictionary< int, AICardData > CardDic
        {
            get { return cardDic; }
        }

        public bool RegisterCardData( AICardDataAsset asset, AICardDataAsset allyCommonAsset = null )
        {
            // A duplicate ID is rejected with false, and the existing entry is kept.
            if (cardDic.ContainsKey (asset.CardID)) {
                return false;
            }

            AICardData cardData = new AICardData(asset);
            // The optional common asset is merged in before the card is stored.
            if (null != allyCommonAsset) cardData.MergeCardDataAsset(allyCommonAsset);
            cardDic.Add( asset.CardID, cardData );
            return true;
        }
        
        public AICardData SearchCardData( int card_id )
        {
            AICardData card_data = null;
            if( CardDic.TryGetValue( card_id, out card_data ) ) {
                return card_data;
            }
            // A missing ID yields null rather than an exception.
            return null;
        }
    }
}
