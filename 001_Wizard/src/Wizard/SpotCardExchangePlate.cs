/*
 * Fills one reusable scroll plate for a spot card exchange entry: name, owned counts, point cost,
 * and either an exchange button or an exchanged label. Card objects belong to the owning screen; a
 * plate borrows one and returns its previous card to a parking parent when reused.
 */
using UnityEngine;

namespace Wizard
{
    public class SpotCardExchangePlate : MonoBehaviour
    {
        /// <summary>
        /// NGUI colour markup around the extra count; for example, 2 becomes "[fcd24a]+2[-]".
        /// </summary>
        private const string SPOT_CARD_NUM_FORMAT = "[fcd24a]+{0}[-]";

        [SerializeField]
        private GameObject _objCardRoot;                      // カードオブジェクトの親
        [SerializeField]
        private UILabel _labelSpotCardName;                   // スポットカード名
        [SerializeField]
        private UILabel _labelCardPossessionNum;              // 所持数
        [SerializeField]
        private UILabel _labelCostSpotCardPoint;              // スポットカードポイント消費量テキスト
        [SerializeField]
        private UIButton _btnExchangeSpotCard;                // 購入ボタン
        [SerializeField]
        private UILabel _labelExchanged;                      // 交換済みテキスト

        private GameObject _cardObject;                       // 表示しているカードオブジェクト
        private readonly Quaternion CARDOBJECT_ROTATION_QUATERNION = new Quaternion(0f, 0f, 0f, 0f); // カードオブジェクトの回転量

        public void SetData(SpotCardExchangeInfo spotCardInfo, int haveSpotCardPoint, System.Action<SpotCardExchangeInfo> onClickExchangButton)
        {
            _labelSpotCardName.text = spotCardInfo.GetExchangeCardText();
            var dataMgr = GameMgr.GetIns().GetDataMgr();

            // 所持数表記
            int possessionCardNum = dataMgr.GetPossessionCardNum(spotCardInfo.CardId, false);
            int spotCardNum = dataMgr.SpotCardData.GetSpotCardNum(spotCardInfo.CardId);
            // A count of zero or less leaves the extra spot card count blank in Shop_0159.
            string spotCardNumText = (spotCardNum <= 0) ? string.Empty : string.Format(SPOT_CARD_NUM_FORMAT, spotCardNum);
            _labelCardPossessionNum.text = string.Format(Data.SystemText.Get("Shop_0159"),
                possessionCardNum.ToString(), spotCardNumText);

            // 必要スポットカードポイント表記
            string rewardName, rewardNum;
            // The cost is shown as the SpotCard goods name plus ExchangePoint as the amount.
            ShopCommonUtility.GetRewardNames((int)UserGoods.Type.SpotCard, 0, spotCardInfo.ExchangePoint, out rewardName, out rewardNum);
            _labelCostSpotCardPoint.text = Data.SystemText.Get("Shop_0129", new string[] { rewardName, rewardNum });

            if (spotCardInfo.IsExchanged)
            {
                // 交換済みの場合
                _btnExchangeSpotCard.gameObject.SetActive(false);
                _labelExchanged.gameObject.SetActive(true);
            }
            else
            {
                // Plates are reused, so old handlers are cleared first. Otherwise one click would
                // fire the handler of every entry this plate has shown.
                _btnExchangeSpotCard.onClick.Clear();
                _btnExchangeSpotCard.onClick.Add(new EventDelegate(() => { onClickExchangButton(spotCardInfo); }));
                _btnExchangeSpotCard.gameObject.SetActive(true);
                _labelExchanged.gameObject.SetActive(false);

                // 現在所持しているポイントが必要なスポットカードポイントに満たない場合はグレー表示にする
                bool isGray = haveSpotCardPoint < spotCardInfo.ExchangePoint;
                UIManager.SetObjectToGrey(_btnExchangeSpotCard.gameObject, isGray);
            }
        }

        // カードオブジェクト設定
        public void SetCardObject(GameObject cardObject, GameObject evacuationParent)
        {
            // 置き場を優先的に空にする
            if (_cardObject != null)
            {
                // The previous card is hidden and sent back to the parking parent. If the same
                // object is passed again, it is simply re-parented and reactivated below.
                _cardObject.SetActive(false);
                _cardObject.transform.parent = evacuationParent.transform;
            }

            // 目的のカードオブジェクトをセット
            cardObject.transform.parent = _objCardRoot.transform;
            cardObject.transform.localPosition = Vector3.zero;
            // Sets world rotation, not local rotation.
            cardObject.transform.rotation = CARDOBJECT_ROTATION_QUATERNION;
            cardObject.SetActive(true);
            _cardObject = cardObject;
        }
    }
}
