/*
 * Prepares and plays one story scenario screen: on open it waits for loading, downloads any
 * pending temporary voice files, resets its state, builds the summary and scenario from a file
 * name made of the selected section, character, chapter and story type, and then starts the
 * scenario once the view is ready. Each frame the scenario is driven through Update, and it calls
 * back into the public helpers here to place characters, effects, backgrounds, fades and messages.
 * Taps on the background, buttons and dialogs pause, resume or advance it. At the end,
 * ChangeNextScene chooses the next view, may register a chapter clear first, and disposes the
 * scenario when leaving or replaying.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Wizard.BattleMgr;
using Wizard.Dialog.Setting;
using static Wizard.ScenarioFormat;
using Wizard.Title;

namespace Wizard
{
	// シナリオUIクラス
	public class ScenarioUI : UIBase
	{
		////////////////////////////////////////////////////////////
		// 列挙型
		private enum LABELS__LOG_ITEM
		{
			NAME = 0,      // キャラ名
			MESSAGE = 1,      // メッセージ
		}

		private enum OBJS__LOG_ITEM
		{
			LINE = 0,      // 名前の下線
			PLAY_VOICE_BTN = 1,      // 再生ボタンオブジェクト
		}

		////////////////////////////////////////////////////////////
		// 定数

		// セクションIDとキャラクターIDとシナリオの章番号の区切り文字
		private const string SCENARIO_ID_DELIMITER = "_";

		// チュートリアルシナリオのキャラクターID
		private const int TUTORIAL_CHARA_ID = 0;

		// チュートリアルシナリオの章番号
		private const int TUTORIAL_CHAPTER_ID = 0;

		// 背景画像のアスペクト比
		private const float BG_IMAGE_ASPECT = 1.6313213f;

		// 背景エフェクトの大きさ
		private const float BG_EFFECT_WIDTH = 114688.0f;
		/// <summary>
		/// Both effect size constants are divisors in AdjustBgScale, where the chosen background
		/// sprite's pixel rect is divided by them to scale the effect root alongside the
		/// background.
		/// </summary>
		private const float BG_EFFECT_HEIGHT = 69632.0f;

		// 背景エフェクトを強引に位置修正する際の補正値
		public const float BG_EFFECT_POS_OFFSET_Y = -0.0625f;

		// キャラクター立ち絵のサイズ
		private const float CHARA_STILL_WIDTH = 1170.0f;
		/// <summary>
		/// GetCharaStillScale divides by this height or by the width; 1170 / 720 gives 1.625, the
		/// same value as CHARA_STILL_ASPECT.
		/// </summary>
		private const float CHARA_STILL_HEIGHT = 720.0f;

		// キャラクター立ち絵のアスペクト比
		private const float CHARA_STILL_ASPECT = 1.625f;

		// 立ち絵エフェクトを強引に位置修正する際の補正値
		public const float CHARA_STILL_EFFECT_POS_OFFSET_Y = -0.0625f;

		// ボイスのフェードアウト時間
		private const float VOICE_FADEOUT_TIME = 1.0f;

		// SEのフェードアウト時間
		private const float SE_FADEOUT_TIME = 1.0f;

		// 名前テキスト背景の最小の横幅
		private const int MIN_NAME_UNDER_LINE_WIDTH = 200;

		// 名前テキスト背景と名前テキストの横幅の差
		private const int DIFF_NAME_UNDER_LINE_AND_TEXT_WIDTH = 48;

		////////////////////////////////////////////////////////////

		// 名前テキストにボーダーが含まれている時に適用する背景の横幅
		private const int BORDER_NAME_LABEL_WIDTH = 168;

		// メッセージの背景の拡張サイズ
		private const int EXPANSION_MESSAGE_BG_SIZE_Y = 284;

		// メッセージのテキストの拡張位置
		private const int EXPANSION_MESSAGE_LABEL_POS_Y = 180;

		// メッセージのテキストサイズ
		private const int EXPANSION_MESSAGE_LABEL_SIZE_X = 860;
		/// <summary>
		/// The X size is applied only by ExpandMessageWidth, which runs only for English; the Y
		/// size is applied by ExpandMessageHeight for every alphabet language.
		/// </summary>
		private const int EXPANSION_MESSAGE_LABEL_SIZE_Y = 170;

		// 名前の拡張位置
		private const int EXPANSION_NAME_LABEL_POS_X = -481;
		/// <summary>
		/// ExpandMessageWidth writes the X position and ExpandMessageHeight writes the Y position
		/// to the first name tag; both are absolute values, so calling them again on a replayed
		/// Init changes nothing further.
		/// </summary>
		private const int EXPANSION_NAME_LABEL_POS_Y = 220;

		////////////////////////////////////////////////////////////
		// フィールド

		[SerializeField]
		private GameObject m_objRoot = null;               // シナリオのルートオブジェクト（エフェクトとかを管理する親オブジェクト）

		[SerializeField]
		private Camera m_cameraBackUi = null;              // 背景用2Dカメラ

		[SerializeField]
		private Camera _camera3d = null;               // エネミー出現用3Dカメラ

		[SerializeField]
		private Camera _cameraChara = null;               // キャラクター表示用2.5Dカメラ

		[SerializeField]
		private TweenPosition m_tweenPosBg = null;         // 背景シェイク用

		[SerializeField]
		private GameObject m_objColliderBg = null;         // タッチ判定用

		/// <summary>
		/// GetIntervalOnAutoMessageMode returns this value unchanged.
		/// </summary>
		[SerializeField]
		private float m_autoModeWaitTime = 1.0f;           // 自動送りモードの余韻の待ち時間

		/// <summary>
		/// OnAllEnd waits this long before it shows the end icon and lets a background tap leave
		/// the scene.
		/// </summary>
		[SerializeField]
		private float m_endIconWaitTime = 0.4f;            // EndIconがアニメーションし始めてから表示されるまでの待機時間

		[SerializeField]
		private Transform _bgSpriteRootTransform = null;   // 背景用スプライトのルートオブジェクト

		[SerializeField]
		private SpriteRenderer m_spriteBackBg = null;      // 背景_後

		[SerializeField]
		private SpriteRenderer m_spriteFrontBg = null;     // 背景_前

		[SerializeField]
		private SpriteRenderer m_spriteFilter = null;      // 背景_フィルター

		[SerializeField]
		private GameObject m_objCharaRoot = null;          // キャラクターのルートオブジェクト

		[SerializeField]
		private GameObject m_objBgEffectRoot = null;       // 背景エフェクトのルートオブジェクト

		[SerializeField]
		private GameObject m_objCharaEffectRoot = null;    // 立ち絵エフェクトのルートオブジェクト

		[SerializeField]
		private GameObject _obj3dObjectRoot = null;    // エネミー出現演出などオブジェクトのルートオブジェクト

		[SerializeField]
		private GameObject m_objEndingRoot = null;         // エンディング用タイトルのルートオブジェクト

		/// <summary>
		/// Together with the top-right anchor, this defines the game area that ConvAbsolutePos and
		/// GetAbsoluteSize measure in world space.
		/// </summary>
		[SerializeField]
		private Transform m_transAnchorBL = null;          // 左下端のトランスフォーム

		[SerializeField]
		private Transform m_transAnchorTR = null;          // 右上端のトランスフォーム

		[SerializeField]
		private GameObject m_objFadeBlack = null;          // フェード用の黒テクスチャ

		[SerializeField]
		private GameObject m_objFadeWhite = null;          // フェード用の白テクスチャ

		/// <summary>
		/// SetHideUiMode toggles every entry in this list, and it also hides the message label
		/// through its alpha.
		/// </summary>
		[SerializeField]
		private GameObject[] m_objHideUiList = null;       // 非表示UIモード時に非表示にするUIオブジェクトのリスト

		[SerializeField]
		private GameObject[] m_objHideUiListOnEnding = null;   // エンディング表示時に非表示にするUIオブジェクトのリスト

		[SerializeField]
		private GameObject[] m_objHideUiListOnPlayMovie = null;   // 動画再生時に非表示にするUIオブジェクトのリスト

		/// <summary>
		/// SetMessage only ever writes to index 0 of this array and of the label array below, while
		/// ClearMessage deactivates every entry.
		/// </summary>
		[SerializeField]
		private GameObject[] m_objNameTagList = null;      // キャラ名タグ用UIリスト
		[SerializeField]
		private UILabel[] m_labelNameTagList = null;      // キャラ名タグ用UIリスト

		[SerializeField]
		private UILabel m_labelMessage = null;             // メッセージラベル
		[SerializeField]
		private TypewriterEffect m_typewriterMessage = null;      // タイプライター効果

		[SerializeField]
		private GameObject m_objMessageEndIcon = null;     // メッセージ1文の終了を示すアイコン（『▼』のようなアイコン）

		[SerializeField]
		private GameObject m_objScenarioEndIcon = null;    // シナリオ終了を示すアイコン（『おわり』みたいなアイコン）

		[SerializeField]
		private UISprite _spriteTextBoxBg = null;			// テキストボックス背景スプライト

		[SerializeField]
		private GameObject[] _textBoxUiList = null;			// テキストボックス関連オブジェクトのリスト

		[SerializeField]
		private GameObject m_partsLogScrollView = null;    // テキストログ用スクロールビューアイテム

		[SerializeField]
		private GameObject m_partsLogCollider = null;      // テキストログ用スクロールビュー用ふち外をタッチしても反応しないようにするためのコライダー

		[SerializeField]
		private GameObject m_partsLogItem = null;          // テキストログのアイテム

		[SerializeField]
		private GameObject m_objSettingBtn = null;         // 設定ボタン
		[SerializeField]
		private GameObject m_objLogBtn = null;             // ログボタン
		[SerializeField]
		private GameObject m_objSkipBtn = null;            // スキップボタン
		[SerializeField]
		private GameObject m_objSkipMovieBtn = null;       // 動画スキップボタン
		[SerializeField]
		private GameObject m_objHideUiBtn = null;          // 非表示UIモードボタン
		[SerializeField]
		private UILabel m_labelSettingBtn = null;          // 設定ボタンのテキスト
		[SerializeField]
		private UILabel m_labelLogBtn = null;              // ログボタンのテキスト
		[SerializeField]
		private UILabel m_labelSkipBtn = null;             // スキップボタンのテキスト
		[SerializeField]
		private UILabel m_labelAutoMessageState = null;    // 自動送りモード中のテキスト

		////////////////////////////////////////////////////////////

		[SerializeField]
		public float m_thresholdPeakLevelOpenMouth = 0.03f; // 口を開ける分岐とするピークレベル

		[SerializeField]
		public float m_thresholdVoiceVolOpenMouth = 0.3f;   // 口を開ける分岐とするボイスボリューム

		[SerializeField]
		private GameObject m_partsEnding = null;           // エンディング用タイトル

		////////////////////////////////////////////////////////////
		// プロパティ&パブリック変数

		public static bool IsPlayVoice = true;

		////////////////////////////////////////////////////////////
		// プライベート変数

		private static List<string> _temporaryVoiceDownloadList = new List<string>();		// シナリオ会話ボイスのダウンロードリスト
		/// <summary>
		/// Sum of manifestDataSize over _temporaryVoiceDownloadList; it is static and shared with
		/// that list, so it is filled by CreateTemporaryVoiceDownloadList and emptied together with
		/// the list.
		/// </summary>
		private static float _temporaryVoiceDownloadSize = 0.0f;				// シナリオ会話ボイスの合計ダウンロードサイズ

		private ScenarioSummary m_scenarioSummary = null;   // シナリオ概要

		private Scenario m_scenario = null;   // シナリオ

		private bool m_isHideUiMode = false;  // 非表示UIモードかどうかを保持

		/// <summary>
		/// Becomes true only in the delayed callback of OnAllEnd; while true, a background tap
		/// calls ChangeNextScene instead of advancing the scenario.
		/// </summary>
		private bool m_isPossibleTransitNextScene = false;  // 次の画面に遷移可能かどうかを保持

		/// <summary>
		/// Set by SetMessage and cleared by ClearMessage; StartTypewriter only restarts the
		/// typewriter, and only allows the end icon, while this is true.
		/// </summary>
		private bool m_isSetMessage = false;  // メッセージをセットしたかどうかを保持

		/// <summary>
		/// OnEndMessage shows the continue icon only when this is true and the scenario still has
		/// unexecuted data.
		/// </summary>
		private bool m_isDispMessageEndIcon = false;  // メッセージ終了アイコンを表示させてよいかどうかを保持

		/// <summary>
		/// The previous log item, whose underline is turned on when the next item is added, so that
		/// every item except the newest shows a separator.
		/// </summary>
		private NguiObjs m_preMessageObj = null;      // テキストログのアイテムの前回生成に実行されたアイテムへの参照

		/// <summary>
		/// Counts only messages added through SetMessage; the summary entry added by
		/// AddBeforeSummaryToMessageLog is not included. OnClickLogBtn uses this count to decide
		/// the initial scroll position.
		/// </summary>
		private int m_messageCount = 0;      // 現在の経過メッセージ数を保持

		/// <summary>
		/// Static, so it is not reset by InitVariable; once the first-setting dialog has completed,
		/// ChangeNextScene does not show it again during the rest of the process.
		/// </summary>
		private static bool _isFinishFirstSetting = false;					// 初回設定設定完了フラグ

		private EndingTitleUI m_endingObject = null;   // エンディングタイトルのオブジェクト

		/// <summary>
		/// Current display mode; ChangeDispUiType compares against it and uses it to undo the
		/// previous mode before applying the new one.
		/// </summary>
		private DISP_UI_TYPE m_dispUiType;

		private Coroutine m_allEndCoroutine = null;   // シナリオが終端にいってから一定時間待ってから遷移可能になるようにする、
													  // 一定時間を待つコルーチン。
													  // シナリオが終端に行ったかどうかの判定は、動きがあるオブジェクトが動いていない状態か
													  // どうかで行っているが、ある瞬間に動きがある状態に見えるが、動きがない状態になってしまっている
													  // というようなことがあるので、それを回避する措置。

		private bool _isChangingNextViewScene;
		/// <summary>
		/// Set before ClearStory starts so that, when ClearStory calls ChangeNextScene again, the
		/// chapter clear is not requested a second time and the normal transition runs instead.
		/// </summary>
		private bool _isDoneClearedStory;			// ストーリークリア済みフラグ

		////////////////////////////////////////////////////////////
		// メソッド群


		// シナリオボイスの仮再生リストの作成処理
		public static IEnumerator CreateTemporaryVoiceDownloadList(Action onFinish = null)
		{
			// The list and size are static and are reset at the start, so each call rebuilds them
			// from scratch. When voices are off, the method returns with both empty and without
			// showing the loading indicator.
			_temporaryVoiceDownloadList.Clear();
			_temporaryVoiceDownloadSize = 0.0f;

			if (!IsPlayVoice)
			{
				onFinish.Call();
				yield break;
			}

			UIManager uiMgr   = UIManager.GetInstance();
			uiMgr.createInSceneCenterLoading(true, false, true, null);
			var       resMgr  = Toolbox.ResourcesManager;

			// リストを記したファイルのロード
			var paramDiffListLoadInfo = new Tuple<string, ResourcesManager.AssetLoadPathType>(
				"scenario_param_diff_list", ResourcesManager.AssetLoadPathType.StoryParamDiff);
			// The diff list is loaded only to read its text and is released straight away; its
			// content serves as a plain text index of which per-scenario diff files exist.
			var path = resMgr.GetAssetTypePath(
				paramDiffListLoadInfo.first, paramDiffListLoadInfo.second, isScriptableObject: false);
			yield return uiMgr.StartCoroutine(resMgr.LoadAssetAsync(path));
			var paramDiffListTextAsset = resMgr.LoadObject(resMgr.GetAssetTypePath(
				paramDiffListLoadInfo.first, paramDiffListLoadInfo.second)) as TextAsset;
			var paramDiffListText = paramDiffListTextAsset.text;
			resMgr.RemoveAsset(path);

			// テキストが日本語以外で音声が日本語の時には差分リストを空にする
			var strJpn = Global.LANG_TYPE.Jpn.ToString();
			// When the text language is not Japanese but the voice language is, the diff list is
			// treated as empty, so every scenario below resolves to its base param file.
			if (CustomPreference.GetTextLanguage() != strJpn &&
				CustomPreference.GetSoundMovieLanguage() == strJpn)
			{
				paramDiffListText = string.Empty;
			}

			// パスとロードリソースの取得
			Func<AreaSelectUI.StoryType, Tuple<string, ResourcesManager.AssetLoadPathType>> getParamLoadInfo = (storyType) =>
			{

				// Base name example: section 3, character 5, chapter 2 and a story type whose int
				// value is 1 give "3_5_2_1". If "scenario_param_diff_3_5_2_1.csv" appears anywhere
				// in the diff list text, which is a substring test rather than an exact line
				// match, the diff file and its load type are used; otherwise
				// "scenario_param_3_5_2_1" with the StoryParam type is used.
				var fileNameBase     = GetScenarioFileBaseName(AreaSelectUI._selectSectionId, AreaSelectUI._selectCharaId, AreaSelectUI._selectChapter, storyType);
				var aramLoadFileName = "scenario_param_" + fileNameBase;
				var paramDiffLoadFileName = "scenario_param_diff_" + fileNameBase;
				var isParamDiffExist = paramDiffListText.IndexOf(paramDiffLoadFileName + ".csv") >= 0;

				var loadFileName = isParamDiffExist ? paramDiffLoadFileName : aramLoadFileName;
				var assetLoadType = isParamDiffExist ?
					ResourcesManager.AssetLoadPathType.StoryParamDiff : ResourcesManager.AssetLoadPathType.StoryParam;
				
				return new Tuple<string, ResourcesManager.AssetLoadPathType>(loadFileName, assetLoadType);
			};
			// Always holds the selected story type. A second entry, always the after-battle file,
			// is added only outside the tutorial and only when the chapter has a battle.
			var loadInfoList = new List<Tuple<string, ResourcesManager.AssetLoadPathType>>();

			// 戦闘前シナリオパス取得
			loadInfoList.Add(
				getParamLoadInfo(AreaSelectUI._selectStoryType)
			);

			// チュートリアルではない場合、かつ、戦闘後シナリオがある場合
			if (AreaSelectUI._selectSectionId != 0 && AreaSelectUI._isExistStoryBattle)
			{
				// 戦闘後シナリオパス取得
				loadInfoList.Add(
					getParamLoadInfo(AreaSelectUI.StoryType.AfterBattle)
				);
			}

			// パスリスト作成
			var pathList = loadInfoList.Select(loadInfo =>
				{
					return resMgr.GetAssetTypePath(
						loadInfo.first, loadInfo.second, isScriptableObject: false);
				}).ToList();
			// Every param file is loaded as one group and released together by RemoveAssetGroup
			// once the cue sheet names have been read.
			yield return uiMgr.StartCoroutine(resMgr.LoadAssetGroupAsync(pathList));

			// シナリオボイスの仮再生リストの作成
			var cueSheetNameList = new List<string>();
			for (var i = 0; i < loadInfoList.Count; ++i)
			{
				var loadInfo = loadInfoList[i];
				var scenarioFile = resMgr.LoadObject(resMgr.GetAssetTypePath(
					loadInfo.first, loadInfo.second)) as TextAsset;

				// Each CSV row has a setting type in column 0. For message rows, column 1 holds
				// the voice count N, and the next N columns hold cue sheet names. For example,
				// "<message type>,2,a,b" yields a and b. Any non-numeric type or count makes
				// int.Parse throw.
				foreach (ArrayList alLine in Cute.Utility.ConvertCSV(scenarioFile.ToString(), true))
				{
					var data = (string[])alLine.ToArray(typeof(string));
					var j = 0;

					// データの種類が
					// -- メッセージ系ではない場合はスキップする
					if (int.Parse(data[j]) != (int)ScenarioFormat.SETTING_TYPE.メッセージ)
					{
						continue;
					}

					// ボイスキューシート名のリストを取り出す
					var voiceCount = int.Parse(data[++j]);
					for (var voiceIndex = 0; voiceIndex < voiceCount; ++voiceIndex)
					{
						var cueSheetName = data[++j];

						// 仮ボイスのみリストに追加する
						if (IsTemporaryVoice(cueSheetName))
						{
							cueSheetNameList.Add(cueSheetName);
						}
					}
				}
			}

			// 重複要素をなくす
			cueSheetNameList = cueSheetNameList.Distinct().ToList();

			// The distinct names are already copied out, so the scenario text assets are not
			// needed any more.
			resMgr.RemoveAssetGroup(pathList);

			// キューシート名にパスをつけて、ダウンロードが必要なアセットだけ、
			// ダウンロードリストに追加する
			for (var i = 0; i < cueSheetNameList.Count; ++i)
			{
				// Only assets that the manifest knows about and that are flagged for re-download
				// are queued; names without a handle are skipped silently.
				var voicePath = "v/t/" + cueSheetNameList[i] + ".acb";
				var handle = Toolbox.AssetManager.GetAssetHandle(voicePath);

				// マニフェストに存在していて、かつ、キャッシュされていないアセットは、
				// ダウンロード対象にする
				if (handle != null && handle.isReDownloadAsset)
				{
					_temporaryVoiceDownloadList.Add(voicePath);
					_temporaryVoiceDownloadSize += handle.manifestDataSize;
				}
			}

			// onFinish runs before the loading indicator is closed.
			onFinish.Call();

			uiMgr.closeInSceneCenterLoading();
		}

		// シナリオボイスの仮ダウンロードが必要かどうか
		public static bool IsNeedTemporaryVoiceDownload()
		{
			// True only between a CreateTemporaryVoiceDownloadList call that found missing files
			// and the next DownloadTemporaryVoice call.
			return _temporaryVoiceDownloadList.Count > 0;
		}

		// シナリオボイスの仮ダウンロードサイズテキストの取得
		public static string GetTemporaryVoiceDownloadSizeText()
		{
			return AssetManager.GetSuffixByDigit(_temporaryVoiceDownloadSize);
		}

		// シナリオボイスのダウンロード処理
		public static IEnumerator DownloadTemporaryVoice(Action onFinish = null)
		{
			// When nothing is queued, the method ends without invoking onFinish; the callback runs
			// only after a completed download.
			if (!IsNeedTemporaryVoiceDownload())
			{
				yield break;
			}

			yield return UIManager.GetInstance().StartCoroutine(
				Toolbox.ResourcesManager.DownloadAssetGroup(_temporaryVoiceDownloadList));

			// The list is emptied after downloading, so a later Init on this screen skips the
			// download.
			_temporaryVoiceDownloadList.Clear();
			_temporaryVoiceDownloadSize = 0.0f;

			onFinish.Call();
		}

		// 最初らへんの初期化処理
		public override void onFirstStart()
		{
			// Only the first name label is checked; a TrueType label that does not already use the
			// game font is switched to it before the base setup runs.
			if (m_labelNameTagList[0].bitmapFont == null &&
				m_labelNameTagList[0].trueTypeFont != Global.GAME_FONT)
			{
				m_labelNameTagList[0].trueTypeFont = Global.GAME_FONT;
			}

			base.onFirstStart();

			UIEventListener.Get(m_objColliderBg).onClick = OnClickBg;
			UIEventListener.Get(m_objSettingBtn).onClick = OnClickSettingBtn;
			UIEventListener.Get(m_objLogBtn).onClick = OnClickLogBtn;
			UIEventListener.Get(m_objSkipBtn).onClick = OnClickSkipBtn;
			UIEventListener.Get(m_objSkipMovieBtn).onClick = OnClickSkipMovieBtn;
			UIEventListener.Get(m_objHideUiBtn).onClick = OnClickHideUiBtn;

			// 終端に行ったかどうかのコールバックを登録できるようにする
			EventDelegate.Callback callback = OnEndMessage;
			// OnEndMessage is called whenever the typewriter finishes, whether it reached the end
			// naturally or was completed through ShowMessageToLast.
			m_typewriterMessage.onFinished.Add(new EventDelegate(callback));

			SystemText systemText = Data.SystemText;
			m_labelSettingBtn.text = systemText.Get("Scenario_0001");
			m_labelLogBtn.text = systemText.Get("Scenario_0002");
			m_labelSkipBtn.text = systemText.Get("Scenario_0003");
			m_labelAutoMessageState.text = systemText.Get("Scenario_0005");
		}

		protected override void onOpen()
		{
			base.onOpen();
			// Init is restarted on each open, including the replay path in ChangeNextScene, which
			// calls onOpen directly after disposing the scenario.
			StartCoroutine(Init());
		}

		private void SetMessageUIByLanguage()
		{
			// Non-alphabet languages keep the layout from the prefab. English widens and heightens
			// the message area, and other alphabet languages only heighten it.
			if (!Global.IsAlphabetLanguage())
			{
				return;
			}

			var strLanguage = CustomPreference.GetTextLanguage();
			
			// 英語の場合は横幅も拡張する
			if (Global.LANG_TYPE.Eng.ToString() == strLanguage)
			{
				ExpandMessageWidth();
				ExpandMessageHeight();
			}
			else
			{
				ExpandMessageHeight();
			}
		}

		private void ExpandMessageWidth()
		{
			m_labelMessage.width = EXPANSION_MESSAGE_LABEL_SIZE_X;

			var namePosition = m_objNameTagList[0].transform.localPosition;
			namePosition.x = EXPANSION_NAME_LABEL_POS_X;
			m_objNameTagList[0].transform.localPosition = namePosition;
		}

		private void ExpandMessageHeight()
		{
			// メッセージを下げる
			var position = m_labelMessage.transform.localPosition;
			position.y = EXPANSION_MESSAGE_LABEL_POS_Y;
			m_labelMessage.transform.localPosition = position;

			// メッセージのサイズ変更
			m_labelMessage.height = EXPANSION_MESSAGE_LABEL_SIZE_Y;

			// 名前を上げる
			var namePosition = m_objNameTagList[0].transform.localPosition;
			namePosition.y = EXPANSION_NAME_LABEL_POS_Y;
			m_objNameTagList[0].transform.localPosition = namePosition;

			// テキストボックスのサイズ変更
			_spriteTextBoxBg.height = EXPANSION_MESSAGE_BG_SIZE_Y;
		}

		// 初期化処理コルーチン
		private IEnumerator Init()
		{
			// すべての読み込みが完了することを待つ
			while (!Global.IS_LOAD_ALLDONE)
			{
				// The temporary voice download must finish before InitVariable and CreateScenario,
				// so that voice assets are on disk when the scenario starts.
				yield return null;
			}

			// シナリオ会話ボイスのダウンロード
			yield return StartCoroutine(DownloadTemporaryVoice());

			InitVariable();

			// （3Dカメラ）有効にしていたら無効にしておく
			_camera3d.gameObject.SetActive(false);
			_camera3d.transform.localPosition = Vector3.zero;
			_camera3d.transform.localRotation = Quaternion.Euler(Vector3.zero);

			// 立ち絵用のカメラを無効にしておく
			_cameraChara.gameObject.SetActive(false);

			m_objColliderBg.GetComponent<UISprite>().spriteName = null;
			SetHideUiMode(false, false);
			// Forced, because m_dispUiType may already equal 通常 from a previous run; forcing the
			// call still undoes whichever mode was active before.
			ChangeDispUiType(DISP_UI_TYPE.通常, true);
			m_objScenarioEndIcon.SetActive(false);
			ClearMessage();
			SetCameraBgColor(Color.black);
			SetBackBgSprite(null);
			SetFrontBgSprite(null);
			SetFilterSprite(null);
			// A zero-time fade snaps both overlays to transparent, so a fade left at full alpha by
			// a previous run is cleared.
			FadeIn_Black(0);
			FadeIn_White(0);
			StopSwingBg();
			SetActiveTextBox(true);

			// サマリーとシナリオの読み込み
			yield return StartCoroutine(CreateScenario());

			// Must follow CreateScenario because it reads m_scenario.BgList and BgScale.
			// ChangeAutoMessageMode also needs m_scenario to forward the mode, and the summary
			// lookup needs m_scenarioSummary.
			AdjustBgScale();

			// 自動送りモードの切り替え
			ChangeAutoMessageMode();

			AddBeforeSummaryToMessageLog();

			SetMessageUIByLanguage();

			// シーン画面表示可能にすることを通知して、シナリオ処理を開始する
			UIManager.GetInstance().OnReadyViewScene(true, () =>
			{
				// The scenario starts only after UIManager reports that the view can be shown, so
				// nothing is played while the screen is still hidden.
				m_scenario.Start();
			});
		}

		// 変数初期化
		private void InitVariable()
		{
			// Resets every per-run field, including the transition guard and the clear flag, so a
			// replayed scenario behaves like a fresh one; static fields such as
			// _isFinishFirstSetting are kept.
			m_scenario = null;
			m_scenarioSummary = null;
			m_isHideUiMode = false;
			m_isPossibleTransitNextScene = false;
			m_isSetMessage = false;
			m_isDispMessageEndIcon = false;
			m_preMessageObj = null;
			m_messageCount = 0;
			m_endingObject = null;
			m_allEndCoroutine = null;
			_isChangingNextViewScene = false;
			_isDoneClearedStory = false;
		}

		// シナリオ生成処理
		private IEnumerator CreateScenario()
		{
			string fileNameBase = GetScenarioFileBaseName(
				AreaSelectUI._selectSectionId, AreaSelectUI._selectCharaId, AreaSelectUI._selectChapter, AreaSelectUI._selectStoryType);

			m_scenarioSummary = new ScenarioSummary(AreaSelectUI._selectSectionId);
			// Both objects load asynchronously, and the loop below polls once per frame until each
			// reports valid.
			m_scenario = new Scenario(this, fileNameBase);

			// 有効（ロード完了）になるまで待つ
			while (!m_scenarioSummary.IsValid || !m_scenario.IsValid())
			{
				yield return null;
			}
		}

		// ファイル名のベースの指定
		public static string GetScenarioFileBaseName(int sectionId, int charaId, int chapter, AreaSelectUI.StoryType storyType)
		{
			// The tutorial forces character and chapter to the tutorial constants, so
			// "0_0_0_<story type>" is produced for any input. Outside the tutorial, character 0 is
			// replaced by the selected class deck id.
			if (sectionId == 0)
			{
				// チュートリアルセクションのときはチャプター指定の処理をスキップ
				charaId = TUTORIAL_CHARA_ID;
				chapter = TUTORIAL_CHAPTER_ID;
			}
			else
			{
				// 主人公への対応
				if (charaId == 0)
				{
					charaId = AreaSelectUI._selectClassDeckId;
				}
			}
			// Placeholder 2 is the delimiter, so the order is section, character, chapter, story
			// type, e.g. "3_5_2_1".
			return string.Format("{0}{2}{1}{2}{3}{2}{4}",
					sectionId, charaId, SCENARIO_ID_DELIMITER, chapter, (int)storyType);
		}

		// シナリオ破棄
		private void DisposeScenario()
		{
			// Both the summary and the scenario must be non-null here; this is reached only after
			// Init has built them.
			m_scenarioSummary.Dispose();
			m_scenarioSummary = null;
			m_scenario.Dispose();
			m_scenario = null;

			// 1回の再生が終了するたびにキャラクター・背景エフェクト・立ち絵エフェクト・エンディングタイトルを削除する
			NGUITools.DestroyChildren(m_objCharaRoot.transform);
			NGUITools.DestroyChildren(m_objBgEffectRoot.transform);
			NGUITools.DestroyChildren(m_objCharaEffectRoot.transform);
			NGUITools.DestroyChildren(_obj3dObjectRoot.transform);
			NGUITools.DestroyChildren(m_objEndingRoot.transform);

			// ログに存在するアイテムを削除する
			NGUITools.DestroyChildren(m_partsLogScrollView.transform);

			// 終端に行った処理を行うコルーチンが動いていたら停止する
			if (m_allEndCoroutine != null)
			{
				// Stopping the delayed end callback keeps it from setting
				// m_isPossibleTransitNextScene or showing the end icon on the next run.
				StopCoroutine(m_allEndCoroutine);
				m_allEndCoroutine = null;
			}

			// UIのスケールを初期値に戻してく
			_bgSpriteRootTransform.localScale = _bgSpriteRootScale;
			m_objBgEffectRoot.transform.localScale = _bgEffectRootScale;
		}

		// メインの更新処理
		private void Update()
		{
			// Stays null between InitVariable and the end of CreateScenario, and again after
			// DisposeScenario.
			if (m_scenario != null)
			{
				m_scenario.Update();
			}
		}

		// 現在プレイしているシナリオはチュートリアルかどうかを判定する
		private bool IsTutorialScenario()
		{
			return AreaSelectUI._selectSectionId == 0;
		}

		// 現在プレイしているシナリオは戦闘前シナリオかどうかを判定する
		private bool IsBeforeScenario()
		{
			return AreaSelectUI._selectStoryType == AreaSelectUI.StoryType.BeforeBattle;
		}

		// 現在プレイしているシナリオは戦闘後シナリオかどうかを判定する
		private bool IsAfterScenario()
		{
			return AreaSelectUI._selectStoryType == AreaSelectUI.StoryType.AfterBattle;
		}

		// 背景がタップされた時の処理
		private void OnClickBg(GameObject g)
		{
			// A tap first leaves hide-UI mode and resumes; only when the UI is visible does it
			// either leave the scene or advance the scenario.
			if (m_isHideUiMode)
			{
				SetHideUiMode(false);
				m_scenario.SetPause(false);
				return;
			}

			if (m_isPossibleTransitNextScene)
			{
				// 次のシーンへ遷移する
				ChangeNextScene();
			}
			else
			{
				m_scenario.OnClick();
			}
		}

		// 文章が終端に到達した場合に行う処理
		private void OnEndMessage()
		{
			// The typewriter can finish while no scenario exists, for example during ClearMessage
			// in Init before CreateScenario.
			if (m_scenario == null)
				return;

			m_scenario.OnEndMessage();

			if (m_isDispMessageEndIcon && !m_scenario.IsExecutedAllData())
			{
				// シナリオの継続を示すアイコンの表示
				m_objMessageEndIcon.SetActive(true);
			}
		}

		// 設定ボタンがタップされた時の処理
		private void OnClickSettingBtn(GameObject g)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			var uiMgr = UIManager.GetInstance();

			SystemText systemText = Data.SystemText;

			var dialog = uiMgr.createSetting(SettingBase.Type.SCENARIO);

			dialog.SetTitleLabel(systemText.Get("Scenario_0001"));

			// A first-run tutorial only offers a close button; elsewhere the red button returns to
			// AreaSelect, and the deck preparation flag is cleared unless the story battle has
			// already been done.
			if (IsTutorialScenario() && AreaSelectUI.AREASELECT_MODE != AreaSelectUI.AreaSelectMode.TutorialReplay)
			{
				dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			}
			else
			{
				dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_RedBtn);
				dialog.SetButtonText(systemText.Get("Scenario_0008"), systemText.Get("Scenario_0007"));

				dialog.onPushButton2 += () =>
				{
					if (!Data.StoryInfo.IsStoryBattleDone)
					{
						Data.StoryInfo.IsPreBuildDeck = false;
					}

					ChangeNextScene(Se.TYPE.SYS_BTN_CANCEL_TRANS, UIManager.ViewScene.AreaSelect);
				};
			}

			// OnCloseにシナリオ再開処理を登録しておく
			dialog.OnClose += () => m_scenario.SetPause(false);

			// 自動送りモードフラグ更新処理をコールバックに登録しておく
			SettingBase settingBase = dialog.GetComponentInChildren<SettingBase>();
			// Changing the auto-advance setting inside the dialog takes effect immediately through
			// ChangeAutoMessageMode.
			settingBase.FindItem(SettingBase.ID.AUTO_MESSAGE).AddChangeCallback(() => ChangeAutoMessageMode());

			m_scenario.SetPause(true);
		}

		// ログボタンがタップされた時の処理
		private void OnClickLogBtn(GameObject g)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// The log prefab instance under m_partsLogScrollView is cloned for display. Click
			// delegates on UIEventListener are not serialized, so the loop copies each voice
			// button's handler from the original item to the clone at the same index.
			GameObject objView = Instantiate(m_partsLogScrollView);
			UIScrollView uiScrollView = objView.GetComponent<UIScrollView>();

			GameObject objCollider = Instantiate(m_partsLogCollider);
			objCollider.GetComponent<UIDragScrollView>().scrollView = uiScrollView;

			List<Transform> originChildTransList = m_partsLogScrollView.GetComponent<UIGrid>().GetChildList();
			List<Transform> copyChildTransList = objView.GetComponent<UIGrid>().GetChildList();
			for (int i = 0; i < originChildTransList.Count; i++)
			{
				UIEventListener.Get(copyChildTransList[i].GetComponent<NguiObjs>().objs[(int)OBJS__LOG_ITEM.PLAY_VOICE_BTN]).onClick =
					UIEventListener.Get(originChildTransList[i].GetComponent<NguiObjs>().objs[(int)OBJS__LOG_ITEM.PLAY_VOICE_BTN]).onClick;
			}

			SystemText systemText = Data.SystemText;

			// uiScrollView.verticalScrollBar.value がfloat値、0〜1まで値を持つので、0が上部、1が下部のシーク値でスクロールバーにアタッチする
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(systemText.Get("Scenario_0002"));
			dialog.SetObj(objView);
			dialog.SetObj(objCollider);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			dialog.AddVScrollBar(uiScrollView);

			// OnCloseにシナリオ再開処理を登録しておく
			dialog.OnClose += () =>
			{
				m_scenario.StopLogVoice();
				m_scenario.SetPause(false);
			};

			// スクロールビューからはみ出ている要素がある場合とない場合で初期表示位置を変える
			UIGrid uiGrid = objView.GetComponent<UIGrid>();
			// Example: a cell height of 100, 8 messages and a 600-high panel give 800 > 600, so
			// the list is repositioned and scrolled to the bottom; with 5 messages, 500 fits and
			// the top is shown.
			if (uiGrid.cellHeight * m_messageCount > uiScrollView.panel.height)
			{
				uiGrid.Reposition();
				// 一番下がわにデフォルト表示として、いくようにする
				uiScrollView.verticalScrollBar.value = 1.0f;
			}
			else
			{
				// 一番上を表示する
				uiScrollView.verticalScrollBar.value = 0.0f;
			}

			m_scenario.SetPause(true);
		}

		// スキップボタンがタップされた時の処理
		private void OnClickSkipBtn(GameObject g)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			bool isTutorial = IsTutorialScenario();
			// In the tutorial, the summary is keyed by character 0 with the story type value as
			// the chapter; elsewhere the selected character and chapter are used. The after-battle
			// summary is shown only for non-tutorial after-battle scenarios.
			int chapter = isTutorial ? (int)AreaSelectUI._selectStoryType : AreaSelectUI._selectChapter;
			int charaId = isTutorial ? 0 : AreaSelectUI._selectCharaId;
			ScenarioSummary.Data data = m_scenarioSummary.GetData(charaId, chapter);

			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);

			dialog.SetTitleLabel(data.Title);
			dialog.SetText(!isTutorial && !IsBeforeScenario() ? data.AfterSummary : data.BeforeSummary);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(Data.SystemText.Get("Scenario_0004"));

			// ダイアログの四角形コライダーにアタッチされているResponder.cs内でSEが鳴らされ
			// ないように設定する
			dialog.ClickSe_Btn1 = Se.TYPE.NONE;

			dialog.onPushButton1 += () =>
			{
				ChangeNextScene(Se.TYPE.SYS_BTN_DECIDE_TRANS);
			};

			// OnCloseにシナリオ再開処理を登録しておく
			dialog.OnClose += () => m_scenario.SetPause(false);

			m_scenario.SetPause(true);
		}

		// 遷移先のシーンを決める
		public void ChangeNextScene(Se.TYPE se = Se.TYPE.SYS_BTN_DECIDE_TRANS, UIManager.ViewScene nextScene = UIManager.ViewScene.None)
		{
			// Blocks repeated taps once a transition has begun; InitVariable clears the flag again
			// on replay.
			if (_isChangingNextViewScene)
			{
				return;
			}

			// End is called before both early returns, so the re-entries from the first-setting
			// callback and from ClearStory call it again.
			m_scenario.End();

			UIManager uiMgr = UIManager.GetInstance();

			// 初回設定設定がまだの場合は、初回設定設定を表示する
			if ((IsTutorialScenario() && Data.Load.data.user_tutorial.tutorial_step == 1) && !_isFinishFirstSetting)
			{
				uiMgr.CreateFirstSetting(() =>
				{
					_isFinishFirstSetting = true;
					ChangeNextScene(se, nextScene);
				});

				return;
			}

			if (!IsTutorialScenario())
			{
				// 未クリアのチャプターで、戦闘が無い、または戦闘をスキップした場合は
				// チャプタークリアの登録を行う
				var isStory = _isDoneClearedStory;
				// isStory is true only when the clear has not yet been requested in this run and
				// the chapter status is NotCleared.
				isStory = isStory ? false : AreaSelectUtility.GetChapterClearStatus(
						AreaSelectUI.SelectStoryClassId, AreaSelectUI._selectChapter) == AreaSelectUI.ChapterClearStatus.NotCleared;

				var isNotExistBattle = !AreaSelectUI._isExistStoryBattle;
				var isSkipBattle =
					AreaSelectUI._isExistStoryBattle && AreaSelectUI._isUsingBattleSkip && IsAfterScenario();
				// A clear is requested when there is no battle, or when the battle exists, was
				// skipped, and the after-battle scenario is playing. The request is not made when
				// the caller passes an explicit scene, such as the settings dialog's return to
				// AreaSelect.
				var canRequestStoryChapterClear = isStory && (isNotExistBattle || isSkipBattle);

				if (canRequestStoryChapterClear && nextScene == UIManager.ViewScene.None)
				{
					Data.StoryInfo.IsPreBuildDeck = false;
					AreaSelectUI.LastBattleIsPreBuildDeck = false;

					_isDoneClearedStory = true;
					
					// チャプタークリア登録の通信後に、バーンアニメを出力して、シーン遷移させる
					StartCoroutine(ClearStory(isSkipBattle));

					return;
				}
			}

			_isChangingNextViewScene = true;

			// シーン遷移情報を作る
			UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
			if (nextScene == UIManager.ViewScene.None)
			{
				// GetNextScene can change AreaSelectUI state, such as the story type or story
				// parameters, and it can install a battle manager, so it runs only once the
				// transition is committed.
				nextScene = GetNextScene(param);
			}

			// ホームチュートリアル終了時は、事前ダウンロードが必要な場合はダウンロードを行う
			if (IsTutorialScenario() && Data.Load.data.user_tutorial.tutorial_step == 31 && AreaSelectUI.AREASELECT_MODE != AreaSelectUI.AreaSelectMode.TutorialReplay)
			{
				var assetDownloader = new ResourceDownloader(uiMgr);
				var downloadList = assetDownloader.CalculatePredownloadList();
				if (downloadList.Count > 0)
				{
					uiMgr.CreatFadeClose(() =>
					{
						gameObject.SetActive(false);
						assetDownloader.DownloadAssetList(nextScene);
					});
				}
				else
				{
					// ＵＩアセット置き換えが発生する場合、かつＵＩアセット破棄を抑制するとき、
					// ＵＩアセット単位のロード、アンロードが発生してしまうためそれを回避する
					param.IsDestroy_CurrentView = false;
					uiMgr.ChangeViewScene(nextScene, param);
					uiMgr.Force_Increment_LockCountChangeView();
				}
			}
			// ＵＩアセット置き換えが発生する場合、かつＵＩアセット破棄を抑制するとき、
			// ＵＩアセット単位のロード、アンロードが発生してしまうためそれを回避する
			else if (nextScene != UIManager.ViewScene.Scenario)
			{
				param.IsDestroy_CurrentView = false;
				uiMgr.ChangeViewScene(nextScene, param);
				uiMgr.Force_Increment_LockCountChangeView();
			}
			else
			{
				// フェードを挟んで再開
				uiMgr.CreatFadeClose(() =>
				{
					DisposeScenario();
					onOpen();
				});
			}

			SoundMgr sound = GameMgr.GetIns().GetSoundMgr();

			// BGMを停止
			if (nextScene != UIManager.ViewScene.Scenario)
			{
				// The 2 second BGM fade controls when cleanup happens: the scenario is disposed
				// and the view destroyed only after the music has stopped.
				sound.StopBGM(() =>
				{
					DisposeScenario();
					uiMgr.DestroyView(UIManager.ViewScene.Scenario);
					uiMgr.AssetBundleLeaveRemove(nextScene);

					// ＵＩアセット置き換えが発生する場合、かつＵＩアセット破棄を抑制するとき、
					// ＵＩアセット単位のロード、アンロードが発生してしまうためそれを回避する
					uiMgr.Force_Decrement_LockCountChangeView();
				}, 2.0f);
			}
			// 続けてシナリオを再生する場合もBGMは停止する
			else
			{
				sound.StopBGM(null,2.0f);
			}

			// ボイスを停止
			sound.StopVoiceAll(VOICE_FADEOUT_TIME);
			sound.StopSeAll(SE_FADEOUT_TIME);

			// シーン遷移と同時に鳴らすSEがある場合
			if (se != Se.TYPE.NONE)
			{
				sound.PlaySe(se);
			}
		}

		private void GetNextSceneByTutorialStep(int tutorialStep, ref UIManager.ChangeViewSceneParam param, ref UIManager.ViewScene nextScene)
		{
			var uiMgr = UIManager.GetInstance();

			// Steps not listed here leave nextScene at its initial None. Step 21 only sets a scene
			// during tutorial replay.
			switch (tutorialStep)
			{
				// 導入ストーリー
				case 1:
					// With battle skip, the tutorial battle is not created and AreaSelect follows;
					// otherwise a tutorial battle manager is installed before the Battle scene
					// loads.
					if (AreaSelectUI._isUsingBattleSkip)
                    {
                        nextScene = UIManager.ViewScene.AreaSelect;
					}
					else
                    {
						param.IsShow_CardIntroduction = true;
						GameMgr.GetIns().SetBattleMgr(new Wizard.Battle.Tutorial.Tutorial1BattleMgr(
							new Wizard.BattleMgr.StandardTutorialBattleMgrContentsCreator(
								new Wizard.Battle.Recovery.NullRecoveryRecordManager())));
						nextScene = UIManager.ViewScene.Battle;
					}
					break;

				// DUEL導入ストーリー
				case 11:
					if (AreaSelectUI._isUsingBattleSkip)
					{
                        nextScene = UIManager.ViewScene.AreaSelect;
					}
					else
					{
                        param.IsShow_CardIntroduction = true;
						GameMgr.GetIns().SetBattleMgr(new Wizard.Battle.Tutorial.Tutorial2BattleMgr(
							new Wizard.BattleMgr.MidBattleTutorialBattleMgrContentsCreator(
								new Wizard.Battle.Recovery.NullRecoveryRecordManager())));
						nextScene = UIManager.ViewScene.Battle;
					}

					break;

                case 21:
                    if (AreaSelectUI.AREASELECT_MODE == AreaSelectUI.AreaSelectMode.TutorialReplay)
                    {
						nextScene = UIManager.ViewScene.AreaSelect;
					}

					break;

				// ホームチュートリアル終了
				case 31:
					// Story parameters and the cached AreaSelect view are cleared before leaving
					// the home tutorial; the next view depends on whether login bonus data exists.
					AreaSelectUI.ResetStoryParameters();
					uiMgr.DestroyView(UIManager.ViewScene.AreaSelect);
                    uiMgr.setAssetBundleEnd(false);
					
					// ログインボーナスが取得可能かどうか判定する
					nextScene = !Data.Load.data.IsExistLoginBonusData() ?
						UIManager.ViewScene.MyPage : UIManager.ViewScene.LoginBonus;
					break;
			}

		}

		private UIManager.ViewScene GetNextScene(UIManager.ChangeViewSceneParam param)
		{
			UIManager.ViewScene nextScene = UIManager.ViewScene.None;

			if (IsTutorialScenario())
			{
				if (AreaSelectUI.AREASELECT_MODE == AreaSelectUI.AreaSelectMode.TutorialReplay)
				{
					// Replay mode follows the replay step rather than the player's real tutorial
					// step, so replaying does not depend on actual progress.
					GetNextSceneByTutorialStep((int)Data.Load.data.user_tutorial.tutorial_replay_step,	ref param, ref nextScene);
				}
				else
				{
					GetNextSceneByTutorialStep((int)Data.Load.data.user_tutorial.tutorial_step, ref param, ref nextScene);
				}

			}
			else if (IsBeforeScenario())
			{
				if (!AreaSelectUI._isExistStoryBattle)
                {
					nextScene = GetNextScene_ScenarioAfterBattle();
				}
				else
				{
					// 戦闘シーンがあるとき
					if (AreaSelectUI._isUsingBattleSkip)
					{
						// 戦闘シーンをスキップのときには、戦闘後シナリオに遷移させる

						// 選択している戦闘後シナリオタイプに設定しておく
						AreaSelectUI._selectStoryType = AreaSelectUI.StoryType.AfterBattle;

						nextScene = UIManager.ViewScene.Scenario;
					}
					else
					{
						// 戦闘シーンをロードしておく
						param.IsShow_CardIntroduction = true;

						nextScene = UIManager.ViewScene.Battle;

						// クラスのチュートリアルのときのみ特殊な作りのため、ここで戦闘のインスタンスを生成
						if (AreaSelectUI.IsClassTutorial)
                        {
							BattleMgrBase battleMgr = null;
							var mgrCreator = new MidBattleTutorialBattleMgrContentsCreator(
								new Wizard.Battle.Recovery.NullRecoveryRecordManager());
                            // Each listed class maps to its own story tutorial battle manager
                            // sharing one contents creator. A class id matching no case leaves
                            // battleMgr null, and that null is what SetBattleMgr receives.
                            switch ((CardBasePrm.ClanType)AreaSelectUI.SelectStoryClassId)
                            {
								case CardBasePrm.ClanType.MIN:
									battleMgr = new Wizard.Battle.Tutorial.StoryTutorialElfBattleMgr(mgrCreator);
									break;
								case CardBasePrm.ClanType.ROYAL:
									battleMgr = new Wizard.Battle.Tutorial.StoryTutorialRoyalBattleMgr(mgrCreator);
									break;
								case CardBasePrm.ClanType.WITCH:
									battleMgr = new Wizard.Battle.Tutorial.StoryTutorialWitchBattleMgr(mgrCreator);
									break;
								case CardBasePrm.ClanType.DRAGON:
									battleMgr = new Wizard.Battle.Tutorial.StoryTutorialDragonBattleMgr(mgrCreator);
									break;
								case CardBasePrm.ClanType.NECRO:
									battleMgr = new Wizard.Battle.Tutorial.StoryTutorialNecromancerBattleMgr(mgrCreator);
									break;
								case CardBasePrm.ClanType.VAMPIRE:
									battleMgr = new Wizard.Battle.Tutorial.StoryTutorialVampireBattleMgr(mgrCreator);
									break;
								case CardBasePrm.ClanType.BISHOP:
									battleMgr = new Wizard.Battle.Tutorial.StoryTutorialBishopBattleMgr(mgrCreator);
									break;
								case CardBasePrm.ClanType.NEMESIS:
									battleMgr = new Wizard.Battle.Tutorial.StoryTutorialNemesisBattleMgr(mgrCreator);
									break;
							}
							GameMgr.GetIns().SetBattleMgr(battleMgr);
						}
					}
				}
			}
			else
			{
				nextScene = GetNextScene_ScenarioAfterBattle();
			}

			// 遷移先にクラス（主人公）選択画面がくる場合は、
			// ここで主人公の作成直後にバトルを開始するようなものではないため、編成部隊は
			// リセットする
			if (nextScene == UIManager.ViewScene.ClassSelectionPage)
			{
				Data.StoryInfo.IsPreBuildDeck = false;
			}

			return nextScene;
		}

		// 戦闘後シナリオ終了時の次遷移先を取得する
		private UIManager.ViewScene GetNextScene_ScenarioAfterBattle()
		{
			var nextScene = UIManager.ViewScene.None;

			// クリア文章IDがある場合、もしくは、次章が存在しない場合は、
			// 地図セレクト画面・主人公セレクト画面に遷移させる
			if (AreaSelectUI.CheckValidClearTextID() || AreaSelectUI._nextChapter == 0)
			{
				// 地図セレクト画面に遷移
				if (AreaSelectUI._selectCharaId == 0)
				{
					nextScene = UIManager.ViewScene.StorySelectPage;
				}
				// 主人公セレクト画面に遷移
				else
				{
					ClassSelectionPage.Mode = ClassSelectionPage.eMode.StorySelect;
					nextScene = UIManager.ViewScene.ClassSelectionPage;
				}

				// クリア文章IDがある場合には、クリアポップアップを表示するようにフラグをセットしておく
				AreaSelectUI._isReqChapterClearPopup = AreaSelectUI.CheckValidClearTextID();

				// 終了したチャプター情報を破棄する
				AreaSelectUI.ResetStoryParameters();

				// 主人公クラスストーリーのストーリークリア数を破棄する
				AreaSelectUI.ClearClassChapterNum();
			}
			// 次章がある場合は、再度地図セレクト画面に遷移させる
			else
			{
				// The character id is saved before the reset and written back afterwards; every
				// other story parameter is left reset for AreaSelect to fill in.
				var charaId = AreaSelectUI._selectCharaId;
				AreaSelectUI.ResetStoryParameters();
				// 次章がある場合はキャラクターIDだけ復元して再度地図セレクト画面（AreaSelect に遷移させる）
				AreaSelectUI._selectCharaId = charaId;

				// 次章の情報は自動で設定してくれる
				nextScene = UIManager.ViewScene.AreaSelect;
			}

			return nextScene;
		}

		// ストーリークリア処理
		private IEnumerator ClearStory(bool hasSkippedBattleInStory)
		{
			SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
            var fadeoutTime = 1.0f;

			// All sound fades out over one second before the clear request, and the decide sound
			// is played afterwards.
			soundMgr.StopBGM(null,fadeoutTime);
			soundMgr.StopVoiceAll(fadeoutTime);
			soundMgr.StopSeAll(fadeoutTime);

			soundMgr.PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			
			// チャプタークリア通信
			var reporter = new StoryResultReporter();
			reporter.Report(true);

			// そのチャプタークリア通信はしっかり通信が通った後に処理したいため、通信の終わりを待つ
			while (!reporter.IsEnd)
            {
				yield return null;
            }

			reporter.Destroy();

			// 戦闘をスキップする場合はバーンアニメとバーン関係のデータリクエストをスキップする
			if (!hasSkippedBattleInStory)
			{
				var resultControl = new BattleResultNewControl();

				// 戦闘シーンが無いストーリの場合は、クリアの結果を見せてから
				// 次の画面遷移をする
				var resultAnimationAgent = new NoBattleStoryResultAnimationAgent();
				yield return StartCoroutine(resultAnimationAgent.RunUI(resultControl, null, true));
			}

			// 次画面遷移
			ChangeNextScene(Se.TYPE.SYS_BTN_DECIDE_TRANS);
		}

		// 動画スキップボタンがタップされた時の処理
		private void OnClickSkipMovieBtn(GameObject g)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			m_scenario.SkipMovie();
		}

		// 非表示UIモードボタンがタップされた時の処理
		private void OnClickHideUiBtn(GameObject g)
		{
			SetHideUiMode(true);
			m_scenario.SetPause(true);
		}

		// 自動送りモードの切り替え
		private void ChangeAutoMessageMode()
		{
			// Reads the stored preference each time; the label is shown or hidden even when the
			// scenario does not exist yet, and the mode is forwarded only when it does.
			bool isAutoMessageMode = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.AUTO_MESSAGE);
			m_labelAutoMessageState.gameObject.SetActive(isAutoMessageMode);

			if (m_scenario != null)
			{
				m_scenario.SetAutoMessageMode(isAutoMessageMode);
			}
		}

		// 非表示UIモードのオン/オフ
		private void SetHideUiMode(bool isHideUiMode, bool isPlaySe = true)
		{
			if (isPlaySe)
			{
				// Hiding plays the arrow-off sound and showing plays the arrow-on sound; Init and
				// ChangeDispUiType pass false to stay silent.
				GameMgr.GetIns().GetSoundMgr().PlaySe(isHideUiMode ? Se.TYPE.SCENARIO_ARROW_OFF : Se.TYPE.SCENARIO_ARROW_ON);
			}

			m_isHideUiMode = isHideUiMode;
			bool isDispUi = !isHideUiMode;

			for (int i = 0; i < m_objHideUiList.Length; i++)
			{
				m_objHideUiList[i].SetActive(isDispUi);
			}

			// The message label is faded through its alpha instead of being deactivated, so the
			// typewriter state is kept while hidden.
			m_labelMessage.alpha = isDispUi ? 1.0f : 0.0f;
		}

		// シナリオ用ui管理オブジェクトを返す
		public GameObject GetRootObj()
		{
			return m_objRoot;
		}

		// キャラクターの登場
		public GameObject AddCharaPrefab(GameObject prefab)
		{
			return NGUITools.AddChild(m_objCharaRoot, prefab);
		}

		// 背景エフェクトの登場
		public GameObject AddBgEffectPrefab(GameObject prefab)
		{
			return NGUITools.AddChild(m_objBgEffectRoot, prefab);
		}

		// 立ち絵エフェクトの登場
		public GameObject AddCharaEffectPrefab(GameObject prefab)
		{
			return NGUITools.AddChild(m_objCharaEffectRoot, prefab);
		}

		// エネミー出現演出オブジェクトの登場
		public GameObject Add3dObjectPrefab(GameObject prefab)
		{
			// 3Dカメラのレイヤーに合わせる
			GameObject objStrage = NGUITools.AddChild(_obj3dObjectRoot, prefab);
			// Prefab objects keep their own layer when added, so the new object is moved to the 3D
			// camera's layer so that camera renders it.
			objStrage.SetLayer(_camera3d.gameObject.layer);
			return objStrage;
		}
							
		// キャラクターを表示しているオブジェクトのレイヤを設定する
		public void SetCharaLayer(int layer)
		{
			// Only existing children are changed; characters added later keep the layer their
			// prefab had.
			foreach(Transform childTran in m_objCharaRoot.transform)
			{
				childTran.gameObject.SetLayer(layer);
			}		
		}

		// 立ち絵エフェクトを表示しているオブジェクトのレイヤを設定する
		public void SetCharaEffectLayer(int layer)
		{
			foreach (Transform childTran in m_objCharaEffectRoot.transform)
			{
				childTran.gameObject.SetLayer(layer);
			}
		}

		// カメラの背景色を設定
		public void SetCameraBgColor(Color color)
		{
			m_cameraBackUi.backgroundColor = color;
		}

		// カメラの背景色を取得
		public Color GetCamraBgColor()
		{
			return m_cameraBackUi.backgroundColor;
		}

		// 背景表示用カメラを取得
		public Camera GetBackUiCamera()
		{
			return m_cameraBackUi;
		}

		// 3Dカメラを取得
		public Camera Get3dCamera()
		{
			return _camera3d;
		}
		
		// 立ち絵用カメラを取得
		public Camera GetCharaCamera()
		{
			return _cameraChara;
		}

		// 背景画像（後）の設定
		public void SetBackBgSprite(Sprite sprite)
		{
			m_spriteBackBg.sprite = sprite;
		}

		// 背景画像（前）の設定
		public void SetFrontBgSprite(Sprite sprite)
		{
			m_spriteFrontBg.sprite = sprite;
		}

		// フィルター画像の設定
		public void SetFilterSprite(Sprite sprite)
		{
			m_spriteFilter.sprite = sprite;
		}

		// 背景スプライト・背景エフェクトのルートのスケールの初期値
		// シナリオ破棄時にスケールを元に戻すために保持する
		private Vector3 _bgSpriteRootScale;
		private Vector3 _bgEffectRootScale;


		// 背景スプライトのスケール調整
		public void AdjustBgScale()
		{
			// The current scales are saved before they are changed so DisposeScenario can restore
			// them, even when no sprite is found and the method returns early.
			_bgSpriteRootScale	= _bgSpriteRootTransform.localScale;
			_bgEffectRootScale	= m_objBgEffectRoot.transform.localScale;


			// 最初に見つかった背景画像からスケール値を計算する
			Sprite sprite = null;
			// The first dictionary entry holding any sprite is used, preferring back, then front,
			// then filter within that entry; later entries are not checked.
			foreach (var kvp in m_scenario.BgList)
			{
				var bg = kvp.Value;

				if (bg.BackSprite != null)
				{
					sprite = bg.BackSprite;
					break;
				}
				else if (bg.FrontSprite != null)
				{
					sprite = bg.FrontSprite;
					break;
				}
				else if (bg.FilterSprite != null)
				{
					sprite = bg.FilterSprite;
					break;
				}
			}

			if (sprite == null)
			{
				return;
			}

			var spriteRenderer = m_spriteBackBg;
			// The back renderer is borrowed only to read the sprite's bounds and is cleared at the
			// end of the method.
			spriteRenderer.sprite = sprite;

			// 背景エフェクトのルートオブジェクトのスケールも調整
			Vector3 calucScale;

			var gameAspect = (float)Screen.width / Screen.height;

			var diffScaleX = 1.0f;
			var diffScaleY = 1.0f;

			// ゲームのアスペクト比 < 背景画像のアスペクト比の場合
			// → 高さに合わせる
			if (gameAspect < BG_IMAGE_ASPECT)
			{
				diffScaleY = m_cameraBackUi.orthographicSize * 2;
				diffScaleX = diffScaleY * BG_IMAGE_ASPECT;
			}
			// ゲームのアスペクト比 >= 背景画像のアスペクト比の場合
			// → 横幅に合わせる
			else
			{
				diffScaleX = m_cameraBackUi.orthographicSize * 2 * gameAspect;
				diffScaleY = diffScaleX / BG_IMAGE_ASPECT;
			}

			// 元々の背景サイズを計算
			var originSize = spriteRenderer.sprite.bounds.size;

			var parentLocalScale	= UIManager.GetInstance().UIManagerRoot.transform.localScale;

			// The target size in world units, times the scenario's BgScale, is divided by the
			// sprite's own bounds and by the UI root scale, so the background fills the target
			// size whatever the sprite resolution.
			calucScale = new Vector3
				(
					(m_scenario.BgScale * diffScaleX) / originSize.x / parentLocalScale.x,
					(m_scenario.BgScale * diffScaleY) / originSize.y / parentLocalScale.y,
					1.0f
				);

			// 背景のサイズを調整
			_bgSpriteRootTransform.localScale = calucScale;

			// 背景エフェクトのサイズを調整
			var spriteRect = spriteRenderer.sprite.rect;

			// The effect root receives the background scale multiplied by the ratio of the
			// sprite's pixel size to the fixed effect size constants.
			m_objBgEffectRoot.transform.localScale = new Vector3(
				calucScale.x * spriteRect.width / BG_EFFECT_WIDTH,
				calucScale.y * spriteRect.height / BG_EFFECT_HEIGHT,
				1.0f);

			// 計算用に設定したスプライトを外す
			spriteRenderer.sprite = null;
		}

		// 背景エフェクトのスケールを取得
		public Vector3 GetBgEffectScale()
		{
			return m_objBgEffectRoot.transform.localScale;
		}

		// キャラクター立ち絵のスケールを取得する
		public float GetCharaStillScale()
		{
			var gameAspect = (float)Screen.width / Screen.height;

			// ゲーム領域のアスペクト比 < 立ち絵用画像のアスペクト比の場合
			if (gameAspect < CHARA_STILL_ASPECT)
			{
				return UIManager.GetInstance().UIManagerRoot.manualHeight / CHARA_STILL_HEIGHT;
			}

			return UIManager.GetInstance().UIManagerRoot.manualHeight * gameAspect / CHARA_STILL_WIDTH;
		}

		// 黒フェード
		public void FadeIn_Black(float time)
		{
			// The zero-time tween snaps the overlay to opaque first, so the fade always starts
			// from full alpha; a time of 0 leaves it transparent at once.
			TweenAlpha.Begin(m_objFadeBlack, 0, 1);
			TweenAlpha.Begin(m_objFadeBlack, time, 0);
		}

		// 黒フェードアウト
		public void FadeOut_Black(float time)
		{
			// Same snap-then-tween pattern as the fade-in, in reverse: the overlay jumps to
			// transparent and tweens to opaque over the given time.
			TweenAlpha.Begin(m_objFadeBlack, 0, 0);
			TweenAlpha.Begin(m_objFadeBlack, time, 1);
		}

		// 白フェード
		public void FadeIn_White(float time)
		{
			TweenAlpha.Begin(m_objFadeWhite, 0, 1);
			TweenAlpha.Begin(m_objFadeWhite, time, 0);
		}

		// 白フェードアウト
		public void FadeOut_White(float time)
		{
			TweenAlpha.Begin(m_objFadeWhite, 0, 0);
			TweenAlpha.Begin(m_objFadeWhite, time, 1);
		}

		// 自動送りモード中の文章表示後から、ボタンクリック相当の命令を再開するまでの時間を取得
		public float GetIntervalOnAutoMessageMode()
		{
			return m_autoModeWaitTime;
		}

		// メッセージ系UIをクリアする
		public void ClearMessage()
		{
			m_isSetMessage = false;
			m_isDispMessageEndIcon = false;
			m_objMessageEndIcon.SetActive(false);

			for (int i = 0; i < m_objNameTagList.Length; i++)
			{
                m_objNameTagList[i].SetActive(false);
			}

			// Finishing the typewriter first fires OnEndMessage, and IsSetAlpha together with
			// alpha 0 then keep the finished text from staying visible.
			ShowMessageToLast();		// 前のメッセージにいつまでも影響を受けてしまうのを防止するために強制的に最後までテキストを流す(タイプライター効果)
			m_labelMessage.text = "";
			m_labelMessage.alpha = 0;		// Finishした際のタイプライター効果で表示になっていたらすぐに消す
			m_typewriterMessage.IsSetAlpha = true;      // Finishした際のタイプライター効果で表示になっていたらすぐに消す
		}

		// メッセージをセットする
		public GameObject SetMessage(NAME_DISP_POS namePos, string name, string msg, int msgSpeed)
		{
			ClearMessage();

			// Only the first name tag is used. An empty or null name hides it; otherwise, after
			// the text is set, a label wider than 168 makes the underline 48 wider (200 becomes
			// 248), and a narrower one gets the 200 minimum width.
			int index = 0;
            m_labelNameTagList[index].text = name;
			if (string.IsNullOrEmpty(name))
            {
                m_objNameTagList[index].SetActive(false);
            }
			else if (m_labelNameTagList[index].width > BORDER_NAME_LABEL_WIDTH)
			{
				m_objNameTagList[index].SetActive(true);
				m_objNameTagList[index].GetComponent<UISprite>().width = m_labelNameTagList[index].width + DIFF_NAME_UNDER_LINE_AND_TEXT_WIDTH;
			}
			else
			{
				m_objNameTagList[index].SetActive(true);
				m_objNameTagList[index].GetComponent<UISprite>().width = MIN_NAME_UNDER_LINE_WIDTH;
			}


			// 文章をセットする
			m_labelMessage.SetWrapText(msg);
			// Setting the speed and the flag does not start typing; StartTypewriter must be called
			// afterwards to restart the typewriter.
			m_typewriterMessage.charsPerSecond = msgSpeed;
			m_isSetMessage = true;

			// 経過メッセージ数をカウント
			m_messageCount++;

			// テキストログにメッセージを追加する
			GameObject objSound = AddToMessageLog(name, msg);

			// The log's voice button is returned inactive, so the caller decides whether to enable
			// it and what it plays.
			return objSound;
		}

		// テキストログに表示されるアイテム単位を追加する
		private GameObject AddToMessageLog(string name, string msg)
		{
			// ログ画面ようのメッセージオブジェクトをログ画面に生成する
			GameObject objLogItem = NGUITools.AddChild(this.m_partsLogScrollView, m_partsLogItem);
			NguiObjs nguiObjs = objLogItem.GetComponent<NguiObjs>();

			// 音声ボタン
			GameObject objSound = nguiObjs.objs[(int)OBJS__LOG_ITEM.PLAY_VOICE_BTN];
			objSound.GetComponent<UIDragScrollView>().scrollView = m_partsLogScrollView.GetComponent<UIScrollView>();
			objSound.SetActive(false);
			nguiObjs.gameObject.SetActive(true);

			var logName = nguiObjs.labels[(int)LABELS__LOG_ITEM.NAME];
			var logMessage = nguiObjs.labels[(int)LABELS__LOG_ITEM.MESSAGE];

			logName.text = name;
			logMessage.SetWrapText(msg);
			nguiObjs.objs[(int)OBJS__LOG_ITEM.LINE].gameObject.SetActive(false);

			// 前回生成に実行されたアイテムへの参照を保持するオブジェクトが存在する場合
			if (m_preMessageObj)
			{
				m_preMessageObj.objs[(int)OBJS__LOG_ITEM.LINE].gameObject.SetActive(true);
			}
			m_preMessageObj = nguiObjs;

			return objSound;
		}

		private void AddBeforeSummaryToMessageLog()
		{
			if (IsBeforeScenario())
			{
				return;
			}
			
			// 戦闘後シナリオからの開始の場合は
			// 最初に戦闘前シナリオのシナリオ概要をログに表示する
			int chapter	= IsTutorialScenario() ?
				(int)AreaSelectUI._selectStoryType - 1 : AreaSelectUI._selectChapter;

			var charaId	= IsTutorialScenario() ?
				0 : AreaSelectUI._selectCharaId;

			var message = m_scenarioSummary.GetData(charaId, chapter).BeforeSummary;

			AddToMessageLog(Data.SystemText.Get("Scenario_0006"), message);
		}

		// タイプライター開始
		public void StartTypewriter(bool isDispEndIcon)
		{
			// Without a set message, the end icon is disallowed and the typewriter is not
			// restarted, so nothing is typed.
			m_isDispMessageEndIcon = m_isSetMessage ? isDispEndIcon : false;

			if (m_isSetMessage)
			{
				m_typewriterMessage.ResetToBeginning();
			}
		}

		public void ShowMessageToLast()
		{
			m_typewriterMessage.Finish();
		}

		// シナリオ終了
		public void OnAllEnd()
		{
			// The delay keeps a brief apparent stop from ending the scenario early; the stored
			// coroutine lets DisposeScenario cancel it.
			m_allEndCoroutine = StartCoroutine(Timer.DelayMethod(m_endIconWaitTime, () =>
			{
				m_isPossibleTransitNextScene = true;
				m_objScenarioEndIcon.SetActive(true);
				m_allEndCoroutine = null;
			}));
		}

		// 画面比率を無視した絶対座標に処理
		public Vector3 ConvAbsolutePos(float relativePosX, float relativePosY, float posZ)
		{
			// Example: with anchors at x -5 and 5, the center is 0, so a relative X of 0.5 maps to
			// 2.5 and -1 maps to the left edge at -5.
			var leftBottomX = m_transAnchorBL.position.x;
			var rightTopX = m_transAnchorTR.position.x;
			var leftBottomY = m_transAnchorBL.position.y;
			var rightTopY = m_transAnchorTR.position.y;

			var centerX = (leftBottomX + rightTopX) * 0.5f;
			var centerY = (leftBottomY + rightTopY) * 0.5f;

			// ゲーム領域の中央を(0.0f, 0.0f), 右上隅を(1.0f, 1.0f)とする相対値で指定する
			return new Vector3
				(
				centerX + (rightTopX - centerX) * relativePosX,
				centerY + (rightTopY - centerY) * relativePosY,
				posZ
				);
		}

		// 画面比率を無視した絶対サイズを取得
		public Vector2 GetAbsoluteSize()
		{
			// Half extents of the anchor rectangle, matching the 1.0 range that ConvAbsolutePos
			// uses from the center to an edge.
			float diffX = Mathf.Abs(m_transAnchorBL.position.x - m_transAnchorTR.position.x) * 0.5f;
			float diffY = Mathf.Abs(m_transAnchorBL.position.y - m_transAnchorTR.position.y) * 0.5f;

			return new Vector2(diffX, diffY);
		}

		// フェードアウトしたプレファブを隠す処理
		public void OnEndFadeoutPrefab(GameObject prefab)
		{
			prefab.SetActive(false);
		}

		// エンディング用タイトル表示生成
		public void CreateEnding()
		{
			GameObject obj = NGUITools.AddChild(m_objEndingRoot, m_partsEnding);

			m_endingObject = obj.GetComponent<EndingTitleUI>();
			// When the ending title finishes, the scene changes with no sound, and the transition
			// guard keeps any later call from starting a second transition.
			m_endingObject.m_onAllEnd += () => ChangeNextScene(Se.TYPE.NONE);
		}

		// エンディング用タイトル再生
		public void PlayEnding()
		{
			m_endingObject.PlayEnding();
		}

		public void ChangeDispUiType(DISP_UI_TYPE type, bool isForceChange = false)
		{
			// Repeated requests for the same mode are ignored unless forced. The old mode is
			// undone before the new one is applied, and 通常 has no case, so switching to it only
			// undoes the old mode.
			if ((m_dispUiType == type) && !isForceChange)
				return;

			DISP_UI_TYPE beforeType = m_dispUiType;
			DISP_UI_TYPE afterType = m_dispUiType = type;

			// 現在の種類を表示不可に変更し、
			switch (beforeType)
			{
				case DISP_UI_TYPE.非表示:
					SetHideUiMode(false, false);
					break;

				case DISP_UI_TYPE.エンディング:
					SetActiveEndingUi(false);
					break;

				case DISP_UI_TYPE.動画:
					SetActiveMovieUi(false);
					break;
			}

			// 設定した値に変更する
			switch (afterType)
			{
				case DISP_UI_TYPE.非表示:
					SetHideUiMode(true, false);
					break;

				case DISP_UI_TYPE.エンディング:
					SetActiveEndingUi(true);
					break;

				case DISP_UI_TYPE.動画:
					SetActiveMovieUi(true);
					break;
			}
		}

		/// <summary>
		/// エンディング時に非表示にするUIのアクティブを切り替える
		/// </summary>
		private void SetActiveEndingUi(bool isActive)
		{
			for (int i = 0; i < m_objHideUiListOnEnding.Length; i++)
			{
				m_objHideUiListOnEnding[i].SetActive(!isActive);
			}
		}

		/// <summary>
		/// 動画再生時に非表示にするUIのアクティブを切り替える
		/// </summary>
		private void SetActiveMovieUi(bool isActive)
		{
			for (int i = 0; i < m_objHideUiListOnPlayMovie.Length; i++)
			{
				m_objHideUiListOnPlayMovie[i].SetActive(!isActive);
			}
			// The movie skip button is shown exactly while the movie mode is active, the opposite
			// of the objects hidden in the list.
			m_objSkipMovieBtn.SetActive(isActive);
		}

		// 背景をシェイクさせる
		public void StartSwingBg(int times, float cycleTime, float vectorX, float vectorY)
		{
			// The tween runs from zero toward the offset for one cycle of cycleTime. After times ×
			// cycleTime minus one frame, for example 3 × 0.2 = 0.6 s, the target becomes zero and
			// the duration ten times longer so the shake settles.
			m_tweenPosBg.from = Vector3.zero;
			m_tweenPosBg.to = new Vector3(vectorX, vectorY, 0);
			m_tweenPosBg.duration = cycleTime;
			m_tweenPosBg.ResetToBeginning();
			m_tweenPosBg.PlayForward();

			StartCoroutine(Timer.DelayMethod(cycleTime * times - Time.deltaTime, () =>
			{
				m_tweenPosBg.to = Vector3.zero;
				m_tweenPosBg.duration *= 10.0f;
			}));
		}

		// 背景シェイクを終了させる
		public void StopSwingBg()
		{
			m_tweenPosBg.to = Vector3.zero;
			// Each call multiplies the current duration by 10 again, so repeated calls lengthen it
			// further until StartSwingBg sets it back to cycleTime.
			m_tweenPosBg.duration *= 10.0f;
		}

		// テキストボックス系UIのアクティブを設定する
		public void SetActiveTextBox(bool isActive)
		{
			for (int i = 0; i < _textBoxUiList.Length; i++)
			{
				_textBoxUiList[i].SetActive(isActive);
			}

			// Sets the message alpha directly, so it overrides any alpha set earlier by
			// SetHideUiMode.
			m_labelMessage.alpha = isActive ? 1.0f : 0.0f;
		}

		/// <summary>
		/// 仮ボイスの判定
		/// </summary>
		public static bool IsTemporaryVoice(string cueSheetName)
		{
			// 「vo_数値」の形式を含まない名前は仮ボイス
			return !Regex.IsMatch(cueSheetName, @"vo_\d+");
		}
	}
}
