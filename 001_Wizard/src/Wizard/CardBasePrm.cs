namespace Wizard
{
	/// <summary>
	/// カードの基本区分 (種類・クラス・タイプ)
	/// The values are the numbers the card master and the server use.
	/// </summary>
	public static class CardBasePrm
	{
		/// <summary>
		/// カード種類
		/// </summary>
		public enum CharaType
		{
			NORMAL = 1,			// フォロワー
			FIELD = 2,			// アミュレット
			CHANT_FIELD = 3,	// カウントダウンアミュレット
			SPELL = 4,			// スペル
			CLASS = 5,			// リーダー
			EVOLUTION = 6,		// 進化後フォロワー
			MAX,
		}

		/// <summary>
		/// クラス. 0 is neutral, which the lists of every class start from (ALL); the eight
		/// classes follow from MIN, and MAX (= CLAN_MAX) is one past the last.
		/// </summary>
		public enum ClanType
		{
			NONE = 0,
			None = NONE,
			NEUTRAL = NONE,
			E_CLAN_NEUTRAL = NONE,
			ALL = NONE,
			MIN = 1,
			ROYAL = 2,
			WITCH = 3,
			DRAGON = 4,
			NECRO = 5,
			VAMPIRE = 6,
			BISHOP = 7,
			NEMESIS = 8,
			MAX = 9,
			CLAN_MAX = MAX,
		}

		/// <summary>
		/// タイプ (種族)
		/// </summary>
		public enum TribeType
		{
			NONE = 0,
			LORD,
			LEGION,
			LEVIN,
			WHITE_RITUAL,
			MAX,
		}

		public static bool IsFollowerCard(CharaType type)
		{
			return type == CharaType.NORMAL || type == CharaType.EVOLUTION;
		}

		public static bool IsAmuletCard(CharaType type)
		{
			return type == CharaType.FIELD || type == CharaType.CHANT_FIELD;
		}

		public static bool IsSpellCard(CharaType type)
		{
			return type == CharaType.SPELL;
		}

		/// <summary>
		/// カード種類名 (システムテキスト CardType_01 ～)
		/// </summary>
		public static string GetCardTypeName(CharaType type)
		{
			return Data.SystemText.Get("CardType_" + ((int)type).ToString("00"));
		}
	}
}
