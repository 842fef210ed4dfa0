/*
 * Fills the build deck buy-means dialog: it shows the product's details, then hands its sale info,
 * dialog and payment callbacks to the shared base setup.
 */
using UnityEngine;


namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
    /// ==============================
    /// パーツ本体の購入画面ダイアログ
    /// ==============================
    public class BuildDeckSelectBuyMeansDialog : BaseSelectBuyMeansDialog
    {
        [SerializeField] private BuildDeckProductDetail _buildDeckProductDetail;

        /// ----------------------
        /// データをセットしてBGを生成
        /// ----------------------
        public void Init(
            BuildDeckProductInfo productInfo,
            DialogBase dialog, System.Action onPushBuyCrystalBtnCallBack, System.Action onPushBuyRupyBtnCallBack)
        {
            // Product details are set before the base setup wires the buttons, and null callbacks
            // are passed through as given.
            _buildDeckProductDetail.SetSingleProductDetail(productInfo);

            _Init(productInfo.saleInfo, dialog, onPushBuyCrystalBtnCallBack, onPushBuyRupyBtnCallBack);
        }
    }
}
