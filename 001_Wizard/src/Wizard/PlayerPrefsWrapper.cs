/*
 * Names device-side settings as pairs of a PlayerPrefs key and a default value, and reads or
 * writes them through overloads that the compiler picks by the pair's value type. A Get overload
 * hands the pair's default to PlayerPrefs, so a key never written returns that default. A Set
 * overload stores the new value under the pair's name. Bool pairs and int pairs used through
 * GetBool and SetBool both end up as an int of 0 or 1 in storage, so the two kinds read the same
 * stored data the same way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// 端末保存設定のラッパー
	/// Each key is a pair of the name it is kept under in PlayerPrefs and the value returned while
	/// nothing is kept there yet. The pair's value type decides how it is kept: int, float and
	/// string as themselves, bool as an int of 0 or 1. GetBool and SetBool read and write an int key
	/// as a flag (anything but 0 is true).
	/// </summary>
	public static class PlayerPrefsWrapper
	{
		/// <summary>
		/// FIRST_TIPS_AFTER_ROTATION_USER_FLAG の値
		/// </summary>
		public enum FirstTipsAfterRotationUserFlag
		{
			/// <summary>
			/// Stored through FIRST_TIPS_AFTER_ROTATION_USER_FLAG as its int value; the wrapper
			/// keeps ints, so a caller casts GetValue back to this enum.
			/// </summary>
			NONE = 0,
			/// <summary>
			/// Written as 1; any other stored number still casts to this enum type without error
			/// but matches neither member.
			/// </summary>
			NEW = 1,
		}

		// サウンド
		public static readonly KeyValuePair<string, float> BGM_VOLUME = new KeyValuePair<string, float>("BGM_VOLUME", 1f);
		/// <summary>
		/// Float keys go through GetFloat and SetFloat with nothing clamping them: storing 1.5
		/// reads back as 1.5, and the default 1 comes back only while nothing is stored.
		/// </summary>
		public static readonly KeyValuePair<string, float> SE_VOLUME = new KeyValuePair<string, float>("SE_VOLUME", 1f);
		public static readonly KeyValuePair<string, float> VOICE_VOLUME = new KeyValuePair<string, float>("VOICE_VOLUME", 1f);
		/// <summary>
		/// An int flag with default 0, so GetBool returns false until SetBool(SOUND_MUTE, true)
		/// stores 1.
		/// </summary>
		public static readonly KeyValuePair<string, int> SOUND_MUTE = new KeyValuePair<string, int>("SOUND_MUTE", 0);
		public static readonly KeyValuePair<string, int> PLAY_SOUND_IN_BACKGROUND = new KeyValuePair<string, int>("PLAY_SOUND_IN_BACKGROUND", 0);
		/// <summary>
		/// Unlike the two flags above it defaults to 1, so GetBool returns true while nothing is
		/// stored.
		/// </summary>
		public static readonly KeyValuePair<string, int> MOVIE_SUBTITLES = new KeyValuePair<string, int>("MOVIE_SUBTITLES", 1);
		/// <summary>
		/// A bool pair: GetValue turns its default true into 1 before asking PlayerPrefs, then
		/// compares the result with 0, so it reads true until false is written as 0.
		/// </summary>
		public static readonly KeyValuePair<string, bool> IS_PLAY_STORY_VOICE = new KeyValuePair<string, bool>("IS_PLAY_STORY_VOICE", true);

		// バトル表示・操作
		public static readonly KeyValuePair<string, int> SHOW_BATTLE_EFFECT = new KeyValuePair<string, int>("SHOW_BATTLE_EFFECT", 1);
		/// <summary>
		/// Each display flag from here to SHOW_SIDE_LOG reads true while unset, except
		/// SHOW_OPPONENT_DEFAULT_SKIN and SHOW_PANEL_ALWAYS, whose default is 0.
		/// </summary>
		public static readonly KeyValuePair<string, int> SHOW_LEADER_ANIMATION = new KeyValuePair<string, int>("SHOW_LEADER_ANIMATION", 1);
		public static readonly KeyValuePair<string, int> SHOW_PREDICTION_ICONS = new KeyValuePair<string, int>("SHOW_PREDICTION_ICONS", 1);
		public static readonly KeyValuePair<string, int> SHOW_OPPONENT_EMOTE = new KeyValuePair<string, int>("SHOW_OPPONENT_EMOTE", 1);
		public static readonly KeyValuePair<string, int> SHOW_OPPONENT_DEFAULT_SKIN = new KeyValuePair<string, int>("SHOW_OPPONENT_DEFAULT_SKIN", 0);
		public static readonly KeyValuePair<string, int> SHOW_FOIL_CARD_ANIMATION = new KeyValuePair<string, int>("SHOW_FOIL_CARD_ANIMATION", 1);
		public static readonly KeyValuePair<string, int> SHOW_PANEL_ALWAYS = new KeyValuePair<string, int>("SHOW_PANEL_ALWAYS", 0);
		public static readonly KeyValuePair<string, int> SHOW_SIDE_LOG = new KeyValuePair<string, int>("SHOW_SIDE_LOG", 1);
		/// <summary>
		/// Defaults to 0, so GetBool reads false until it is set.
		/// </summary>
		public static readonly KeyValuePair<string, int> SIMPLE_STAGE = new KeyValuePair<string, int>("SIMPLE_STAGE", 0);
		public static readonly KeyValuePair<string, int> AUTO_MESSAGE = new KeyValuePair<string, int>("AUTO_MESSAGE", 1);
		/// <summary>
		/// CONFIRM_TURN_END and CONFIRM_EVOLVE both default to 1, so GetBool reports true for each
		/// until SetBool writes 0.
		/// </summary>
		public static readonly KeyValuePair<string, int> CONFIRM_TURN_END = new KeyValuePair<string, int>("CONFIRM_TURN_END", 1);
		public static readonly KeyValuePair<string, int> CONFIRM_EVOLVE = new KeyValuePair<string, int>("CONFIRM_EVOLVE", 1);
		public static readonly KeyValuePair<string, int> FIXEDUSE_COST_INFO = new KeyValuePair<string, int>("FIXEDUSE_COST_INFO", 1);
		/// <summary>
		/// Though an int like the flags, nothing limits it to 0 or 1: GetValue returns the stored
		/// number as is, while GetBool would fold any non-zero value into true.
		/// </summary>
		public static readonly KeyValuePair<string, int> BATTLE_DETAIL_PANEL_SIZE = new KeyValuePair<string, int>("BATTLE_DETAIL_PANEL_SIZE", 0);
		public static readonly KeyValuePair<string, int> MOUSE_CONTROL = new KeyValuePair<string, int>("MOUSE_CONTROL", 1);
		/// <summary>
		/// The three mouse shortcut keys default to 0, while MOUSE_CONTROL above defaults to 1.
		/// </summary>
		public static readonly KeyValuePair<string, int> MOUSE_SHORTCUT_PLAY = new KeyValuePair<string, int>("MOUSE_SHORTCUT_PLAY", 0);
		public static readonly KeyValuePair<string, int> MOUSE_SHORTCUT_EVOLUTION = new KeyValuePair<string, int>("MOUSE_SHORTCUT_EVOLUTION", 0);
		public static readonly KeyValuePair<string, int> MOUSE_SHORTCUT_DETAIL = new KeyValuePair<string, int>("MOUSE_SHORTCUT_DETAIL", 0);
		public static readonly KeyValuePair<string, int> KEYBOARD_CONTROL = new KeyValuePair<string, int>("KEYBOARD_CONTROL", 1);
		/// <summary>
		/// Keyboard shortcuts default to 0 and KEYBOARD_CONTROL to 1, the same split as the mouse
		/// keys.
		/// </summary>
		public static readonly KeyValuePair<string, int> KEYBOARD_SHORTCUT_EVOLUTION = new KeyValuePair<string, int>("KEYBOARD_SHORTCUT_EVOLUTION", 0);
		public static readonly KeyValuePair<string, int> KEYBOARD_SHORTCUT_SPACE = new KeyValuePair<string, int>("KEYBOARD_SHORTCUT_SPACE", 0);

		// 端末・通信
		public static readonly KeyValuePair<string, int> FRAMERATE = new KeyValuePair<string, int>("FRAMERATE", 0);
		/// <summary>
		/// GetValue returns 0 until a value is stored; the wrapper does not check the number
		/// against any range.
		/// </summary>
		public static readonly KeyValuePair<string, int> DEVICE_ORIENTATION = new KeyValuePair<string, int>("DEVICE_ORIENTATION", 0);
		public static readonly KeyValuePair<string, int> IS_SELECT_WSS = new KeyValuePair<string, int>("IS_SELECT_WSS", 0);
		/// <summary>
		/// Defaults to 1 while its neighbours default to 0, so GetBool is true while unset.
		/// </summary>
		public static readonly KeyValuePair<string, int> PURCHASE_ALERT = new KeyValuePair<string, int>("PURCHASE_ALERT", 1);
		public static readonly KeyValuePair<string, int> AUTO_CACHE_CLEAR_FLAG = new KeyValuePair<string, int>("AUTO_CACHE_CLEAR_FLAG", 0);
		public static readonly KeyValuePair<string, int> ASSET_FILE_ERROR_LATE = new KeyValuePair<string, int>("ASSET_FILE_ERROR_LATE", 0);
		public static readonly KeyValuePair<string, int> SOCIAL_ACHIEVEMENT_SIGNIN = new KeyValuePair<string, int>("SOCIAL_ACHIEVEMENT_SIGNIN", 0);
		/// <summary>
		/// String keys go through GetString and SetString; the text is stored as given, with no
		/// format check.
		/// </summary>
		public static readonly KeyValuePair<string, string> INSTALL_REGION_CODE = new KeyValuePair<string, string>("INSTALL_REGION_CODE", string.Empty);
		public static readonly KeyValuePair<string, string> CURRENT_REGION_CODE = new KeyValuePair<string, string>("CURRENT_REGION_CODE", string.Empty);
		/// <summary>
		/// The default is built once, when the class is first initialised, from
		/// DateTime.MinValue.ToString(), which formats with the thread's current culture, so its
		/// text can differ between devices with different culture settings.
		/// </summary>
		public static readonly KeyValuePair<string, string> LAST_REPORT_DATETIME = new KeyValuePair<string, string>("LAST_REPORT_DATETIME", DateTime.MinValue.ToString());

		// 録画
		public static readonly KeyValuePair<string, int> VIDEOHOSTING_FLAGS = new KeyValuePair<string, int>("VIDEOHOSTING_FLAGS", 0);
		/// <summary>
		/// A float like the volumes, with the same default of 1 and no clamping.
		/// </summary>
		public static readonly KeyValuePair<string, float> VIDEOHOSTING_MICROPHONE_GAIN = new KeyValuePair<string, float>("VIDEOHOSTING_MICROPHONE_GAIN", 1f);
		/// <summary>
		/// A string read back exactly as it was last stored.
		/// </summary>
		public static readonly KeyValuePair<string, string> VIDEOHOSTING_VERSION = new KeyValuePair<string, string>("VIDEOHOSTING_VERSION", string.Empty);

		// チュートリアル・ヒント
		public static readonly KeyValuePair<string, string> FIRST_TIPS = new KeyValuePair<string, string>("FIRST_TIPS", "0");
		/// <summary>
		/// The default is the enum's NONE cast to int, which is 0.
		/// </summary>
		public static readonly KeyValuePair<string, int> FIRST_TIPS_AFTER_ROTATION_USER_FLAG = new KeyValuePair<string, int>("FIRST_TIPS_AFTER_ROTATION_USER_FLAG", (int)FirstTipsAfterRotationUserFlag.NONE);

		// デッキ選択
		public static readonly KeyValuePair<string, int> LAST_SELECT_DECK_FORMAT = new KeyValuePair<string, int>("LAST_SELECT_DECK_FORMAT", (int)Format.Rotation);
		/// <summary>
		/// Deck id keys default to -1, so a caller can tell an unset key from a stored 0 or any
		/// other non-negative id.
		/// </summary>
		public static readonly KeyValuePair<string, int> LAST_SELECT_DECK_ID_ROTATION = new KeyValuePair<string, int>("LAST_SELECT_DECK_ID_ROTATION", -1);
		public static readonly KeyValuePair<string, int> LAST_SELECT_DECK_ID_UNLIMITED = new KeyValuePair<string, int>("LAST_SELECT_DECK_ID_UNLIMITED", -1);
		public static readonly KeyValuePair<string, int> LAST_SELECT_DECK_ID_PRE_ROTATION = new KeyValuePair<string, int>("LAST_SELECT_DECK_ID_PRE_ROTATION", -1);
		/// <summary>
		/// An int flag with default 0, read through GetBool as false until set.
		/// </summary>
		public static readonly KeyValuePair<string, int> LAST_SELECT_IS_DEFDECK_ROTATION = new KeyValuePair<string, int>("LAST_SELECT_IS_DEFDECK_ROTATION", 0);
		public static readonly KeyValuePair<string, int> LAST_SELECT_IS_DEFDECK_UNLIMITED = new KeyValuePair<string, int>("LAST_SELECT_IS_DEFDECK_UNLIMITED", 0);
		public static readonly KeyValuePair<string, int> LAST_SELECT_IS_BUILD_DECK = new KeyValuePair<string, int>("LAST_SELECT_IS_BUILD_DECK", 0);
		/// <summary>
		/// Defaults to -1 like the deck ids, not to 0 like the flags beside it.
		/// </summary>
		public static readonly KeyValuePair<string, int> LAST_SELECT_STORY_PRE_BUILD_DECK = new KeyValuePair<string, int>("LAST_SELECT_STORY_PRE_BUILD_DECK", -1);
		public static readonly KeyValuePair<string, int> CONVENTION_LAST_SELECT_DECK_ID = new KeyValuePair<string, int>("CONVENTION_LAST_SELECT_DECK_ID", -1);
		/// <summary>
		/// Defaults to 1, so GetBool reads true while unset, unlike
		/// LAST_SELECT_IS_DEFDECK_ROTATION.
		/// </summary>
		public static readonly KeyValuePair<string, int> IS_COPY_SLEEVE_AND_SKIN = new KeyValuePair<string, int>("IS_COPY_SLEEVE_AND_SKIN", 1);
		public static readonly KeyValuePair<string, int> IS_PREMIUM_DECK_EDIT_BY_CODE = new KeyValuePair<string, int>("IS_PREMIUM_DECK_EDIT_BY_CODE", 0);
		/// <summary>
		/// Also defaults to 1, so it reads true until SetBool writes 0.
		/// </summary>
		public static readonly KeyValuePair<string, int> COLOSSEUM_PUBLISHED_SETTING = new KeyValuePair<string, int>("COLOSSEUM_PUBLISHED_SETTING", 1);

		// 前回のバトル
		public static readonly KeyValuePair<string, int> LAST_BATTLE_DECK_ID = new KeyValuePair<string, int>("LAST_BATTLE_DECK_ID", -1);
		/// <summary>
		/// An int flag with default 0, unlike LAST_BATTLE_DECK_ID above, whose unset value is -1.
		/// </summary>
		public static readonly KeyValuePair<string, int> LAST_BATTLE_IS_DEFDECK = new KeyValuePair<string, int>("LAST_BATTLE_IS_DEFDECK", 0);
		/// <summary>
		/// Defaults to 0 rather than -1.
		/// </summary>
		public static readonly KeyValuePair<string, int> LAST_BATTLE_LEADER_ID = new KeyValuePair<string, int>("LAST_BATTLE_LEADER_ID", 0);
		/// <summary>
		/// An id kept as a string, so a caller wanting a number must parse the text GetValue
		/// returns.
		/// </summary>
		public static readonly KeyValuePair<string, string> LAST_BATTLE_DECK_SLEEVE_ID = new KeyValuePair<string, string>("LAST_BATTLE_DECK_SLEEVE_ID", string.Empty);
		/// <summary>
		/// The whole card list is one string value; SetValue overwrites it in one call and GetValue
		/// returns it exactly as stored.
		/// </summary>
		public static readonly KeyValuePair<string, string> LAST_BATTLE_DECK_CARD_LIST = new KeyValuePair<string, string>("LAST_BATTLE_DECK_CARD_LIST", string.Empty);
		/// <summary>
		/// Kept as the int of a Format value; the default is Format.Rotation cast to int, and a
		/// caller casts the read value back.
		/// </summary>
		public static readonly KeyValuePair<string, int> LAST_BATTLE_DECK_FORMAT_FOR_MYPAGE = new KeyValuePair<string, int>("LAST_BATTLE_DECK_FORMAT_FOR_MYPAGE", (int)Format.Rotation);
		/// <summary>
		/// Has the same default as the key above but its own name, so each can be written without
		/// touching the other.
		/// </summary>
		public static readonly KeyValuePair<string, int> LAST_BATTLE_DECK_FORMAT_FOR_SINGLE_RECOVER = new KeyValuePair<string, int>("LAST_BATTLE_DECK_FORMAT_FOR_SINGLE_RECOVER", (int)Format.Rotation);
		/// <summary>
		/// Defaults to 0; GetValue returns whatever number was last stored.
		/// </summary>
		public static readonly KeyValuePair<string, int> BATTLE_WINNER_REWARD_GRADE = new KeyValuePair<string, int>("BATTLE_WINNER_REWARD_GRADE", 0);
		public static readonly KeyValuePair<string, string> BATTLE_WINNER_REWARD_STRING = new KeyValuePair<string, string>("BATTLE_WINNER_REWARD_STRING", string.Empty);
		/// <summary>
		/// Multi-deck room keys come in sets of three, one key per room number from 1 to 3, each
		/// read and written on its own; deck ids default to -1 as elsewhere.
		/// </summary>
		public static readonly KeyValuePair<string, int> LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM1 = new KeyValuePair<string, int>("LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM1", -1);
		public static readonly KeyValuePair<string, int> LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM2 = new KeyValuePair<string, int>("LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM2", -1);
		public static readonly KeyValuePair<string, int> LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM3 = new KeyValuePair<string, int>("LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM3", -1);
		/// <summary>
		/// Enemy class ids default to 0 rather than -1.
		/// </summary>
		public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM1 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM1", 0);
		public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM2 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM2", 0);
		public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM3 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM3", 0);
		/// <summary>
		/// Enemy sleeve ids are strings with default "0", while the skin ids below are ints with
		/// default 0.
		/// </summary>
		public static readonly KeyValuePair<string, string> LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM1 = new KeyValuePair<string, string>("LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM1", "0");
		public static readonly KeyValuePair<string, string> LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM2 = new KeyValuePair<string, string>("LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM2", "0");
		public static readonly KeyValuePair<string, string> LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM3 = new KeyValuePair<string, string>("LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM3", "0");
		/// <summary>
		/// Int skin ids, one key per room, each defaulting to 0.
		/// </summary>
		public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM1 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM1", 0);
		public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM2 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM2", 0);
		public static readonly KeyValuePair<string, int> LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM3 = new KeyValuePair<string, int>("LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM3", 0);

		// ルームマッチ (ルールは RoomConnectController.eRule の値: None = 0, Normal = 1)
		private const int ROOM_RULE_NONE = 0;
		/// <summary>
		/// Private, so outside code sees only the pairs that use it as their default.
		/// </summary>
		private const int ROOM_RULE_NORMAL = 1;
		/// <summary>
		/// Defaults to ROOM_RULE_NORMAL, 1, while the LAST_ROOM_MATCH_RULE keys below default to
		/// ROOM_RULE_NONE, 0.
		/// </summary>
		public static readonly KeyValuePair<string, int> ROOM_MATCH_RULE = new KeyValuePair<string, int>("ROOM_MATCH_RULE", ROOM_RULE_NORMAL);
		public static readonly KeyValuePair<string, int> ROOM_MATCH_FORMAT = new KeyValuePair<string, int>("ROOM_MATCH_FORMAT", (int)Format.Rotation);
		/// <summary>
		/// GetValue returns the empty default until a display id is stored.
		/// </summary>
		public static readonly KeyValuePair<string, string> ROOM_MATCH_DISPLAY_ID = new KeyValuePair<string, string>("ROOM_MATCH_DISPLAY_ID", string.Empty);
		public static readonly KeyValuePair<string, int> ROOM_MATCH_OWNER_IS_FIRST_TURN = new KeyValuePair<string, int>("ROOM_MATCH_OWNER_IS_FIRST_TURN", 0);
		/// <summary>
		/// Emote keys default to -1 like the deck ids, not to 0.
		/// </summary>
		public static readonly KeyValuePair<string, int> ROOM_MATCH_EMOTE_MINE = new KeyValuePair<string, int>("ROOM_MATCH_EMOTE_MINE", -1);
		public static readonly KeyValuePair<string, int> ROOM_MATCH_EMOTE_ENEMY = new KeyValuePair<string, int>("ROOM_MATCH_EMOTE_ENEMY", -1);
		/// <summary>
		/// The enemy relation flags default to 0, so GetBool reads them false while unset.
		/// </summary>
		public static readonly KeyValuePair<string, int> ROOM_MATCH_ENEMY_IS_FRIEND = new KeyValuePair<string, int>("ROOM_MATCH_ENEMY_IS_FRIEND", 0);
		public static readonly KeyValuePair<string, int> ROOM_MATCH_ENEMY_IS_SAME_GUILD = new KeyValuePair<string, int>("ROOM_MATCH_ENEMY_IS_SAME_GUILD", 0);
		public static readonly KeyValuePair<string, int> ROOM_MATCH_ENEMY_IS_JOIN_GUILD = new KeyValuePair<string, int>("ROOM_MATCH_ENEMY_IS_JOIN_GUILD", 0);
		/// <summary>
		/// Both watch permits default to 1, so GetBool reads them true while unset.
		/// </summary>
		public static readonly KeyValuePair<string, int> ROOM_MATCH_FRIEND_WATCH_PERMIT = new KeyValuePair<string, int>("ROOM_MATCH_FRIEND_WATCH_PERMIT", 1);
		public static readonly KeyValuePair<string, int> ROOM_MATCH_GUILD_WATCH_PERMIT = new KeyValuePair<string, int>("ROOM_MATCH_GUILD_WATCH_PERMIT", 1);
		/// <summary>
		/// The default is the two-character text "[]" rather than an empty string; GetValue returns
		/// that text while nothing is stored.
		/// </summary>
		public static readonly KeyValuePair<string, string> ROOM_MATCH_2PICK_DRAFT_MY_SELECT_DECK = new KeyValuePair<string, string>("ROOM_MATCH_2PICK_DRAFT_MY_SELECT_DECK", "[]");
		/// <summary>
		/// Both LAST_ROOM_MATCH_RULE keys default to ROOM_RULE_NONE, 0.
		/// </summary>
		public static readonly KeyValuePair<string, int> LAST_ROOM_MATCH_RULE = new KeyValuePair<string, int>("LAST_ROOM_MATCH_RULE", ROOM_RULE_NONE);
		public static readonly KeyValuePair<string, int> LAST_ROOM_MATCH_RULE_2PICK = new KeyValuePair<string, int>("LAST_ROOM_MATCH_RULE_2PICK", ROOM_RULE_NONE);
		/// <summary>
		/// Defaults to the literal 0 rather than a named rule constant.
		/// </summary>
		public static readonly KeyValuePair<string, int> LAST_ROOM_MATCH_BASE_RULE = new KeyValuePair<string, int>("LAST_ROOM_MATCH_BASE_RULE", 0);

		// ストーリー
		public static readonly KeyValuePair<string, int> LAST_STORY_ID = new KeyValuePair<string, int>("LAST_STORY_ID", 0);
		/// <summary>
		/// Story and section ids default to 0.
		/// </summary>
		public static readonly KeyValuePair<string, int> LAST_STORY_SECTION_ID = new KeyValuePair<string, int>("LAST_STORY_SECTION_ID", 0);
		/// <summary>
		/// An int flag with default 0, so it reads false through GetBool until set.
		/// </summary>
		public static readonly KeyValuePair<string, int> IS_SKIP_CLEARED_STORY_BATTLE = new KeyValuePair<string, int>("IS_SKIP_CLEARED_STORY_BATTLE", 0);
		/// <summary>ストーリーIDを後ろに付けてストーリー毎の敗北数のキーにする</summary>
		public const string STORY_BATTLE_LOSE_COUNT = "STORY_BATTLE_LOSE_COUNT_";

		// ショップ・ホーム・ギルド・ランキング
		public static readonly KeyValuePair<string, bool> CARDPACK_CARD_AUTO_OPEN = new KeyValuePair<string, bool>("CARDPACK_CARD_AUTO_OPEN", false);
		/// <summary>
		/// Last-purchase ids default to 0 rather than -1.
		/// </summary>
		public static readonly KeyValuePair<string, int> LAST_PURCHASE_PACK_ID = new KeyValuePair<string, int>("LAST_PURCHASE_PACK_ID", 0);
		public static readonly KeyValuePair<string, int> LAST_PURCHASE_SLEEVE_SERIES_ID = new KeyValuePair<string, int>("LAST_PURCHASE_SLEEVE_SERIES_ID", 0);
		public static readonly KeyValuePair<string, int> LAST_PURCHASE_DECK_SERIES_ID = new KeyValuePair<string, int>("LAST_PURCHASE_DECK_SERIES_ID", 0);
		public static readonly KeyValuePair<string, int> HOME_CENTER_CARD_INDEX = new KeyValuePair<string, int>("HOME_CENTER_CARD_INDEX", 0);
		/// <summary>
		/// Guild ids default to -1, as the deck ids do.
		/// </summary>
		public static readonly KeyValuePair<string, int> JOINING_GUILD_ID = new KeyValuePair<string, int>("JOINING_GUILD_ID", -1);
		public static readonly KeyValuePair<string, int> READ_LATEST_GUILD_CHAT_MESSAGE_ID = new KeyValuePair<string, int>("READ_LATEST_GUILD_CHAT_MESSAGE_ID", -1);
		/// <summary>
		/// Defaults to 0; the number is stored and returned without any range check.
		/// </summary>
		public static readonly KeyValuePair<string, int> RANKING_START_TYPE = new KeyValuePair<string, int>("RANKING_START_TYPE", 0);

		/// <summary>
		/// Returns key.Value when nothing is stored under key.Key, so changing a pair's default
		/// affects only devices that never stored that key.
		/// </summary>
		public static int GetValue(KeyValuePair<string, int> key)
		{
			return PlayerPrefs.GetInt(key.Key, key.Value);
		}

		/// <summary>
		/// Writes under key.Key and ignores key.Value. Nothing here calls PlayerPrefs.Save, so the
		/// write reaches disk when Unity saves PlayerPrefs, such as on a normal quit.
		/// </summary>
		public static void SetValue(KeyValuePair<string, int> key, int value)
		{
			PlayerPrefs.SetInt(key.Key, value);
		}

		/// <summary>
		/// Works like the int overload, for float pairs.
		/// </summary>
		public static float GetValue(KeyValuePair<string, float> key)
		{
			return PlayerPrefs.GetFloat(key.Key, key.Value);
		}

		public static void SetValue(KeyValuePair<string, float> key, float value)
		{
			PlayerPrefs.SetFloat(key.Key, value);
		}

		/// <summary>
		/// For string pairs; the pair's default, such as "0" for FIRST_TIPS, is returned only while
		/// no value is stored.
		/// </summary>
		public static string GetValue(KeyValuePair<string, string> key)
		{
			return PlayerPrefs.GetString(key.Key, key.Value);
		}

		/// <summary>
		/// Stores the text under the pair's name, replacing any earlier value.
		/// </summary>
		public static void SetValue(KeyValuePair<string, string> key, string value)
		{
			PlayerPrefs.SetString(key.Key, value);
		}

		/// <summary>
		/// Example: a stored 2 reads true and a stored 0 reads false; with nothing stored, a
		/// default of true becomes 1, which reads true.
		/// </summary>
		public static bool GetValue(KeyValuePair<string, bool> key)
		{
			return PlayerPrefs.GetInt(key.Key, key.Value ? 1 : 0) != 0;
		}

		/// <summary>
		/// Writes 1 or 0, the same ints SetBool writes for int keys.
		/// </summary>
		public static void SetValue(KeyValuePair<string, bool> key, bool value)
		{
			PlayerPrefs.SetInt(key.Key, value ? 1 : 0);
		}

		/// <summary>
		/// For int pairs used as flags: any non-zero value, -1 included, reads true, so GetBool on
		/// a key whose default is -1 returns true while it is unset.
		/// </summary>
		public static bool GetBool(KeyValuePair<string, int> key)
		{
			return GetValue(key) != 0;
		}

		/// <summary>
		/// Writes 1 for true and 0 for false through the int SetValue.
		/// </summary>
		public static void SetBool(KeyValuePair<string, int> key, bool value)
		{
			SetValue(key, value ? 1 : 0);
		}
	}
}
