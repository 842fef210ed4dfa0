/*
 * Fills a confirmation panel for converting a card to premium: the card name, the player's current
 * orb count and that count minus one. A warning line is chosen from the card's Unlimited-format
 * rules, or hidden.
 */
using UnityEngine;
using Wizard;

namespace Wizard
{
    public class PremiumCardConversionDialogParts : MonoBehaviour
    {
        [SerializeField] private UILabel _text2;
        [SerializeField] private UILabel _textWarning;
        [SerializeField] private UILabel _beforeOrbNum;
        [SerializeField] private UILabel _afterOrbNum;

        public void Initialize(CardParameter cardData)
        {
            var sText = Data.SystemText;

            _text2.text = sText.Get("Card_0162_3", new string[] { cardData.CardName });
            _beforeOrbNum.text = PlayerStaticData.UserOrbNum.ToString();
            // The after value is simply the current orb count minus one, for example 5 becomes 4.
            _afterOrbNum.text = sText.Get("Card_0162_6", new string[] { (PlayerStaticData.UserOrbNum - 1).ToString() });
            SetWarningText(cardData);
        }

        /// <summary>
        /// Checks run in order and the first match wins: pre-release cards hide the warning, cards
        /// not usable in Unlimited get one message, and Unlimited copy limits of 1 or 2 each get
        /// their own; any other limit, such as 3, hides it.
        /// </summary>
        private void SetWarningText(CardParameter cardData)
        {
            // クリエイターズカードは説明を出さない
            if (cardData.IsPreReleaseCard)
            {
                _textWarning.gameObject.SetActive(false);
                return;
            }

            var sText = Data.SystemText;

            //アンリミテッドで使用できないカードのプレミアム化
            if (!cardData.IsAvailableFormat(Wizard.Format.Unlimited))
            {
                _textWarning.gameObject.SetActive(true);
                _textWarning.text = sText.Get("Card_0204");
            }
            //アンリミテッドで１かけるデッキ入りの倍率メッセージ
            else if (cardData.SameKindNumMaxInUnlimited == 1)
            {
                _textWarning.gameObject.SetActive(true);
                _textWarning.text = sText.Get("Card_0205");
            }
            //アンリミテッドで２かけるデッキ入りの倍率メッセージ
            else if (cardData.SameKindNumMaxInUnlimited == 2)
            {
                _textWarning.gameObject.SetActive(true);
                _textWarning.text = sText.Get("Card_0206");
            }else
            {
                _textWarning.gameObject.SetActive(false);
            }
        }
    }
}
