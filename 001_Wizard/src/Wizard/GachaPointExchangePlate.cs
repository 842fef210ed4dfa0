/*
 * Fills one row of the exchange scroll list for a single GachaPointExchangeInfo. It shows the card
 * text, the owned and spot counts, the exchange button state, the reward note and the received
 * mark. SetCardObject borrows one of the shared card objects and hands the previous one back to a
 * parking parent, so a row only ever holds one card.
 */
using UnityEngine;

namespace Wizard
{
    public class GachaPointExchangePlate : MonoBehaviour
    {
        /// <summary>
        /// Formats the spot card count with a leading "+" inside the label's markup.
        /// </summary>
        const string SPOT_CARD_NUM_FORMAT = "[fcd24a]+{0}[-]";

        [SerializeField]
        GameObject _objCardRoot;
        [SerializeField]
        UILabel _labelCardName;
        [SerializeField]
        UILabel _labelCardPossessionNum;
        [SerializeField]
        UIButton _btnExchangeCard;
        [SerializeField]
        UILabel _labelReward;
        [SerializeField]
        UILabel _labelOwnedReward;

        GameObject _cardObject;

        readonly Quaternion CARDOBJECT_ROTATION_QUATERNION = new Quaternion(0, 0, 0, 0);

        public void SetData(GachaPointExchangeInfo gachaPointInfo, System.Action<GachaPointExchangeInfo> onClickExchangButton, bool isExchangeable)
        {
            _labelCardName.text = gachaPointInfo.GetExchangeCardText();
            var dataMgr = GameMgr.GetIns().GetDataMgr();
            int possessionCardNum = dataMgr.GetPossessionCardNum(gachaPointInfo.CardId, false);
            int spotCardNum = dataMgr.SpotCardData.GetSpotCardNum(gachaPointInfo.CardId);  // スポットカードの数を取得する

            // The spot part is left empty when the count is zero or less. A count of 2 shows as
            // "+2".
            _labelCardPossessionNum.text = string.Format(Data.SystemText.Get("Shop_0159"), 
                possessionCardNum.ToString(), spotCardNum <= 0 ? string.Empty : string.Format(SPOT_CARD_NUM_FORMAT, spotCardNum));

            // Old handlers are cleared so only the handler for the current entry remains.
            _btnExchangeCard.onClick.Clear();
            if (isExchangeable)
            {
                _btnExchangeCard.onClick.Add(new EventDelegate(() => onClickExchangButton(gachaPointInfo)));
                UIManager.SetObjectToGrey(_btnExchangeCard.gameObject, false);
            }
            else
            {
                // When exchange is not allowed, the button is disabled and grayed, and no handler
                // is added.
                _btnExchangeCard.isEnabled = false;
                UIManager.SetObjectToGrey(_btnExchangeCard.gameObject, true);
            }

            // A skin reward gets its own note, any other reward gets the general note, and no
            // reward leaves the label empty.
            if (gachaPointInfo.RewardList.Count > 0)
            {
                if (gachaPointInfo.HasSkinReward() == true)
                {
                    _labelReward.text = Data.SystemText.Get("Shop_0161");
                }
                else
                {
                    _labelReward.text = Data.SystemText.Get("Shop_0162");
                }
            }
            else
            {
                _labelReward.text = string.Empty;
            }

            if (gachaPointInfo.IsReceived)
            {
                // 交換済みの報酬
                _labelOwnedReward.gameObject.SetActive(true);
                _labelOwnedReward.text = Data.SystemText.Get("Shop_0163");
            }
            else
            {
                _labelOwnedReward.gameObject.SetActive(false);
            }
        }

        public void SetCardObject(GameObject cardObject, GameObject evacuationParent)
        {
            // The card this plate held before is hidden and returned to the parking parent, so it
            // is not left under this plate.
            if (_cardObject != null)
            {
                _cardObject.SetActive(false);
                _cardObject.transform.parent = evacuationParent.transform;
            }

            cardObject.transform.parent = _objCardRoot.transform;
            // Centres the card on the plate's card root.
            cardObject.transform.localPosition = Vector3.zero;
            // ガチャポイント交換ダイアログの親オブジェクトの回転情報をもつと回転ままの情報で再描画されるので
            // 回転情報を回転する前の = 0 にする
            cardObject.transform.rotation = CARDOBJECT_ROTATION_QUATERNION;
            
            cardObject.SetActive(true);
            _cardObject = cardObject;
        }
    }
}
