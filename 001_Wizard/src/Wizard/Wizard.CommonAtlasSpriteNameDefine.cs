/*
 * Sprite names in the common atlas: small icons for each mode, empty, win and lose orbs, carousel
 * page markers, and small blue and green buttons.
 */
namespace Wizard
{
	public static class CommonAtlasSpriteNameDefine
	{
		public const string TWOPICK_TICKET_ICON = "icon_2pick_s";

		public const string ROTATION_SMALL_ICON = "icon_rotation_s";

		public const string UNLIMITED_SMALL_ICON = "icon_unlimited_s";

		public const string SEALED_SMALL_ICON = "icon_sealed_s";

		public const string PRE_ROTATION_SMALL_ICON = "icon_prerotation_s";

		public const string ORB_EMPTY = "orb_empty";

		public const string ORB_WIN = "orb_win";

		public const string ORB_LOSE = "orb_lose";

		/// <summary>
		/// The page markers come as an off and on pair, one per state.
		/// </summary>
		public const string PAGE_OFF_ICON = "carousel_marker_off";

		public const string PAGE_ON_ICON = "carousel_marker_on";

		/// <summary>
		/// Blue buttons carry 02 and green ones 03 in their names, each with _off and _on suffixes.
		/// </summary>
		public const string COMMON_SMALL_BLUE_BUTTON_OFF = "btn_common_02_s_off";

		public const string COMMON_SMALL_BLUE_BUTTON_ON = "btn_common_02_s_on";

		public const string COMMON_SMALL_GREEN_BUTTON_OFF = "btn_common_03_s_off";

		public const string COMMON_SMALL_GREEN_BUTTON_ON = "btn_common_03_s_on";
	}
}
