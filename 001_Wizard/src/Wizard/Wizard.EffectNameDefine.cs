/*
 * Effect names for a button, win and lose orbs, box opening and sealed class selection; orb and
 * box effects also come in gp-named variants.
 */
namespace Wizard
{
	public static class EffectNameDefine
	{
		public const string DECISION_BUTTON_2 = "cmn_ui_btn_1";

		public const string WIN_ORB = "cmn_ui_orb_1";

		public const string LOSE_ORB = "cmn_ui_orb_2";

		/// <summary>
		/// Unlike the atlas box name, {0} is unpadded here: 2 gives cmn_arena_treasure_2.
		/// </summary>
		public const string TREASURE_BOX_OPEN_FORMAT = "cmn_arena_treasure_{0}";

		public const string GP_SP_WIN_ORB = "cmn_ui_orb_gp_1";

		public const string GP_SP_LOSE_ORB = "cmn_ui_orb_gp_2";

		public const string GP_SP_TREASURE_BOX_OPEN_FORMAT = "cmn_arena_treasure_gp_{0}";

		public const string SEALED_CLASS_SELECT = "cmn_sealed_class_1";
	}
}
