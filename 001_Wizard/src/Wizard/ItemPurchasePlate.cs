/*
 * Shows one row of the item purchase list. SetData stores an index into
 * Wizard.Data.ItemPurchaseInfo.itemPurchaseList, and UpdateDisplay fills the thumbnail, name, cost
 * text, cost icon and stock text from that entry. UpdatePlate redraws from the same index after
 * the list is refreshed. The buy button is enabled only while stock remains and the player holds
 * enough of the required goods, and pressing it passes the current entry to the callback set by
 * the owning list.
 */
using UnityEngine;
using Cute;
using Wizard.Scripts.Network.Data.TaskData.ItemPurchase;

namespace Wizard
{
	/// <summary>
	/// アイテム購入プレート
	/// </summary>
	public class ItemPurchasePlate : MonoBehaviour
	{
		#region inspector

		[SerializeField] private UITexture _textureThumbnail;
		[SerializeField] private UILabel _labelItemName;
		[SerializeField] private UILabel _labelCostName;
		[SerializeField] private UILabel _labelStockNum;
		[SerializeField] private UIButton _btnBuyItem;
		[SerializeField] private UISprite _useItemIconSprite;

		#endregion

		/// <summary>
		/// 取引アイテムのデータ
		/// </summary>
		private ItemPurchaseData _itemData;

		/// <summary>
		/// Assigned by ItemPurchase to its OnPushBuyButton when the plate is created.
		/// </summary>
		public System.Action<ItemPurchaseData> _buyBtnCallBack;

		private int _dataIndex;
		
		#region 基本動作

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="dataIndex">取引アイテムデータインデックス</param>
		public void SetData(int dataIndex)
		{
			_dataIndex = dataIndex;
			// The plate keeps the index rather than the entry, so UpdatePlate picks up refreshed
			// data at the same position.
			this.UpdateDisplay(Data.ItemPurchaseInfo.itemPurchaseList[dataIndex]);
		}

		public void UpdatePlate()
		{
			this.UpdateDisplay(Data.ItemPurchaseInfo.itemPurchaseList[_dataIndex]);
		}

		private void UpdateDisplay(ItemPurchaseData data)
		{
			_itemData = data;
			_textureThumbnail.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(data.textureName, Cute.ResourcesManager.AssetLoadPathType.Item, true), true, false) as Texture;
			_labelItemName.text = data.purchase_name;

			string num = string.Empty;
			string name = string.Empty;
			ShopCommonUtility.GetRewardNames((int) data.require_item_type, data.RequireUserGoodsId, data.require_item_num, out num, out name);
			_labelCostName.text = Wizard.Data.SystemText.Get("Shop_0129", num, name);

            _useItemIconSprite.gameObject.SetActive(true);
            // Red ether and orb piece costs get their own icon; any other cost hides the icon.
            if (data.require_item_type == UserGoods.Type.RedEther)
            {
                _useItemIconSprite.spriteName = "icon_liquid_s";
            }
            else if (data.require_item_type == UserGoods.Type.Item && data.RequireUserGoodsId == (int)Item.ID.ORB_PIECE)
            {
                _useItemIconSprite.spriteName = "icon_orb_piece_s";
            }
            else
            {
                _useItemIconSprite.gameObject.SetActive(false);
            }

            // Monthly-reset items use a different stock text than the others.
            if (data.isMonthryReset)
			{
				_labelStockNum.text = Wizard.Data.SystemText.Get("Shop_0130", data.rest.ToString());
			}
			else
			{
				_labelStockNum.text = Wizard.Data.SystemText.Get("Shop_0131", data.rest.ToString());
			}

			var numHave = PlayerStaticData.GetHaveUserGoods(_itemData.require_item_type, _itemData.RequireUserGoodsId);
			// リスト更新時にボタンの有効化処理
			if ((0 < _itemData.rest) && (_itemData.require_item_num <= numHave))
			{
				UIManager.SetObjectToGrey(_btnBuyItem.gameObject, false);
				_btnBuyItem.isEnabled = true;
			}
			else
			{
				UIManager.SetObjectToGrey(_btnBuyItem.gameObject, true);
				_btnBuyItem.isEnabled = false;
			}
		}

		/// <summary>
		/// 購入ボタン押下処理
		/// </summary>
		public void OnPushBuyButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			// Passes the entry from the last UpdateDisplay to the list's handler.
			_buyBtnCallBack.Call(_itemData);
		}
		#endregion
	}
}
