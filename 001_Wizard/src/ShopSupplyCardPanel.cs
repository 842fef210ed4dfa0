/*
 * Picks the background for the shop supply card panel. It uses the special panel asset when the
 * shop notification marks either appeal as a collaboration panel, and the base panel path
 * otherwise.
 */
using Cute;
internal class ShopSupplyCardPanel : MyPageCardPanel
{
	public bool IsLoadedDefaultCardPanelResource { get; private set; }
	public bool IsLoadedSpecialCardPanelResource { get; private set; }

	private const string SPECIAL_SUPPLY_CARD_PANEL_TEXTURE = "menu_shop_sleeve_special"; // 期間限定コラボ用パネル背景

	public override string GetResourcePath(bool isfetch)
	{
		var shopNotification = Wizard.Data.MyPage.data.ShopNotification;
		// 期間限定のコラボページ
		if (shopNotification.AppealSleeve.IsCollaborationPanel || shopNotification.AppealLeaderSkin.IsCollaborationPanel)
		{
			// Only a non-fetch call sets a loaded flag, so a fetch-only query leaves both flags as
			// they were.
			if (!isfetch)
				IsLoadedSpecialCardPanelResource = true;
			return Cute.Toolbox.ResourcesManager.GetAssetTypePath(SPECIAL_SUPPLY_CARD_PANEL_TEXTURE, Cute.ResourcesManager.AssetLoadPathType.UiDownLoad, isfetch);
		}

		if (!isfetch)
			IsLoadedDefaultCardPanelResource = true;
		return base.GetResourcePath(isfetch);
	}
}
