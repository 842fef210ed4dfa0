/*
 * Load paths for the reward, card detail, card list, stage select and page icon UI, written as
 * relative paths without file extensions.
 */
namespace Wizard
{
	public static class ResourcesLoadPathDefine
	{
		public const string REWARD_RECEIVE_DIALOG = "UI/layoutParts/StoryRewardPanel";

		public const string CARD_DETAIL_DIALOG = "UI/CardDetail";

		public const string CARD_LIST_DIALOG = "UI/UICardList";

		public const string STAGE_SELECT_DIALOG = "UI/DeckList/StageSelect";

		public const string PAGE_ICONS = "UI/layoutParts/PageIcons";
	}
}
