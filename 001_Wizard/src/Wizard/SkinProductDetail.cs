/*
 * Fills a texture and a description label for a leader skin product. For a series it lists the
 * leader names of its products, one per line, and skips skins that have no character data. For a
 * single product it uses the given description, else the product's own, else empty.
 */
using System.Linq;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.SkinPurchase;

namespace Wizard
{
	/// <summary>
	/// リーダースキン商品の詳細表示 (画像と説明)
	/// A series lists the leaders it holds; a single skin shows its description.
	/// </summary>
	public class SkinProductDetail : MonoBehaviour
	{
		[SerializeField]
		private UITexture _texture;
		[SerializeField]
		private UILabel _labelDescription;

		public void SetMultiProductDetail(SkinSeriesPurchaseInfo seriesInfo)
		{
			SetTexture(seriesInfo.saleInfo != null ? seriesInfo.saleInfo.path : string.Empty);
			var dataMgr = GameMgr.GetIns().GetDataMgr();
			_labelDescription.text = string.Join("\n", seriesInfo.productList
				.Select(product => dataMgr.GetCharaPrmBySkinId(product.leader_skin_id))
				.Where(chara => chara != null)
				.Select(chara => chara.chara_name));
		}

		/// <param name="description">説明 (nullなら商品の説明)</param>
		public void SetSingleProductDetail(SkinProductInfo productInfo, string description)
		{
			SetTexture(productInfo.saleInfo != null ? productInfo.saleInfo.path : string.Empty);
			_labelDescription.text = description ?? productInfo.description ?? string.Empty;
		}

		private void SetTexture(string path)
		{
			// A missing sale info or an empty path clears the texture instead of loading one.
			_texture.mainTexture = string.IsNullOrEmpty(path) ? null : Cute.Toolbox.ResourcesManager.LoadObject<Texture>(path);
		}
	}
}
