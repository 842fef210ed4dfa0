/*
 * Defines the shared vocabulary of the scenario data: file-name prefixes, and a magic string, key
 * enum and version string for each of the common, swing-background and individual kinds, plus
 * enums that number the fields and choices of each command. Apart from COMMAND_ID, enum values run
 * from 0 in declaration order, and each enum ends with MAX equal to its count of named members.
 * COMMAND_ID and GetCharaSortingLayerName tie one enum to another only by number, so paired enums
 * must keep the same order.
 */
namespace Wizard
{
	/// <summary>
	/// シナリオフォーマットモジュール.
	/// </summary>
	public class ScenarioFormat
	{
		public const string PARAM_PREFIX = "scenario_param_";
		/// <summary>
		/// PARAM_DIFF_PREFIX begins with PARAM_PREFIX, so a test on PARAM_PREFIX alone also matches
		/// diff file names.
		/// </summary>
		public const string PARAM_DIFF_PREFIX = "scenario_param_diff_";
		public const string PARAM_DIFF_EXTENSION = ".csv";
		/// <summary>
		/// This evaluates to "scenario_param_diff_list" at compile time and does not include
		/// PARAM_DIFF_EXTENSION.
		/// </summary>
		public const string PARAM_DIFF_LIST_NAME = PARAM_DIFF_PREFIX + "list";
		public const string TEXT_PREFIX = "scenario_text_";
		public const string MOVIE_SUBTITLES_FILE_PREFIX = "movie_subtitles_";

		/// <summary>
		/// It is grouped with COMMON_KEY and VERSION_COMMON; the swing-background and individual
		/// kinds below follow the same pattern of magic string, key enum and version.
		/// </summary>
		public const string MAGIC_NUMBER_COMMON = "SCENARIO_COMMON_DATA";

		public enum COMMON_KEY
		{
			/// <summary>
			/// ヘッダ takes 0, so the named settings run from 1 to 19 and MAX is 20.
			/// </summary>
			ヘッダ = 0,
			メッセージ_スピード,
			BGM_音量,
			環境音_音量,
			動画_音量,
			BGM_最初から再生_フェードイン時間,
			BGM_途中から再生_フェードイン時間,
			BGM_停止_フェードアウト時間,
			BGM_クロスフェード_フェードアウト時間,
			BGM_クロスフェード_フェードイン時間,
			環境音_再生_フェードイン時間,
			環境音_停止_フェードアウト時間,
			ボイス_停止_フェードアウト時間,
			SE_停止_フェードアウト時間,
			_3Dカメラ_視野,
			_3Dカメラ_ニアクリップ,
			_3Dカメラ_ファークリップ,
			キャラスチルのスケール値,
			キャラスチルの位置オフセットY,
			背景のスケール値,

			MAX,
		}
		public const string VERSION_COMMON = "01_01";

		public const string MAGIC_NUMBER_SWING_BG = "SCENARIO_SWING_BG_DATA";

		public enum SWING_BG_KEY
		{
			ID = 0,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}
		public const string VERSION_SWING_BG = "01_01";

		public const string NONE = "-";
		public const string BG_EFFECT_SCALE = "BG_EFFECT_SCALE";
		public const string CHARA_STILL_SCALE = "CHARA_STILL_SCALE";

		public const string MAGIC_NUMBER_INDIVIDUAL = "SCENARIO_INDIVIDUAL_DATA";

		public enum DEF_GROUP
		{
			/// <summary>
			/// ヘッダ is 0 here as well; DEBUG_SKIP is 16 and MAX is 17.
			/// </summary>
			ヘッダ = 0,
			BGM定義,
			環境音定義,
			ボイスのキューシート定義,
			SEのキューシート定義,
			背景定義,
			キャラ定義,
			Prefab定義,
			背景エフェクト定義,
			キャラエフェクト定義,
			メッセージ定義,
			シナリオ定義,
			シナリオ定義区切り,
			エンディング定義,
			動画定義,
			_3Dオブジェクト定義,
			DEBUG_SKIP,

			MAX,
		}
		public const string VERSION_INDIVIDUAL = "01_04";

		/// <summary>
		/// reserve1, reserve2 and reserve3 hold 21, 23 and 26. Removing any of them would renumber
		/// every later member, for example 強制終了 would move from 32 to 31.
		/// </summary>
		public enum SETTING_TYPE
		{
			BGM_音量 = 0,
			BGM_再生,
			BGM_停止,
			BGM_クロスフェード,
			環境音_音量,
			環境音_再生,
			環境音_停止,
			ボイス,
			SE_再生,
			SE_停止,
			背景,
			キャラ,
			Prefab,
			背景エフェクト,
			キャラエフェクト,
			メッセージ,
			遷移条件,
			フェードイン_黒,
			フェードアウト_黒,
			フェードイン_白,
			フェードアウト_白,
			reserve1,
			エンディング_再生,
			reserve2,
			動画_音量,
			動画_再生,
			reserve3,
			揺れ_背景,
			_3Dカメラ,
			_3Dオブジェクト,
			テキストボックス_表示,
			UI切り替え,
			強制終了,

			MAX,
		}

		/// <summary>
		/// Slots of the scenario command table: each is the SETTING_TYPE number that a scenario row
		/// carries for that command.
		/// </summary>
		public enum COMMAND_ID
		{
			/// <summary>
			/// COMMAND_ID names no member for 21, 23 or 26, so casting those numbers gives unnamed
			/// values.
			/// </summary>
			BGMボリューム = (int)SETTING_TYPE.BGM_音量,
			BGM再生 = (int)SETTING_TYPE.BGM_再生,
			BGM停止 = (int)SETTING_TYPE.BGM_停止,
			BGMクロスフェード = (int)SETTING_TYPE.BGM_クロスフェード,
			環境音ボリューム = (int)SETTING_TYPE.環境音_音量,
			環境音再生 = (int)SETTING_TYPE.環境音_再生,
			環境音停止 = (int)SETTING_TYPE.環境音_停止,
			ボイス = (int)SETTING_TYPE.ボイス,
			SE再生 = (int)SETTING_TYPE.SE_再生,
			SE停止 = (int)SETTING_TYPE.SE_停止,
			背景 = (int)SETTING_TYPE.背景,
			キャラ = (int)SETTING_TYPE.キャラ,
			/// <summary>
			/// These three are linked to SETTING_TYPE only by number: エフェクト takes Prefab's 12,
			/// タグ_バックタッチ_終了_各種 takes 背景エフェクト's 13, and 人数 takes キャラエフェクト's 14.
			/// </summary>
			エフェクト = (int)SETTING_TYPE.Prefab,
			タグ_バックタッチ_終了_各種 = (int)SETTING_TYPE.背景エフェクト,
			人数 = (int)SETTING_TYPE.キャラエフェクト,
			メッセージ = (int)SETTING_TYPE.メッセージ,
			画面遷移条件 = (int)SETTING_TYPE.遷移条件,
			ブラックフェードイン = (int)SETTING_TYPE.フェードイン_黒,
			ブラックフェードアウト = (int)SETTING_TYPE.フェードアウト_黒,
			ホワイトフェードイン = (int)SETTING_TYPE.フェードイン_白,
			ホワイトフェードアウト = (int)SETTING_TYPE.フェードアウト_白,
			エンディング再生 = (int)SETTING_TYPE.エンディング_再生,
			動画ボリューム = (int)SETTING_TYPE.動画_音量,
			動画再生 = (int)SETTING_TYPE.動画_再生,
			ゆれる背景 = (int)SETTING_TYPE.揺れ_背景,
			_3Dカメラ制御 = (int)SETTING_TYPE._3Dカメラ,
			_3Dオブジェクト表示 = (int)SETTING_TYPE._3Dオブジェクト,
			テキストボックス = (int)SETTING_TYPE.テキストボックス_表示,
			UI表示_非表示 = (int)SETTING_TYPE.UI切り替え,
			強制終了 = (int)SETTING_TYPE.強制終了,

			/// <summary>
			/// MAX is 33 while COMMAND_ID names 30 members, so here MAX is not this enum's own
			/// member count.
			/// </summary>
			MAX = (int)SETTING_TYPE.MAX,
		}

		/// <summary>
		/// Each key enum numbers its own fields from 0, so one name has different numbers in
		/// different enums: 実行遅延時間 is 1 here, 3 in BGM_PLAY_KEY and 13 in CHARA_KEY.
		/// </summary>
		public enum BGM_VOLUME_KEY
		{
			音量 = 0,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		public enum BGM_PLAY_KEY
		{
			ID = 0,
			開始位置,
			フェードイン時間,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		public enum BGM_STOP_KEY
		{
			フェードアウト時間 = 0,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		public enum BGM_CROSSFADE_KEY
		{
			ID = 0,
			開始位置,
			フェードアウト時間,
			フェードイン時間,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		public enum ENVSOUND_VOLUME_KEY
		{
			音量 = 0,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		public enum ENVSOUND_PLAY_KEY
		{
			ID = 0,
			開始位置,
			フェードイン時間,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		public enum ENVSOUND_STOP_KEY
		{
			ID = 0,
			フェードアウト時間,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		public enum VOICE_KEY
		{
			ID = 0,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		public enum SE_PLAY_KEY
		{
			ID = 0,
			開始位置,
			フェードイン時間,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		public enum SE_STOP_KEY
		{
			ID = 0,
			フェードアウト時間,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		/// <summary>
		/// R, G and B take 1 to 3, between ID and the delay pair.
		/// </summary>
		public enum BG_KEY
		{
			ID = 0,
			R,
			G,
			B,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		/// <summary>
		/// 位置Z is 14, after 実行遅延時間 at 13, not next to 位置Y at 5. The offsets are 16 to 18 and MAX is
		/// 19, and inserting a member shifts every number after it.
		/// </summary>
		public enum CHARA_KEY
		{
			ID = 0,
			表示,
			有効期間,
			有効期間_時間,
			位置X,
			位置Y,
			前後関係,
			向き,
			スケール,
			表情,
			動き,
			ボイス終了後の表情,
			ボイス終了後の動き,
			実行遅延時間,
			位置Z,
			実行遅延遷移時キャンセル,
			位置オフセットX,
			位置オフセットY,
			位置オフセットZ,

			MAX,
		}

		/// <summary>
		/// The cast goes by number: 中間 (1) gives "Scenario_Chara" and レイヤー3 (5) gives
		/// "Scenario_Chara_Layer3". A value with no name in CHARA_SORTING_LAYER_NAME makes ToString
		/// return its digits, for example "60".
		/// </summary>
		public static string GetCharaSortingLayerName(CHARA_LAYER layer)
		{
			var sortingLayerName =(CHARA_SORTING_LAYER_NAME)layer;
			return sortingLayerName.ToString();
		}

		/// <summary>
		/// reserve1 and reserve2 fill 10 and 11. 位置Z is 15, the offsets are 17 to 19, and MAX is
		/// 20.
		/// </summary>
		public enum PREFAB_KEY
		{
			タイプ = 0,
			ID,
			表示,
			有効期間,
			有効期間_時間,
			位置X,
			位置Y,
			向き,
			スケール,
			キャラ追従,
			reserve1,
			reserve2,
			前後関係,
			実行遅延時間,
			可視,
			位置Z,
			実行遅延遷移時キャンセル,
			位置オフセットX,
			位置オフセットY,
			位置オフセットZ,

			MAX,
		}

		public enum MESSAGE_KEY
		{
			ID = 0,
			内容,
			スピード,

			MAX,
		}

		public enum TRANS_CONDITION_KEY
		{
			条件 = 0,
			条件_時間,

			MAX,
		}

		public enum ENDING_PLAY_KEY
		{
			実行遅延時間 = 0,
			実行遅延遷移時キャンセル,

			MAX,
		}

		public enum MOVIE_VOLUME_KEY
		{
			音量 = 0,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		public enum MOVIE_PLAY_KEY
		{
			ID = 0,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		public enum DIR
		{
			通常 = 0,
			左右反転,

			MAX,
		}

		/// <summary>
		/// ON is 0, so a default or zero value reads as ON; SHOW and SWITCH are numbered the same
		/// way.
		/// </summary>
		public enum VISIBILITY
		{
			ON = 0,
			OFF,

			MAX,
		}

		public enum SHOW
		{
			ON = 0,
			OFF,

			MAX,
		}

		public enum SWITCH
		{
			ON = 0,
			OFF,

			MAX,
		}

		public enum NAME_DISP_POS
		{
			左 = 0,
			中央,
			右,

			MAX,
		}

		public enum DISP_UI_TYPE
		{
			通常 = 0,
			非表示,
			エンディング,
			動画,

			MAX,
		}

		/// <summary>
		/// 前, 中間 and 後 take 0 to 2, and レイヤー1 to レイヤー50 take 3 to 52. MAX is 53, matching the 53
		/// names in CHARA_SORTING_LAYER_NAME one for one.
		/// </summary>
		public enum CHARA_LAYER
		{
			前 = 0,
			中間,
			後,
			レイヤー1,
			レイヤー2,
			レイヤー3,
			レイヤー4,
			レイヤー5,
			レイヤー6,
			レイヤー7,
			レイヤー8,
			レイヤー9,
			レイヤー10,
			レイヤー11,
			レイヤー12,
			レイヤー13,
			レイヤー14,
			レイヤー15,
			レイヤー16,
			レイヤー17,
			レイヤー18,
			レイヤー19,
			レイヤー20,
			レイヤー21,
			レイヤー22,
			レイヤー23,
			レイヤー24,
			レイヤー25,
			レイヤー26,
			レイヤー27,
			レイヤー28,
			レイヤー29,
			レイヤー30,
			レイヤー31,
			レイヤー32,
			レイヤー33,
			レイヤー34,
			レイヤー35,
			レイヤー36,
			レイヤー37,
			レイヤー38,
			レイヤー39,
			レイヤー40,
			レイヤー41,
			レイヤー42,
			レイヤー43,
			レイヤー44,
			レイヤー45,
			レイヤー46,
			レイヤー47,
			レイヤー48,
			レイヤー49,
			レイヤー50,

			MAX,
		}
		public enum CHARA_SORTING_LAYER_NAME
		{
			Scenario_Chara_Front = 0,
			Scenario_Chara,
			Scenario_Chara_Back,
			Scenario_Chara_Layer1,
			Scenario_Chara_Layer2,
			Scenario_Chara_Layer3,
			Scenario_Chara_Layer4,
			Scenario_Chara_Layer5,
			Scenario_Chara_Layer6,
			Scenario_Chara_Layer7,
			Scenario_Chara_Layer8,
			Scenario_Chara_Layer9,
			Scenario_Chara_Layer10,
			Scenario_Chara_Layer11,
			Scenario_Chara_Layer12,
			Scenario_Chara_Layer13,
			Scenario_Chara_Layer14,
			Scenario_Chara_Layer15,
			Scenario_Chara_Layer16,
			Scenario_Chara_Layer17,
			Scenario_Chara_Layer18,
			Scenario_Chara_Layer19,
			Scenario_Chara_Layer20,
			Scenario_Chara_Layer21,
			Scenario_Chara_Layer22,
			Scenario_Chara_Layer23,
			Scenario_Chara_Layer24,
			Scenario_Chara_Layer25,
			Scenario_Chara_Layer26,
			Scenario_Chara_Layer27,
			Scenario_Chara_Layer28,
			Scenario_Chara_Layer29,
			Scenario_Chara_Layer30,
			Scenario_Chara_Layer31,
			Scenario_Chara_Layer32,
			Scenario_Chara_Layer33,
			Scenario_Chara_Layer34,
			Scenario_Chara_Layer35,
			Scenario_Chara_Layer36,
			Scenario_Chara_Layer37,
			Scenario_Chara_Layer38,
			Scenario_Chara_Layer39,
			Scenario_Chara_Layer40,
			Scenario_Chara_Layer41,
			Scenario_Chara_Layer42,
			Scenario_Chara_Layer43,
			Scenario_Chara_Layer44,
			Scenario_Chara_Layer45,
			Scenario_Chara_Layer46,
			Scenario_Chara_Layer47,
			Scenario_Chara_Layer48,
			Scenario_Chara_Layer49,
			Scenario_Chara_Layer50,

			MAX,
		}
		public enum PREFAB_TYPE
		{
			背景エフェクト = 0,
			キャラエフェクト,

			MAX,
		}
		/// <summary>
		/// PREFAB_VALID_PERIOD below has the same numbers but is a separate type, so moving a value
		/// between them needs a cast.
		/// </summary>
		public enum CHARA_VALID_PERIOD
		{
			メッセージが終わるまで = 0,
			次に遷移するまで,

			MAX,
		}
		public enum PREFAB_VALID_PERIOD
		{
			メッセージが終わるまで = 0,
			次に遷移するまで,

			MAX,
		}

		public enum FADEIN_KEY
		{
			時間 = 0,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		public enum FADEOUT_KEY
		{
			時間 = 0,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		public enum CHANGEUI_KEY
		{
			タイプ = 0,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		public enum FORCED_TERMINATION_KEY
		{
			実行遅延時間 = 0,
			実行遅延遷移時キャンセル,

			MAX,
		}

		public enum TRANS_CONDITION
		{
			メッセージ終了後にタップされたら = 0,
			動画再生が終了したら,

			MAX,
		}

		/// <summary>
		/// YES is 0, so a default value means YES.
		/// </summary>
		public enum DELAY_EXEC_CANCEL
		{
			YES = 0,
			NO,

			MAX,
		}

		/// <summary>
		/// The camera has no ID field, so スイッチ takes 0; the delay pair is 10 and 11.
		/// </summary>
		public enum _3DCAMERA_KEY
		{
			スイッチ = 0,
			位置X,
			位置Y,
			位置Z,
			X軸回転,
			Y軸回転,
			Z軸回転,
			視野,
			ニアクリップ,
			ファークリップ,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		public enum _3DOBJECT_KEY
		{
			ID = 0,
			表示,
			可視,
			位置X,
			位置Y,
			位置Z,
			X軸回転,
			Y軸回転,
			Z軸回転,
			スケール,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		public enum TEXTBOX_SHOW_KEY
		{
			表示 = 0,
			実行遅延時間,
			実行遅延遷移時キャンセル,

			MAX,
		}

		/// <summary>
		/// OK is 0, so a default result reads as OK.
		/// </summary>
		public enum CONDITION_RESULT
		{
			OK = 0,
			BAD,

			MAX,
		}
	}
}
