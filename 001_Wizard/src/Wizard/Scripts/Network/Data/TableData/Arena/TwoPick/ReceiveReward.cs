/*
 * Fills a dialog's scroll view with one row per received reward. A new vertical UIGrid is attached
 * to the dialog, and each reward clones the item template and shows its goods name and count.
 * Item-type rewards also get their icon after the resource handler has loaded it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
	/// <summary>
	/// 2Pickの報酬受け取りダイアログの中身
	/// One copy of the item object a reward, under the dialog's scroll view; each shows the goods'
	/// name and count, and the item icon once loaded.
	/// </summary>
	public class ReceiveReward : MonoBehaviour
	{
		public void ShowReadDialog(List<ReceivedReward> rewards, GameObject itemObject, GameObject parent, ResourceHandler resourceHandler, DialogBase dialog)
		{
			var grid = new GameObject("RewardGrid").AddComponent<UIGrid>();
			grid.arrangement = UIGrid.Arrangement.Vertical;
			dialog.AttachToScrollView(grid.transform);
			var resourcesManager = Cute.Toolbox.ResourcesManager;
			foreach (var reward in rewards)
			{
				var item = NGUITools.AddChild(grid.gameObject, itemObject);
				// Each clone is switched on, so an inactive template still yields visible rows.
				item.SetActive(true);
				var type = (UserGoods.Type)reward.Type;
				var label = item.GetComponentInChildren<UILabel>(true);
				if (label != null)
				{
					label.text = UserGoods.getUserGoodsName(type, reward.UserGoodsId) + " ×" + reward.Num;
				}
				var texture = item.GetComponentInChildren<UITexture>(true);
				if (texture != null && type == UserGoods.Type.Item)
				{
					string imageName = UserGoods.GetUserGoodsImageName(type, reward.UserGoodsId);
					// Only Item rewards get an icon. The texture is assigned in the callback once
					// the asset has loaded, so other goods keep what the template shows.
					resourceHandler.Add(resourcesManager.GetAssetTypePath(imageName, Cute.ResourcesManager.AssetLoadPathType.Item, false), () =>
					{
						texture.mainTexture = resourcesManager.LoadObject<Texture>(resourcesManager.GetAssetTypePath(imageName, Cute.ResourcesManager.AssetLoadPathType.Item, true));
					});
				}
			}
			// Lays the rows out once, after all of them have been added.
			grid.Reposition();
		}
	}
}
