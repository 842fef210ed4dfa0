/*
 * Holds game-wide constants for fonts, card layout and colors, plus language helpers. A device
 * culture becomes a short language code through GetSystemLanguage, and SYSTEM_LANGUAGES maps that
 * code to a LANG_TYPE name, which is the key every other helper takes. The names also pick the
 * display name and the font family, and BBCode tags can be stripped from text.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// ゲーム全体の定数と言語・テキストの補助
	/// The languages are keyed by the names of LANG_TYPE ("Jpn", "Eng" ...), as the save data and
	/// the text language of the preferences keep them.
	/// </summary>
	public static class Global
	{
		/// <summary>
		/// 言語
		/// </summary>
		public enum LANG_TYPE
		{
			/// <summary>
			/// The member names are the language keys via ToString, so renaming a member changes
			/// the key.
			/// </summary>
			Jpn,
			Eng,
			Kor,
			Cht,
			Chs,
			Fre,
			Ita,
			Ger,
			Spa,
		}

		/// <summary>
		/// 共有 (ツイート等) の結果コード
		/// </summary>
		public enum SHAREDATA
		{
			SUCCESS = 0,
			CANCEL,
			FAILURE,
		}

		/// <summary>
		/// 選べる言語 (言語キーと表示名)
		/// </summary>
		public class LanguageProps
		{
			/// <summary>
			/// Holds the LANG_TYPE name as text, e.g. "Eng", not the enum value.
			/// </summary>
			public string LangType { get; private set; }
			public string DisplayName { get; private set; }

			public LanguageProps(LANG_TYPE langType, string displayName)
			{
				LangType = langType.ToString();
				DisplayName = displayName;
			}
		}

		/// <summary>
		/// IsSupportedLanguageType and GetDisplayLanguage search this list.
		/// </summary>
		public static readonly List<LanguageProps> LanguagePropList = new List<LanguageProps>
		{
			new LanguageProps(LANG_TYPE.Jpn, "日本語"),
			new LanguageProps(LANG_TYPE.Eng, "English"),
			new LanguageProps(LANG_TYPE.Kor, "한국어"),
			new LanguageProps(LANG_TYPE.Cht, "繁體中文"),
			new LanguageProps(LANG_TYPE.Chs, "简体中文"),
			new LanguageProps(LANG_TYPE.Fre, "Français"),
			new LanguageProps(LANG_TYPE.Ita, "Italiano"),
			new LanguageProps(LANG_TYPE.Ger, "Deutsch"),
			new LanguageProps(LANG_TYPE.Spa, "Español"),
		};

		// 端末の言語 (CultureInfo の名前) → 言語キー
		private static readonly Dictionary<string, LANG_TYPE> SYSTEM_LANGUAGES = new Dictionary<string, LANG_TYPE>
		{
			{ "ja", LANG_TYPE.Jpn },
			{ "en", LANG_TYPE.Eng },
			{ "ko", LANG_TYPE.Kor },
			{ "zh-Hant", LANG_TYPE.Cht },
			{ "zh-Hans", LANG_TYPE.Chs },
			{ "fr", LANG_TYPE.Fre },
			{ "it", LANG_TYPE.Ita },
			{ "de", LANG_TYPE.Ger },
			{ "es", LANG_TYPE.Spa },
		};

		// BBCode ([ff0000] [-] [b] [/b] [url=...] ...)
		private static readonly Regex BBCODE = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisu]|/?sub|/?sup|/?url(?:=[^\]]*)?|/?c)\]");

		// フォント
		public static UnityEngine.Font GAME_FONT;
		/// <summary>
		/// Writable, and it starts as the same name as the read-only jpn_font.
		/// </summary>
		public static string GAME_FONT_NAME = "A-OTF-KaiminTuStd-Bold";
		public static readonly string jpn_font = "A-OTF-KaiminTuStd-Bold";

		/// <summary>
		/// 起動時の読み込みがすべて終わったか
		/// </summary>
		public static bool IS_LOAD_ALLDONE;

		// カード表示
		public static readonly Vector3 CARD_BASE_POS = new Vector3(0f, -30f, 0f);
		public static readonly Vector3 CARD_BASE_ROT = new Vector3(0f, 0f, 0f);
		public static readonly Vector3 CARD_BATTLE_SCALE = new Vector3(0.45f, 0.45f, 0.45f);
		public static readonly Vector3 CARD_BATTLE_ROTATION = new Vector3(90f, 0f, 0f);
		public static readonly Vector3 SCALE_CARD_ICON = new Vector3(1f, 1f, 1f);
		public static readonly Vector3 SCALE_NAME_TEXT = new Vector3(1f, 1f, 1f);
		public static readonly Vector3 POSITION_NAME_TEXT = new Vector3(0f, 208f, 0f);
		public static readonly Vector3 POSITION_COST_ICON = new Vector3(-122f, 190f, 0f);
		public static readonly Vector3 POSITION_ATK_ICON = new Vector3(-122f, -186f, 0f);
		public static readonly Vector3 POSITION_LIFE_ICON = new Vector3(122f, -186f, 0f);
		public static readonly Vector3 EP_PANEL_POSITION_PLAYER = new Vector3(-470f, -180f, 0f);
		public static readonly Vector3 CLASS_BATTLE_POSITION_PLAYER = new Vector3(0f, -6.3f, 0f);
		public static readonly Vector3 CLASS_BATTLE_POSITION_ENEMY = new Vector3(0f, 6.3f, 0f);
		public static readonly Vector3 CLASS_BATTLE_SCALE = new Vector3(1f, 1f, 1f);
		public static readonly Vector3 WEBVIEW_NORMAL_SIZE = new Vector3(1280f, 720f, 0f);

		// カードの色
		public static readonly Color CARD_DEFAULT_COLOR = Color.white;
		public static readonly Color CARD_PASSIVE_COLOR = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static readonly Color CARD_BLESS_EFFECT_COLOR = new Color(1f, 0.9f, 0.4f, 1f);
		public static readonly Color CARD_POWERDOWN_EFFECT_COLOR = new Color(0.4f, 0.4f, 1f, 1f);
		public static readonly Color CARD_LABEL_FRAME_ATTACK_COLOR = new Color(0.45f, 0.3f, 0f, 1f);
		public static readonly Color CARD_LABEL_FRAME_HEALTH_COLOR = new Color(0.5f, 0f, 0f, 1f);
		public static readonly Color CARD_LABEL_FRAME_LESS_THAN_BASE_COLOR = new Color(0.6f, 0f, 0f, 1f);
		public static readonly Color CARD_LABEL_FRAME_LESS_THAN_MAX_COLOR = new Color(0f, 0.3f, 0.6f, 1f);
		public static readonly Color EVOLVE_TRAIL_COLOR_NORMAL = new Color(1f, 0.85f, 0.4f, 1f);
		public static readonly Color EVOLVE_TRAIL_COLOR_SKILL = new Color(0.5f, 0.8f, 1f, 1f);

		// 枠の色
		public static readonly Color FRAME_COLOR_CAN_ACT = new Color(0.2f, 1f, 0.4f, 1f);
		public static readonly Color FRAME_COLOR_CAN_ACT_RESTRICTED = new Color(1f, 0.85f, 0.2f, 1f);
		public static readonly Color FRAME_COLOR_SELECTABLE = new Color(0.3f, 0.8f, 1f, 1f);
		public static readonly Color FRAME_COLOR_SKILL_YELLOW = new Color(1f, 0.9f, 0.2f, 1f);
		public static readonly Color FRAME_COLOR_SKILL_PURPLE = new Color(0.7f, 0.3f, 1f, 1f);
		public static readonly Color FRAME_COLOR_SKILL_LIGHT_BLUE = new Color(0.5f, 0.9f, 1f, 1f);

		// 守護効果の色
		public static readonly Color PROTECTION_COLOR_DAMAGE_CUT = new Color(0.4f, 0.7f, 1f, 1f);
		public static readonly Color PROTECTION_COLOR_DAMAGE_REFLECTION = new Color(1f, 0.4f, 0.4f, 1f);
		public static readonly Color PROTECTION_COLOR_INDESTRUCTIBLE = new Color(1f, 0.9f, 0.3f, 1f);
		public static readonly Color PROTECTION_COLOR_MULTI_INVALID = new Color(0.6f, 1f, 0.6f, 1f);

		/// <summary>
		/// 端末の言語: the language of the device's culture ("ja", "en" ...); Chinese is told
		/// apart by its script ("zh-Hant", "zh-Hans").
		/// </summary>
		public static string GetSystemLanguage()
		{
			var culture = CultureInfo.CurrentUICulture;
			// Every language except Chinese returns its two-letter code, e.g. fr-CA gives "fr",
			// which maps to Fre.
			if (culture.TwoLetterISOLanguageName != "zh")
			{
				return culture.TwoLetterISOLanguageName;
			}
			string name = culture.Name;
			// Chinese is split by script or region: "zh-TW" and "zh-Hant-HK" give zh-Hant, while
			// "zh-CN" and a plain "zh" give zh-Hans.
			bool isTraditional = name.Contains("Hant") || name.EndsWith("TW") || name.EndsWith("HK") || name.EndsWith("MO");
			return isTraditional ? "zh-Hant" : "zh-Hans";
		}

		public static bool IsSupportedSystemLanguage(string systemLanguage)
		{
			// Supported means the code has an entry in SYSTEM_LANGUAGES.
			return GetLanguageType(systemLanguage) != null;
		}

		/// <summary>
		/// 端末の言語の言語キー. Null for a language the game does not have.
		/// </summary>
		public static string GetLanguageType(string systemLanguage)
		{
			LANG_TYPE langType;
			// The null check comes first because Dictionary.TryGetValue throws on a null key. A
			// code with no entry, such as "pt", gives null.
			return systemLanguage != null && SYSTEM_LANGUAGES.TryGetValue(systemLanguage, out langType) ? langType.ToString() : null;
		}

		public static bool IsSupportedLanguageType(string langType)
		{
			// Compares key strings, so "Eng" is supported but the device code "en" is not.
			return LanguagePropList.Exists(props => props.LangType == langType);
		}

		/// <summary>
		/// 言語の表示名 (知らない言語はキーのまま)
		/// </summary>
		public static string GetDisplayLanguage(string langType)
		{
			var props = LanguagePropList.Find(x => x.LangType == langType);
			// An unknown key comes back unchanged as its own display name.
			return props != null ? props.DisplayName : langType;
		}

		/// <summary>
		/// 言語が使うフォントの種類: the east asian languages have their own, the alphabet ones
		/// share Eng's.
		/// </summary>
		public static string GetFontLangType(string langType)
		{
			// For example, "Fre" gives "Eng" while "Kor" stays "Kor".
			return IsAlphabetLanguage(langType) ? LANG_TYPE.Eng.ToString() : langType;
		}

		/// <summary>
		/// 今の表記言語がアルファベットの言語か
		/// </summary>
		public static bool IsAlphabetLanguage()
		{
			// Reads the text language from the preferences on every call.
			return IsAlphabetLanguage(Cute.CustomPreference.GetTextLanguage());
		}

		private static bool IsAlphabetLanguage(string langType)
		{
			// Only Eng, Fre, Ita, Ger and Spa count; Jpn, Kor, Cht, Chs and null do not.
			return langType == LANG_TYPE.Eng.ToString() || langType == LANG_TYPE.Fre.ToString() || langType == LANG_TYPE.Ita.ToString()
				|| langType == LANG_TYPE.Ger.ToString() || langType == LANG_TYPE.Spa.ToString();
		}

		/// <summary>
		/// BBCodeを除いたテキスト
		/// </summary>
		public static string ConvertToWithoutBBCode(string text)
		{
			// Null or empty gives an empty string. Tags such as "[ff0000]Red[-]" lose their
			// brackets, giving "Red", and "[url=x]link[/url]" keeps only "link".
			return string.IsNullOrEmpty(text) ? string.Empty : BBCODE.Replace(text, string.Empty);
		}

		/// <summary>
		/// 行数 (空のテキストは0行)
		/// </summary>
		public static int GetTextLineCount(string text)
		{
			// Splits on '\n' only, so "a\nb" counts 2 and "a\n" also counts 2.
			return string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length;
		}

		/// <summary>
		/// ラベルの幅で折り返したテキスト
		/// </summary>
		public static string GetConvertWrapText(UILabel label, string text)
		{
			string wrapped;
			// The wrapped text comes back through out; whether all of the text fit is not checked
			// here.
			label.Wrap(text, out wrapped);
			return wrapped;
		}

		/// <summary>
		/// カード名をラベルに入れ、収まらない名前は縮めて入れる
		/// </summary>
		public static void SetRepositionNameLabel(UILabel label, string name, bool isBattle)
		{
			label.text = name;
			// ShrinkContent makes NGUI scale the text down to the label's size instead of letting
			// it overflow.
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
		}
	}
}
