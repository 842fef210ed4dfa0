using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// Makes the dialogs several screens share.
	/// </summary>
	public static class DialogCreator
	{
		/// <summary>
		/// The card detail, under parent and drawn on the layer named. Without its prefab an empty
		/// detail stands in, which shows nothing.
		/// </summary>
		public static CardDetailUI CreateCardDetailDialog(GameObject parent, string layerName)
		{
			int layer = LayerMask.NameToLayer(layerName);
			var prefab = Resources.Load<GameObject>(ResourcesLoadPathDefine.CARD_DETAIL_DIALOG);
			if (prefab == null)
			{
				var standIn = new GameObject("CardDetail");
				standIn.transform.SetParent(parent == null ? null : parent.transform, false);
				standIn.layer = layer;
				return standIn.AddComponent<CardDetailUI>();
			}
			var detail = NGUITools.AddChild(parent, prefab).GetComponent<CardDetailUI>();
			UIManager.GetInstance().SetLayerRecursive(detail.transform, layer);
			detail.Initialize(layer, CardMaster.UseType.Default);
			return detail;
		}

		/// <summary>
		/// Tells what was received, one line each: the name of the goods and how many.
		/// </summary>
		public static DialogBase CreateSupplyReceiveDialog(List<ReceivedReward> supplyList)
		{
			var dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			var lines = (supplyList ?? new List<ReceivedReward>()).Select(reward =>
				Data.SystemText.Get("Shop_0121", UserGoods.getUserGoodsName((UserGoods.Type)reward.Type, reward.UserGoodsId), reward.Num.ToString()));
			dialog.SetText(string.Join("\n", lines));
			return dialog;
		}
	}
}
