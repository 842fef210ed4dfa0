/*
 * Sets up the skin purchase dialog for either a skin set or a single skin. Both overloads pass the
 * sale info, the dialog and the crystal and rupee button callbacks to the base _Init. They then
 * fill the product detail view with either the multi-product or the single-product layout.
 */
using System;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.SkinPurchase;


namespace Wizard
{
	/// <summary>
	/// クラススキン購入のダイアログ
	/// </summary>
	public class ClassSkinSelectBuyMeansDialog : BaseSelectBuyMeansDialog
	{
		[SerializeField]
		private SkinProductDetail _skinProductDetail;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="sInfo">スキンセット情報</param>
		/// <param name="onPushBuyCrystalBtnCallBack">クリスタル購入ボタン押下時のコールバック</param>
		/// <param name="onPushBuyRupyBtnCallBack">ルピー購入ボタン押下時のコールバック</param>
		public void Init( SkinSeriesPurchaseInfo sInfo, DialogBase dialog, Action onPushBuyCrystalBtnCallBack, Action onPushBuyRupyBtnCallBack )
		{
			this._Init( sInfo.saleInfo, dialog, onPushBuyCrystalBtnCallBack, onPushBuyRupyBtnCallBack );
			this._skinProductDetail.SetMultiProductDetail( sInfo );
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="pInfo">スキンセット情報</param>
		/// <param name="onPushBuyCrystalBtnCallBack">クリスタル購入ボタン押下時のコールバック</param>
		/// <param name="onPushBuyRupyBtnCallBack">ルピー購入ボタン押下時のコールバック</param>
		public void Init( SkinProductInfo pInfo, DialogBase dialog, Action onPushBuyCrystalBtnCallBack, Action onPushBuyRupyBtnCallBack  )
		{
			this._Init( pInfo.saleInfo, dialog, onPushBuyCrystalBtnCallBack, onPushBuyRupyBtnCallBack );
			// Unlike the set overload, the single-product detail call takes a second argument,
			// which is null here.
			this._skinProductDetail.SetSingleProductDetail( pInfo, null );
		}
	}
}
