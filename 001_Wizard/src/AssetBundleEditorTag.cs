/// <summary>
/// Maps bundle categories to lowercase names. categoryNameList is indexed by the BUNDLE_CATEGORY
/// value, so index 5 (UI) holds "ui". Its fourteen entries line up with the values before MAX.
/// </summary>
public class AssetBundleEditorTag
{
	public enum CardStatType
	{
		CARD_STAT_NORMAL,
		CARD_STAT_FOIL,
		CARD_STAT_PROMOTION,
	}

	// 管理ファイルのBundleカテゴリ
	public enum BUNDLE_CATEGORY
	{
		BG = 0,
		CARD,
		EFFECT,
		MASTER,
		STORY,
		UI,
		UIDOWNLOAD,
		TUTORIAL,
		PACKBOX,
		UILANG,
		STORYLANG,
		FONT,
		SLEEVE,
		TUTORIALDUPLICATE,

		MAX
	}

	/// <summary>
	/// Entry order must follow BUNDLE_CATEGORY; inserting an enum value without a matching entry
	/// shifts every later name.
	/// </summary>
	public static categoryProps[] categoryNameList = new categoryProps[]
	{
		new categoryProps( "bg"		),//0
		new categoryProps( "card"	),//1
		new categoryProps( "effect"	),//2
		new categoryProps( "master"	),//3
		new categoryProps( "story"	),//4
		new categoryProps( "ui"	),//5
		new categoryProps( "uidownload"	),//6
		new categoryProps( "tutorial"	),//7
		new categoryProps( "packbox"	),//8
		new categoryProps( "uilang"	),//9
		new categoryProps( "storylang"	),//10
		new categoryProps( "font"	),//11
		new categoryProps( "sleeve"	),//12
		new categoryProps( "tutorialduplicate"	),//13

	};

	public struct categoryProps
	{
		public string name;
		
		public categoryProps(string in_name)
		{
			name = in_name;
		}
	}
}
