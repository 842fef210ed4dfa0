/*
 * Fills a shop product's detail view: it sets the thumbnail and description when those widgets are
 * assigned, then rebuilds the supply list by destroying the previous call's rows and cloning a
 * hidden template label under a grid, one row per reward.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The detail of a shop product: its picture, what comes with it (one row each, name and
	/// number) and its description.
	/// </summary>
	public class BaseProductDetail : MonoBehaviour
	{
		[SerializeField]
		protected UITexture _textureThumbnail;

		[SerializeField]
		protected UILabel _labelDetail;

		[SerializeField]
		protected UIGrid _supplyGrid;

		[SerializeField]
		protected UILabel _supplyItemOriginal;

		/// <summary>
		/// Rows made by the last call, kept so the next call can destroy them first.
		/// </summary>
		private readonly List<GameObject> _supplyItems = new List<GameObject>();

		protected void SetProductDetail(Texture texture, List<ShopCommonRewardInfo> supplyList, string detailText)
		{
			if (_textureThumbnail != null)
			{
				_textureThumbnail.mainTexture = texture;
			}
			if (_labelDetail != null)
			{
				_labelDetail.text = detailText;
			}
			foreach (var item in _supplyItems)
			{
				Destroy(item);
			}
			_supplyItems.Clear();
			// Old rows are already removed here, so a missing template or grid leaves an empty
			// list rather than stale rows.
			if (_supplyItemOriginal == null || _supplyGrid == null)
			{
				return;
			}
			// The template stays hidden and each clone is shown on its own.
			_supplyItemOriginal.gameObject.SetActive(false);
			foreach (var supply in supplyList)
			{
				var label = NGUITools.AddChild(_supplyGrid.gameObject, _supplyItemOriginal.gameObject).GetComponent<UILabel>();
				var name = UserGoods.getUserGoodsName((UserGoods.Type)supply.Type, supply.UserGoodsId);
				label.text = Data.SystemText.Get("Shop_0121", name, supply.Num.ToString());
				label.gameObject.SetActive(true);
				_supplyItems.Add(label.gameObject);
			}
			// Lays out the new rows in the grid.
			_supplyGrid.Reposition();
		}
	}
}
