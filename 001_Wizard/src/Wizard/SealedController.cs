using System.Collections.Generic;
using Cute;

namespace Wizard
{
	/// <summary>
	/// The sealed mode's hold on memory: its data lives in Data.ArenaData, which MyPage rebuilds,
	/// and the images of the card packs it was played with.
	/// </summary>
	public static class SealedController
	{
		/// <summary>
		/// Unloads the images of the sealed mode's card packs, before MyPage rebuilds the arena data.
		/// </summary>
		public static void RemoveDataAndAsset()
		{
			if (Data.ArenaData == null || Data.ArenaData.SealedMyPageResponseData.CardPackIdList == null)
			{
				return;
			}
			var packImages = new List<string>();
			foreach (var cardPackId in Data.ArenaData.SealedMyPageResponseData.CardPackIdList)
			{
				packImages.Add(Toolbox.ResourcesManager.GetAssetTypePath(cardPackId.ToString(), ResourcesManager.AssetLoadPathType.ShopCardPack));
			}
			Toolbox.ResourcesManager.RemoveAssetGroup(packImages);
		}
	}
}
