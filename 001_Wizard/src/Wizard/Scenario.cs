/*
 * Loads a story scenario's parameter tables, sounds, images, prefabs and movies asynchronously,
 * then plays the scenario one screen at a time from a flat command list. The constructor chains
 * two async loads. The first reads a diff list that decides, for each parameter file, whether the
 * base or the diff version is used. The second load's callback parses the common parameters,
 * swing-background data, the per-scenario setup rows, and the name and individual text. Every
 * pending load adds one to _loadingNum and its completion callback subtracts one, so IsValid
 * reports readiness once the count is back to zero; Start before that would make Update_Exec index
 * an unfilled _dataList. Each frame, Update ticks timers, checks voice end and lip sync, and then
 * runs the current STATE's handler, cycling from EXEC to a wait state and back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// Its caller drives it: Update once per frame, OnClick for taps, OnEndMessage when the
	/// typewriter finishes and OnEndPlayMovie when a movie ends; the ScenarioUI passed in receives
	/// every visual change.
	/// </summary>
	public class Scenario
	{
		/// <summary>
		/// Each value indexes a handler in _updateTable. Only EXEC and TRANSWAIT_TAP do work per
		/// frame; the other states are left only through calls from outside Update, such as
		/// OnEndMessage, OnClick, OnEndPlayMovie, Start, or commands.
		/// </summary>
		public enum STATE
		{
			STARTWAIT,
			EXEC,
			TRANSWAIT_END_MSG,
			TRANSWAIT_TAP,
			TRANSWAIT_END_TIMER,
			TRANSWAIT_END_PLAYMOVIE,
			ALL_END,
			ENDWAIT,
			/// <summary>
			/// MAX must stay last because it sizes _updateTable.
			/// </summary>
			MAX
		}

		public const int SCENARIO_DEF_KEY_INTERVAL = 2;

		/// <summary>
		/// The bus whose analyzer peak level drives the lip sync in CheckVoiceEnd; the analyzer is
		/// switched on in the constructor and off in Dispose.
		/// </summary>
		private const string VOICE_BUS_NAME = "BUS3";

		// シナリオUI
		private ScenarioUI _scenarioUI = null;

		// 読み込み中アセット数
		private int _loadingNum = 0;

		// 状態
		private STATE _state = STATE.STARTWAIT;

		// ボイス停止フェードアウト(sec)
		private float _voiceStop_FadeOutTime = 0f;

		// オートメッセージモードフラグ
		private bool _isAutoMessageMode = false;

		// オートメッセージの待ち時間計測用タイマー
		private float _autoMessageIntervalTimer = 0f;

		// 一時停止中フラグ（コンダクターから設定）
		private bool _isPausing = false;

		// ボイス再生中フラグ
		private bool _isPlayingVoice = false;

		// ログから再生するボイスの再生中フラグ
		private bool _isPlayingVoice_Log = false;


		/// <summary>
		/// One-shot: OnEndMessage invokes it once and then clears it.
		/// </summary>
		public Action OnEndMessageCallback = null;
		/// <summary>
		/// Invoked once at the start of the next Update_Exec, when the following screen begins, and
		/// then cleared.
		/// </summary>
		public Action OnTransNextCallback = null;
		/// <summary>
		/// One-shot: OnStopVoice invokes it once when the scenario voice ends or is stopped, and
		/// then clears it.
		/// </summary>
		public Action OnEndVoiceCallback = null;


		/// <summary>
		/// Collects every asset group path and sound handle returned by the loaders, so Dispose can
		/// hand the whole set to RemoveAssetGroup.
		/// </summary>
		private List<string> _unloadList = new List<string>();
		/// <summary>
		/// Ticked at the top of Update; Exec adds its delayed calls here.
		/// </summary>
		public readonly TimerMgr TimerMgr = new TimerMgr();
		/// <summary>
		/// Holds the subset of Exec timers that Update_Exec cancels as soon as the next screen
		/// begins.
		/// </summary>
		private readonly List<Timer> _cancelDelayExecTimerList = new List<Timer>();
		/// <summary>
		/// Lookups filled during loading and keyed by IDs taken from the CSV rows; Dictionary.Add
		/// throws on a duplicate ID, so each ID may appear only once.
		/// </summary>
		public readonly Dictionary<string, string> NameTextList = new Dictionary<string, string>();
		public readonly Dictionary<string, string> IndividualTextList = new Dictionary<string, string>();
		public readonly Dictionary<string, ScenarioData.SwingBgData> SwingBgDataList = new Dictionary<string, ScenarioData.SwingBgData>();
		public readonly Dictionary<string, string> BgmList = new Dictionary<string, string>();
		public readonly Dictionary<string, string> EnvSoundList = new Dictionary<string, string>();
		public readonly Dictionary<string, ScenarioData.BgData> BgList = new Dictionary<string, ScenarioData.BgData>();
		public readonly Dictionary<string, ScenarioData.CharaData> CharaList = new Dictionary<string, ScenarioData.CharaData>();
		public readonly Dictionary<string, ScenarioData.PrefabData> BgEffectList = new Dictionary<string, ScenarioData.PrefabData>();
		public readonly Dictionary<string, ScenarioData.PrefabData> CharaEffectList = new Dictionary<string, ScenarioData.PrefabData>();
		public readonly Dictionary<string, ScenarioData.MessageData> MessageList = new Dictionary<string, ScenarioData.MessageData>();
		public readonly Dictionary<string, ScenarioData._3dObjectData> _3dObjectList = new Dictionary<string, ScenarioData._3dObjectData>();
		public readonly Dictionary<string, string> MovieSubtitlesList = new Dictionary<string, string>();

		/// <summary>
		/// Flattened command stream: each ScenarioDef row adds its command ID and arguments
		/// followed by one null, and a ScenarioDefEnd row adds one more null, so two nulls in a row
		/// mark the end of a screen.
		/// </summary>
		private readonly List<string> _dataList = new List<string>();
		/// <summary>
		/// Points at the last entry consumed; starting at -1 makes the first increment in
		/// Update_Exec read index 0.
		/// </summary>
		private int _dataIndex = -1;

		/// <summary>
		/// Indexed by ScenarioFormat.COMMAND_ID and filled by InitCommandTable; a slot left null
		/// has no handler to execute.
		/// </summary>
		private readonly ScenarioCommand.CommandInterface[] _commandTable = new ScenarioCommand.CommandInterface[33];
		/// <summary>
		/// Indexed by STATE and filled by InitUpdateTable; Update calls the entry for _state every
		/// frame.
		/// </summary>
		private readonly Action[] _updateTable = new Action[(int)STATE.MAX];

		/// <summary>
		/// Characters whose speaking face follows the voice; cleared at the start of every screen
		/// and read by CheckVoiceEnd and OnStopVoice.
		/// </summary>
		public List<ScenarioData.CharaData> SpeakingCharaList { get; set; } = new List<ScenarioData.CharaData>();


		/// <summary>
		/// fileNameBase selects the per-scenario files "scenario_param_" + fileNameBase and
		/// "scenario_text_" + fileNameBase. Both tables are built before any load is started.
		/// </summary>
		public Scenario(ScenarioUI scenarioUI, string fileNameBase)
		{
			_scenarioUI = scenarioUI;
			// Screens wait for a tap by default; Update_Exec resets this flag to true before each
			// screen.
			IsTransCondition_Tap = true;
			BgScale = 1f;
			InitCommandTable();
			InitUpdateTable();

			Cute.ResourcesManager resMgr = Cute.Toolbox.ResourcesManager;

			// 差分判定用ファイルを読み込み後、コモンのパラメータ用ファイルを読み込む
			Cute.ResourcesManager.AssetLoadPathType paramDiffListType = Cute.ResourcesManager.AssetLoadPathType.StoryParamDiff;
			// Passing false gives the path used to load or unload an asset group; passing true
			// gives the path handed to LoadObject once that group has loaded.
			string diffListPath = resMgr.GetAssetTypePath("scenario_param_diff_list", paramDiffListType, false);
			// This count is released only at the end of the nested callback, after Setup has
			// queued its own loads.
			_loadingNum++;
			_unloadList.Add(diffListPath);
			resMgr.StartCoroutine_LoadAssetGroupAsync(
				diffListPath, () =>
				{
					TextAsset textAsset = resMgr.LoadObject(resMgr.GetAssetTypePath("scenario_param_diff_list", paramDiffListType, true)) as TextAsset;
					string paramDiffList = textAsset.text;

					{
						string textLang;
						textLang = Global.LANG_TYPE.Jpn.ToString();
						// When the text language is not Japanese but the sound and movie language
						// is, the diff list is emptied, so every parameter file below falls back
						// to its base name.
						if (Cute.CustomPreference.GetTextLanguage() != textLang && Cute.CustomPreference.GetSoundMovieLanguage() == textLang)
						{
							paramDiffList = string.Empty;
						}
					}

					string targetName;
					string originalParamName;
					string diffParamName;

					// コモンデータ
					targetName = "common";
					originalParamName = "scenario_param_" + targetName;
					diffParamName = "scenario_param_diff_" + targetName;
					// This is a substring check on the diff list text. If the list contains
					// "scenario_param_diff_common.csv", the file is loaded as
					// scenario_param_diff_common from StoryParamDiff; otherwise it is loaded as
					// scenario_param_common from StoryParam.
					bool isDiffCommon = (paramDiffList.IndexOf(diffParamName + ".csv") >= 0);
					string commonParamName = (isDiffCommon) ? diffParamName : originalParamName;
					Cute.ResourcesManager.AssetLoadPathType commonParamType = (isDiffCommon) ? Cute.ResourcesManager.AssetLoadPathType.StoryParamDiff : Cute.ResourcesManager.AssetLoadPathType.StoryParam;

					// 背景スイングデータ
					targetName = "swing_bg";
					originalParamName = "scenario_param_" + targetName;
					diffParamName = "scenario_param_diff_" + targetName;
					bool isDiffSwingBg = (paramDiffList.IndexOf(diffParamName + ".csv") >= 0);
					string swingBgParamName = (isDiffSwingBg) ? diffParamName : originalParamName;
					Cute.ResourcesManager.AssetLoadPathType swingBgParamType = (isDiffSwingBg) ? Cute.ResourcesManager.AssetLoadPathType.StoryParamDiff : Cute.ResourcesManager.AssetLoadPathType.StoryParam;

					// 個別データ
					targetName = fileNameBase;
					originalParamName = "scenario_param_" + targetName;
					diffParamName = "scenario_param_diff_" + targetName;
					bool isDiffIndividual = (paramDiffList.IndexOf(diffParamName + ".csv") >= 0);
					string individualParamName = (isDiffIndividual) ? diffParamName : originalParamName;
					Cute.ResourcesManager.AssetLoadPathType individualParamType = (isDiffIndividual) ? Cute.ResourcesManager.AssetLoadPathType.StoryParamDiff : Cute.ResourcesManager.AssetLoadPathType.StoryParam;

					// コモンのパラメータ用ファイルを読み込む
					string nameTextName = "scenario_text_name";
					Cute.ResourcesManager.AssetLoadPathType nameTextType = Cute.ResourcesManager.AssetLoadPathType.StoryText;
					string individualTextName = "scenario_text_" + fileNameBase;
					Cute.ResourcesManager.AssetLoadPathType individualTextType = Cute.ResourcesManager.AssetLoadPathType.StoryText;
					List<string> pathList = new List<string>();
					pathList.Add(resMgr.GetAssetTypePath(commonParamName, commonParamType, false));
					pathList.Add(resMgr.GetAssetTypePath(swingBgParamName, swingBgParamType, false));
					pathList.Add(resMgr.GetAssetTypePath(individualParamName, individualParamType, false));
					pathList.Add(resMgr.GetAssetTypePath(nameTextName, nameTextType, false));
					pathList.Add(resMgr.GetAssetTypePath(individualTextName, individualTextType, false));
					// Registered before loading, so Dispose releases these groups even if the load
					// has not finished.
					_unloadList.AddRange(pathList);
					resMgr.StartCoroutine_LoadAssetGroupAsync(
						pathList, () =>
						{
							// コモンのパラメータ
							textAsset = resMgr.LoadObject(resMgr.GetAssetTypePath(commonParamName, commonParamType, true)) as TextAsset;
							// Common parameters are applied first: the fade times, volumes and 3D
							// camera values are set before the scenario setup rows run.
							SetCommonParam(Cute.Utility.ConvertCSV(textAsset.ToString()));

							// 背景スイングのパラメータ
							textAsset = resMgr.LoadObject(resMgr.GetAssetTypePath(swingBgParamName, swingBgParamType, true)) as TextAsset;
							SetSwingBgParam(Cute.Utility.ConvertCSV(textAsset.ToString()));

							// 個別パラメータ
							textAsset = resMgr.LoadObject(resMgr.GetAssetTypePath(individualParamName, individualParamType, true)) as TextAsset;
							// Setup parses the per-scenario rows and starts the further asset
							// loads, each of which raises _loadingNum.
							Setup(Cute.Utility.ConvertCSV(textAsset.ToString()));

							// 名前テキスト
							textAsset = resMgr.LoadObject(resMgr.GetAssetTypePath(nameTextName, nameTextType, true)) as TextAsset;
							RegisterNameText(Cute.Utility.ConvertCSV(textAsset.ToString()));

							// 個別データ
							textAsset = resMgr.LoadObject(resMgr.GetAssetTypePath(individualTextName, individualTextType, true)) as TextAsset;
							RegisterIndividualText(Cute.Utility.ConvertCSV(textAsset.text));

							// Because every Setup_* loader increments the count synchronously
							// before this line, IsValid cannot see zero while any of those loads
							// is still pending.
							_loadingNum--;
						}, true
					);
				}, true
			);

			// バスアナライザを有効にする（デフォルトではオフ）
			CriAtom.SetBusAnalyzer(true);
		}

		/// <summary>
		/// Update_Exec uses these flags at the end of each screen to pick the wait state: tap takes
		/// precedence over movie end, and if neither is set the screen waits on a timer.
		/// </summary>
		public bool IsTransCondition_Tap { get; set; }
		public bool IsTransCondition_EndPlayMovie { get; set; }
		public float BgScale { get; private set; }
		public int MessageSpeed { get; private set; }
		public float BgmPlayTop_FadeInTime { get; private set; }
		public float BgmPlayMiddle_FadeInTime { get; private set; }
		public float BgmStop_FadeOutTime { get; private set; }
		public float BgmCrossFade_FadeOutTime { get; private set; }
		public float BgmCrossFade_FadeInTime { get; private set; }
		public float EnvSoundPlay_FadeInTime { get; private set; }
		public float EnvSoundStop_FadeOutTime { get; private set; }
		public float SeStop_FadeOutTime { get; private set; }
		/// <summary>
		/// Set by commands while a screen runs, reset at the start of each screen, and read at the
		/// end of the screen to wire the voice replay button.
		/// </summary>
		public GameObject NowMessageVoicePlayButton { get; set; }
		public string NowMessageVoice { get; set; }


		/// <summary>
		/// Releases the movie, all asset groups collected in _unloadList, and every lookup table.
		/// The command and update tables are emptied, so Update must not be called after this.
		/// </summary>
		public void Dispose()
		{
			Cute.Toolbox.MovieManager.Unload();
			Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_unloadList);
			_unloadList.Clear();
			_scenarioUI = null;
			this.TimerMgr.Dispose();
			_cancelDelayExecTimerList.Clear();
			NameTextList.Clear();
			IndividualTextList.Clear();
			SwingBgDataList.Clear();
			BgmList.Clear();
			EnvSoundList.Clear();
			BgList.Clear();
			foreach (KeyValuePair<string, ScenarioData.CharaData> item in CharaList)
			{
				// Drops each character's callbacks before the dictionary is cleared, so CharaData
				// no longer calls back into this instance.
				item.Value.ClearCallback();
			}
			CharaList.Clear();
			BgEffectList.Clear();
			CharaEffectList.Clear();
			MessageList.Clear();
			_3dObjectList.Clear();
			MovieSubtitlesList.Clear();
			_dataList.Clear();

			for (int i = 0; i < _commandTable.Length; i++)
			{
				_commandTable[i] = null;
			}
			for (int i = 0; i < _updateTable.Length; i++)
			{
				_updateTable[i] = null;
			}
			OnEndMessageCallback = null;
			OnTransNextCallback = null;
			OnEndVoiceCallback = null;

			// バスアナライザを無効にする
			CriAtom.SetBusAnalyzer(false);

			// [Cute] 参照の切れたリソースを解放する
			Resources.UnloadUnusedAssets();
		}

		// 有効判定
		public bool IsValid()
		{
			// A count at or below zero means every load started so far has reported completion.
			return (_loadingNum <= 0);
		}

		// シナリオスタート
		public void Start()
		{
			// Has no effect once End has been called, because SetState refuses to leave ENDWAIT.
			SetState(STATE.EXEC);
		}

		// シナリオ終了
		public void End()
		{
			// ENDWAIT is terminal: SetState ignores every later request.
			SetState(STATE.ENDWAIT);
		}

		/// <summary>
		/// Each row holds a COMMON_KEY number in column 0 and its value in column 1. Header rows
		/// and keys without a case are skipped, and the two character-still keys are read but
		/// discarded. Values go through int.Parse and float.Parse with the current culture, so
		/// malformed text throws.
		/// </summary>
		private void SetCommonParam(System.Collections.ArrayList csvData)
		{
			foreach (ArrayList array in csvData)
			{
				string[] items = (string[])array.ToArray(typeof(string));

				ScenarioFormat.COMMON_KEY id = (ScenarioFormat.COMMON_KEY)int.Parse(items[0]);
				if (id == ScenarioFormat.COMMON_KEY.ヘッダ)
				{
					continue;
				}

				string value = items[1];
				switch (id)
				{
					case ScenarioFormat.COMMON_KEY.背景のスケール値:
						BgScale = float.Parse(value);
						break;
					case ScenarioFormat.COMMON_KEY.キャラスチルのスケール値:
						break;
					case ScenarioFormat.COMMON_KEY.キャラスチルの位置オフセットY:
						break;
					case ScenarioFormat.COMMON_KEY.メッセージ_スピード:
						MessageSpeed = int.Parse(value);
						break;
					case ScenarioFormat.COMMON_KEY.BGM_音量:
						// Routed to the CRI category "Sub_bgm" through SetBgmVolume, the same path
						// the BGM volume command can use.
						SetBgmVolume(float.Parse(value));
						break;
					case ScenarioFormat.COMMON_KEY.環境音_音量:
						SetEnvSoundVolume(float.Parse(value));
						break;
					case ScenarioFormat.COMMON_KEY.動画_音量:
						GameMgr.GetIns().GetSoundMgr().SetMovieVolume(float.Parse(value));
						break;
					case ScenarioFormat.COMMON_KEY.BGM_最初から再生_フェードイン時間:
						BgmPlayTop_FadeInTime = float.Parse(value);
						break;
					case ScenarioFormat.COMMON_KEY.BGM_途中から再生_フェードイン時間:
						BgmPlayMiddle_FadeInTime = float.Parse(value);
						break;
					case ScenarioFormat.COMMON_KEY.BGM_停止_フェードアウト時間:
						BgmStop_FadeOutTime = float.Parse(value);
						break;
					case ScenarioFormat.COMMON_KEY.BGM_クロスフェード_フェードアウト時間:
						BgmCrossFade_FadeOutTime = float.Parse(value);
						break;
					case ScenarioFormat.COMMON_KEY.BGM_クロスフェード_フェードイン時間:
						BgmCrossFade_FadeInTime = float.Parse(value);
						break;
					case ScenarioFormat.COMMON_KEY.環境音_再生_フェードイン時間:
						EnvSoundPlay_FadeInTime = float.Parse(value);
						break;
					case ScenarioFormat.COMMON_KEY.環境音_停止_フェードアウト時間:
						EnvSoundStop_FadeOutTime = float.Parse(value);
						break;
					case ScenarioFormat.COMMON_KEY.ボイス_停止_フェードアウト時間:
						_voiceStop_FadeOutTime = float.Parse(value);
						break;
					case ScenarioFormat.COMMON_KEY.SE_停止_フェードアウト時間:
						SeStop_FadeOutTime = float.Parse(value);
						break;
					case ScenarioFormat.COMMON_KEY._3Dカメラ_視野:
						// The three camera values are written straight onto ScenarioUI's 3D
						// camera, so _scenarioUI must already be set.
						_scenarioUI.Get3dCamera().fieldOfView = float.Parse(value);
						break;
					case ScenarioFormat.COMMON_KEY._3Dカメラ_ニアクリップ:
						_scenarioUI.Get3dCamera().nearClipPlane = float.Parse(value);
						break;
					case ScenarioFormat.COMMON_KEY._3Dカメラ_ファークリップ:
						_scenarioUI.Get3dCamera().farClipPlane = float.Parse(value);
						break;
				}
			}
		}

		/// <summary>
		/// The first row is skipped by position, not by key. Each remaining row is an ID, an
		/// iteration count and three floats passed to SwingBgData. A count of "-" becomes
		/// int.MaxValue; for example "3" gives 3 and "-" gives 2147483647. A duplicate ID throws.
		/// </summary>
		private void SetSwingBgParam(System.Collections.ArrayList csvData)
		{
			int rowNo = 0;
			foreach (ArrayList array in csvData)
			{
				string[] items = (string[])array.ToArray(typeof(string));
				++rowNo;
				if (rowNo == 1) continue;

				string str = items[1];
				int iterations = (str != "-") ? int.Parse(str) : int.MaxValue;
				SwingBgDataList.Add(items[0], new ScenarioData.SwingBgData(
					iterations,
					float.Parse(items[2]),
					float.Parse(items[3]),
					float.Parse(items[4])
				));
			}
		}

		/// <summary>
		/// Every row, including the first, is added as column 0 → column 1, and a duplicate key
		/// throws.
		/// </summary>
		private void RegisterNameText(System.Collections.ArrayList csvData)
		{
			foreach (ArrayList array in csvData)
			{
				string[] items = (string[])array.ToArray(typeof(string));

				NameTextList.Add(items[0], items[1]);
			}
		}

		/// <summary>
		/// Works the same way as RegisterNameText, for the per-scenario text file.
		/// </summary>
		private void RegisterIndividualText(System.Collections.ArrayList csvData)
		{
			foreach (ArrayList array in csvData)
			{
				string[] items = (string[])array.ToArray(typeof(string));

				IndividualTextList.Add(items[0], items[1]);
			}
		}

		/// <summary>
		/// Column 0 of every row selects a handler by index: 0 header, 1 BGM, 2 ambient sound, 3
		/// voice cue sheets, 4 SE, 5 backgrounds, 6 characters, 7 prefabs, 10 messages, 11 scenario
		/// command, 12 end of screen, 13 ending, 14 movies and 15 3D objects. A null slot or an
		/// index of 17 or more throws. Rows are handled in file order, so the ScenarioDef rows
		/// build _dataList in that order.
		/// </summary>
		private void Setup(System.Collections.ArrayList csvData)
		{
			Action<string[]>[] commandTable = new Action<string[]>[17]
			{
				Setup_Header,
				Setup_BgmDef,
				Setup_EnvSoundDef,
				Setup_VoiceCueSheetDef,
				Setup_SeCueSheetDef,
				Setup_BgDef,
				Setup_CharaDef,
				Setup_PrefabDef,
				null,
				null,
				Setup_MessageDef,
				Setup_ScenarioDef,
				Setup_ScenarioDefEnd,
				Setup_EndingDef,
				Setup_MovieDef,
				Setup_3dObjectDef,
				null
			};

			foreach (ArrayList array in csvData)
			{
				string[] items = (string[])array.ToArray(typeof(string));
				commandTable[int.Parse(items[0])](items);
			}
		}

		private void Setup_Header(string[] items)
		{
			// ヘッダ情報は初期化で使用するためここでは何もしない
		}

		/// <summary>
		/// Row layout is [kind, count, cue1, file1, cue2, file2, ...]. For "1,2,a,x,b,y", i starts
		/// at 1 and the count is 2, so n=0 reads items[2] and items[3] and n=1 reads items[4] and
		/// items[5]. Each file raises _loadingNum, and its load callback lowers it.
		/// </summary>
		private void Setup_BgmDef(string[] items)
		{
			int i = 1;
			int itemsNum = int.Parse(items[i]);
			SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
			for (int n = 0; n < itemsNum; ++n)
			{
				string cueSheetName = items[++i];
				string fileName = items[++i];

				BgmList.Add(cueSheetName, fileName);

				_loadingNum++;
				_unloadList.AddRange(soundMgr.LoadBGM(fileName, () =>
					{
						_loadingNum--;
					}
				));
			}
		}

		/// <summary>
		/// Uses the same [kind, count, cue, file, ...] layout as Setup_BgmDef, loaded through
		/// LoadEnvSound.
		/// </summary>
		private void Setup_EnvSoundDef(string[] items)
		{
			int i = 1;
			int itemsNum = int.Parse(items[i]);
			SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
			for (int n = 0; n < itemsNum; ++n)
			{
				string cueSheetName = items[++i];
				string fileName = items[++i];

				EnvSoundList.Add(cueSheetName, fileName);

				_loadingNum++;
				_unloadList.AddRange(soundMgr.LoadEnvSound(fileName, () =>
					{
						_loadingNum--;
					}
				));
			}
		}

		private void Setup_VoiceCueSheetDef(string[] items)
		{
			// With voice playback off, no voice cue sheet is loaded and no loading count is added.
			if (!ScenarioUI.IsPlayVoice) return;

			int i = 1;
			int itemsNum = int.Parse(items[i]);
			SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
			for (int n = 0; n < itemsNum; ++n)
			{
				string cueSheetName = items[++i];
				_loadingNum++;
				Func<string, Action, string> loadFunc = null;
				// The loader is chosen per cue sheet; both loaders return a single path that is
				// kept for unloading.
				if (ScenarioUI.IsTemporaryVoice(cueSheetName))
				{
					loadFunc = soundMgr.LoadTemporaryVoice;
				}
				else
				{
					loadFunc = soundMgr.LoadVoice;
				}
				_unloadList.Add(loadFunc(cueSheetName, () =>
					{
						_loadingNum--;
					}
				));
			}
		}

		/// <summary>
		/// One column per entry, each naming a cue sheet: [kind, count, cue1, cue2, ...].
		/// </summary>
		private void Setup_SeCueSheetDef(string[] items)
		{
			int i = 1;
			int itemsNum = int.Parse(items[i]);
			SoundMgr soundMgr = GameMgr.GetIns().GetSoundMgr();
			for (int n = 0; n < itemsNum; ++n)
			{
				string cueSheetName = items[++i];
				_loadingNum++;
				_unloadList.Add(soundMgr.LoadSe(cueSheetName, () =>
					{
						_loadingNum--;
					}
				));
			}
		}

		/// <summary>
		/// Each entry is an ID followed by three file names: back, front and filter. spriteList
		/// removes duplicate files, so a texture shared by several entries is loaded once. "-" is
		/// registered up front with a null sprite, so it never enters pathList. For example, the
		/// entry "bg1,a,-,a" adds only "a" to pathList.
		/// </summary>
		private void Setup_BgDef(string[] items)
		{
			int i = 1;
			int itemsNum = int.Parse(items[i]);
			Cute.ResourcesManager resMgr = Cute.Toolbox.ResourcesManager;
			Action onAllLoaded = null;
			List<string> pathList = new List<string>();
			Dictionary<string, Sprite> spriteList = new Dictionary<string, Sprite>();
			spriteList.Add("-", null);
			for (int n = 0; n < itemsNum; ++n)
			{
				string id = items[++i];

				int loopStart = i + 1;
				string backFileName = items[++i];
				string frontFileName = items[++i];
				string filterFileName = items[++i];
				int loopEnd = i;
				for (int loopIndex = loopStart; loopIndex <= loopEnd; ++loopIndex)
				{
					string fileName = items[loopIndex];
					if (spriteList.ContainsKey(fileName))
					{
						continue;
					}
					spriteList.Add(fileName, null);
					pathList.Add(resMgr.GetAssetTypePath(fileName, Cute.ResourcesManager.AssetLoadPathType.StoryBackground, false));
				}
				// The BgList additions are deferred into one multicast action and run only after
				// every sprite below has been created.
				onAllLoaded += () =>
				{
					BgList.Add(id, new ScenarioData.BgData(
						spriteList[backFileName],
						spriteList[frontFileName],
						spriteList[filterFileName]
					));
				};
			}
			_unloadList.AddRange(pathList);
			// One count covers the whole row, however many entries it has.
			_loadingNum++;
			resMgr.StartCoroutine_LoadAssetGroupAsync(
				pathList,
				() =>
				{
					// The keys are copied first because assigning spriteList[fileName] while
					// enumerating Keys would invalidate the enumerator.
					foreach (string fileName in new List<string>(spriteList.Keys))
					{
						if (fileName == "-")
						{
							continue;
						}

						// [Cute] スプライトを取得するにはテクスチャからスプライトを生成する必要がある。
						Texture2D texture = resMgr.LoadObject<Texture2D>(resMgr.GetAssetTypePath(fileName, Cute.ResourcesManager.AssetLoadPathType.StoryBackground, true));
						// The sprite spans the whole texture with its pivot at the center, (0.5,
						// 0.5).
						Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.one / 2f);
						spriteList[fileName] = sprite;
						sprite.name = texture.name;
					}
					onAllLoaded();
					_loadingNum--;
				}, true
			);
		}

		/// <summary>
		/// Each entry is an ID, a prefab file and a group. Prefabs are loaded once per file, but
		/// every ID gets its own instance from AddCharaPrefab.
		/// </summary>
		private void Setup_CharaDef(string[] items)
		{
			int i = 1;
			int itemsNum = int.Parse(items[i]);
			Cute.ResourcesManager resMgr = Cute.Toolbox.ResourcesManager;
			Action onAllLoaded = null;
			List<string> pathList = new List<string>();
			Dictionary<string, GameObject> prefabObjList = new Dictionary<string, GameObject>();
			for (int n = 0; n < itemsNum; ++n)
			{
				string id = items[++i];
				string fileName = items[++i];
				string group = items[++i];

				if (!prefabObjList.ContainsKey(fileName))
				{
					prefabObjList.Add(fileName, null);
					pathList.Add(resMgr.GetAssetTypePath(fileName, Cute.ResourcesManager.AssetLoadPathType.StoryCharacter, false));
				}
				onAllLoaded += () =>
				{
					ScenarioData.CharaData data = new ScenarioData.CharaData(_scenarioUI, id, _scenarioUI.AddCharaPrefab(prefabObjList[fileName]), group);
					// These hooks let character effects follow the character's position, layer and
					// direction through the OnChangeChara* handlers.
					data.OnChangePosCallback += OnChangeCharaPos;
					data.OnChangeLayerCallback += OnChangeCharaLayer;
					data.OnChangeDirCallback += OnChangeCharaDir;
					CharaList.Add(id, data);
				};
			}
			_unloadList.AddRange(pathList);
			_loadingNum++;
			resMgr.StartCoroutine_LoadAssetGroupAsync(
				pathList,
				() =>
				{
					foreach (string fileName in new List<string>(prefabObjList.Keys))
					{
						prefabObjList[fileName] = resMgr.LoadObject(resMgr.GetAssetTypePath(fileName, Cute.ResourcesManager.AssetLoadPathType.StoryCharacter, true)) as GameObject;
					}
					onAllLoaded();
					_loadingNum--;
				}, true
			);
		}

		/// <summary>
		/// Column 1 is the prefab type and column 2 the count. Each entry has three columns, an ID,
		/// a file and a fade-out time, plus a fourth character ID when the type is a character
		/// effect. For example, "7,T,1,e1,f,0.5,c1" reads e1, f, 0.5 and c1 only when T is the
		/// character-effect type.
		/// </summary>
		private void Setup_PrefabDef(string[] items)
		{
			int i = 1;
			ScenarioFormat.PREFAB_TYPE prefabType = (ScenarioFormat.PREFAB_TYPE)int.Parse(items[i]);
			bool isCharaEffect = (prefabType == ScenarioFormat.PREFAB_TYPE.キャラエフェクト);
			int itemsNum = int.Parse(items[++i]);
			Cute.ResourcesManager resMgr = Cute.Toolbox.ResourcesManager;
			Action onAllLoaded = null;
			List<string> pathList = new List<string>();
			Dictionary<string, GameObject> prefabObjList = new Dictionary<string, GameObject>();
			for (int n = 0; n < itemsNum; ++n)
			{
				string id = items[++i];
				string fileName = items[++i];
				float fadeoutTime = float.Parse(items[++i]);
				string charaId = (isCharaEffect) ? items[++i] : null;

				if (!prefabObjList.ContainsKey(fileName))
				{
					prefabObjList.Add(fileName, null);
					pathList.Add(resMgr.GetAssetTypePath(fileName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, false));
				}
				onAllLoaded += () =>
				{
					GameObject prefabObj = prefabObjList[fileName];
					GameObject gameObj = (!isCharaEffect) ? _scenarioUI.AddBgEffectPrefab(prefabObj) : _scenarioUI.AddCharaEffectPrefab(prefabObj);

					// A second count is raised for the shader setup while the outer group count is
					// still held, so IsValid stays false until the data is registered.
					_loadingNum++;
					_unloadList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(gameObj, () =>
					{
						ScenarioData.PrefabData data = new ScenarioData.PrefabData(_scenarioUI, id, gameObj, prefabType, fadeoutTime);
						Dictionary<string, ScenarioData.PrefabData> dic = (!isCharaEffect) ? BgEffectList : CharaEffectList;
						dic.Add(id, data);
						// "-" means the effect follows no character; any other ID must already be
						// in CharaList when this callback runs, or the indexer throws.
						if (charaId != null && charaId != "-")
						{
							data.SetFollowTargetChara(CharaList[charaId]);
						}
						_loadingNum--;
					}));
				};
			}
			_unloadList.AddRange(pathList);
			_loadingNum++;
			resMgr.StartCoroutine_LoadAssetGroupAsync(
				pathList,
				() =>
				{
					foreach (string fileName in new List<string>(prefabObjList.Keys))
					{
						prefabObjList[fileName] = resMgr.LoadObject(resMgr.GetAssetTypePath(fileName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true)) as GameObject;
					}
					onAllLoaded();
					_loadingNum--;
				}, true
			);
		}

		/// <summary>
		/// Each entry takes four columns: ID, name display position, message and voice.
		/// </summary>
		private void Setup_MessageDef(string[] items)
		{
			int i = 1;
			int itemsNum = int.Parse(items[i]);
			for (int n = 0; n < itemsNum; ++n)
			{
				string id = items[++i];
				ScenarioFormat.NAME_DISP_POS nameDispPos = (ScenarioFormat.NAME_DISP_POS)int.Parse(items[++i]);
				string msg = items[++i];
				string voice = items[++i];

				MessageList.Add(id, new ScenarioData.MessageData(nameDispPos, msg, voice));
			}
		}

		/// <summary>
		/// Works like Setup_PrefabDef without the type column or the character ID: each entry is an
		/// ID, a file and a fade-out time, instantiated through Add3dObjectPrefab.
		/// </summary>
		private void Setup_3dObjectDef(string[] items)
		{
			int i = 1;
			int itemsNum = int.Parse(items[i]);
			Cute.ResourcesManager resMgr = Cute.Toolbox.ResourcesManager;
			Action onAllLoaded = null;
			List<string> pathList = new List<string>();
			Dictionary<string, GameObject> prefabObjList = new Dictionary<string, GameObject>();
			for (int n = 0; n < itemsNum; ++n)
			{
				string id = items[++i];
				string fileName = items[++i];
				float fadeoutTime = float.Parse(items[++i]);

				if (!prefabObjList.ContainsKey(fileName))
				{
					prefabObjList.Add(fileName, null);
					pathList.Add(resMgr.GetAssetTypePath(fileName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, false));
				}
				onAllLoaded += () =>
				{
					GameObject prefabObj = prefabObjList[fileName];
					GameObject gameObj = _scenarioUI.Add3dObjectPrefab(prefabObj);

					_loadingNum++;
					_unloadList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(gameObj, () =>
						{
							ScenarioData._3dObjectData data = new ScenarioData._3dObjectData(_scenarioUI, id, gameObj, fadeoutTime);
							_3dObjectList.Add(id, data);
							_loadingNum--;
						})
					);
				};
			}
			_unloadList.AddRange(pathList);
			_loadingNum++;
			resMgr.StartCoroutine_LoadAssetGroupAsync(
				pathList,
				() =>
				{
					foreach (string fileName in new List<string>(prefabObjList.Keys))
					{
						prefabObjList[fileName] = resMgr.LoadObject(resMgr.GetAssetTypePath(fileName, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true)) as GameObject;
					}
					onAllLoaded();
					_loadingNum--;
				}, true
			);
		}

		/// <summary>
		/// Column 0 is this row's setup kind; the rest, a command ID and its arguments, is appended
		/// and closed with a null. For the rows [11,10,a,b], [11,5,c] and [12], _dataList becomes
		/// "10","a","b",null,"5","c",null,null.
		/// </summary>
		private void Setup_ScenarioDef(string[] items)
		{
			for (int i = 1; i < items.Length; ++i)
			{
				_dataList.Add(items[i]);
			}
			_dataList.Add(null);
		}

		private void Setup_ScenarioDefEnd(string[] items)
		{
			_dataList.Add(null);
		}

		/// <summary>
		/// The ending is built while loading; the row's other columns are ignored.
		/// </summary>
		private void Setup_EndingDef(string[] items)
		{
			_scenarioUI.CreateEnding();
		}

		/// <summary>
		/// Each movie adds two paths, the .usm file and its subtitle asset, and one loading count
		/// that WaitUntilMovieReady releases. One more count covers the group. With two movies the
		/// count rises by 3, the group callback removes 1, and each readiness coroutine removes 1.
		/// </summary>
		private void Setup_MovieDef(string[] items)
		{
			int i = 1;
			int itemsNum = int.Parse(items[i]);
			Cute.ResourcesManager resMgr = Cute.Toolbox.ResourcesManager;
			Cute.MovieManager movieMgr = Cute.Toolbox.MovieManager;
			Action onAllLoaded = null;
			List<string> pathList = new List<string>();
			for (int n = 0; n < itemsNum; ++n)
			{
				string movieFileName = items[++i];
				// This path is built by hand instead of through GetAssetTypePath.
				string movieFilePath = "m/" + movieFileName + ".usm";
				pathList.Add(movieFilePath);

				string movieSubtitlesFileName = "movie_subtitles_" + movieFileName;
				pathList.Add(resMgr.GetAssetTypePath(movieSubtitlesFileName, Cute.ResourcesManager.AssetLoadPathType.StoryMovieSubtitles, false));
				_loadingNum++;

				onAllLoaded += () =>
				{
					movieMgr.Load(movieFilePath);
					_scenarioUI.StartCoroutine(WaitUntilMovieReady(movieMgr));

					TextAsset textAsset = resMgr.LoadObject(resMgr.GetAssetTypePath(movieSubtitlesFileName, Cute.ResourcesManager.AssetLoadPathType.StoryMovieSubtitles, true)) as TextAsset;
					// Subtitles are keyed by the bare movie file name, without the "m/" prefix or
					// the extension.
					MovieSubtitlesList.Add(movieFileName, textAsset.ToString());
				};
			}
			_unloadList.AddRange(pathList);
			_loadingNum++;
			resMgr.StartCoroutine_LoadAssetGroupAsync(
				pathList,
				() =>
				{
					onAllLoaded();
					_loadingNum--;
				}, true
			);
		}

		/// <summary>
		/// Runs on ScenarioUI's coroutine runner and checks once per frame; every movie's coroutine
		/// polls the same MovieManager instance.
		/// </summary>
		private IEnumerator WaitUntilMovieReady(Cute.MovieManager movieMgr)
		{
			// Waits until the movie is either ready or in error, so a movie that ends in error
			// still releases its loading count.
			while (!movieMgr.IsReady() && !movieMgr.IsError())
			{
				yield return null;
			}
			_loadingNum--;
		}

		private void InitCommandTable()
		{
			_commandTable[(int)ScenarioFormat.COMMAND_ID.BGMボリューム] = new ScenarioCommand.BgmVolumeCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.BGM再生] = new ScenarioCommand.BgmPlayCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.BGM停止] = new ScenarioCommand.BgmStopCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.BGMクロスフェード] = new ScenarioCommand.BgmCrossFadeCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.環境音ボリューム] = new ScenarioCommand.EnvSoundVolumeCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.環境音再生] = new ScenarioCommand.EnvSoundPlayCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.環境音停止] = new ScenarioCommand.EnvSoundStopCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.ボイス] = new ScenarioCommand.VoiceCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.SE再生] = new ScenarioCommand.SePlayCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.SE停止] = new ScenarioCommand.SeStopCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.背景] = new ScenarioCommand.BgCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.ゆれる背景] = new ScenarioCommand.BgSwingCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.キャラ] = new ScenarioCommand.CharaCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.エフェクト] = new ScenarioCommand.PrefabCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.タグ_バックタッチ_終了_各種] = null; // ここはスキップ
			_commandTable[(int)ScenarioFormat.COMMAND_ID.人数] = null; // ここはスキップ
			_commandTable[(int)ScenarioFormat.COMMAND_ID.メッセージ] = new ScenarioCommand.MessageCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.テキストボックス] = new ScenarioCommand.TextboxShowCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.画面遷移条件] = new ScenarioCommand.TransConditionCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.強制終了] = new ScenarioCommand.ForcedTerminationCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.ブラックフェードイン] = new ScenarioCommand.FadeInBlackCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.ブラックフェードアウト] = new ScenarioCommand.FadeOutBlackCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.ホワイトフェードイン] = new ScenarioCommand.FadeInWhiteCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.ホワイトフェードアウト] = new ScenarioCommand.FadeOutWhiteCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.UI表示_非表示] = new ScenarioCommand.UiChangeCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.エンディング再生] = new ScenarioCommand.EndingPlayCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.動画ボリューム] = new ScenarioCommand.MovieVolumeCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID.動画再生] = new ScenarioCommand.MoviePlayCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID._3Dカメラ制御] = new ScenarioCommand._3dCameraCommand();
			_commandTable[(int)ScenarioFormat.COMMAND_ID._3Dオブジェクト表示] = new ScenarioCommand._3dObjectCommand();
		}

		// ディレイ付き実行
		public void Exec(float delayTime, Timer.OnEndDelegate execFunc, bool isCancelDelayExec)
		{
			// A delay of zero or less runs execFunc synchronously. Otherwise a Timer is ticked by
			// TimerMgr in Update, and if isCancelDelayExec is set, Update_Exec cancels it when the
			// next screen starts.
			if (delayTime > 0f)
			{
				Timer timer = new Timer(delayTime, execFunc);
				this.TimerMgr.Add(timer);
				if (isCancelDelayExec)
				{
					_cancelDelayExecTimerList.Add(timer);
				}
			}
			else
			{
				execFunc();
			}
		}

		private void InitUpdateTable()
		{
			// One shared no-op serves every state that needs no per-frame work.
			Action nop = () => { };
			_updateTable[(int)STATE.STARTWAIT] = nop;
			_updateTable[(int)STATE.EXEC] = Update_Exec;
			_updateTable[(int)STATE.TRANSWAIT_END_MSG] = nop;
			_updateTable[(int)STATE.TRANSWAIT_TAP] = Update_TransWaitTap;
			_updateTable[(int)STATE.TRANSWAIT_END_TIMER] = nop;
			_updateTable[(int)STATE.TRANSWAIT_END_PLAYMOVIE] = nop;
			_updateTable[(int)STATE.ALL_END] = nop;
			_updateTable[(int)STATE.ENDWAIT] = nop;
		}

		public void Update()
		{
			// Timers run first, so delayed commands fire before this frame's state handler, and
			// CheckVoiceEnd updates _isPlayingVoice before Update_TransWaitTap reads it.
			this.TimerMgr.Update();

			CheckVoiceEnd();

			_updateTable[(int)_state]();
		}

		private void Update_Exec()
		{
			// While paused the scenario cannot advance; the state stays EXEC until the pause is
			// lifted.
			if (_isPausing)
			{
				return;
			}

			// 状態初期化
			IsTransCondition_Tap = true;
			_scenarioUI.ClearMessage();
			StopVoice();
			_scenarioUI.StopSwingBg();
			if (_cancelDelayExecTimerList.Count > 0)
			{
				for (int i = 0; i < _cancelDelayExecTimerList.Count; ++i)
				{
					_cancelDelayExecTimerList[i].Cancel();
				}
				_cancelDelayExecTimerList.Clear();
			}
			NowMessageVoicePlayButton = null;
			NowMessageVoice = null;
			SpeakingCharaList.Clear();
			if (OnTransNextCallback != null)
			{
				OnTransNextCallback();
				OnTransNextCallback = null;
			}

			// Using the _dataList from ScenarioDef: _dataIndex becomes 0 and command 10 runs with
			// [a,b], then index 3; then 4 and command 5 runs with [c], then index 6; index 7 is
			// null, so the screen ends.
			while (true)
			{
				_dataIndex++;
				string item = _dataList[_dataIndex];
				if (item == null)
				{
					// データ終了
					if (IsTransCondition_Tap)
					{
						// Tap is checked first, so a screen that allows tap always ends waiting
						// for the message, even if movie end is also set.
						SetState(STATE.TRANSWAIT_END_MSG);
					}
					else if (IsTransCondition_EndPlayMovie)
					{
						SetState(STATE.TRANSWAIT_END_PLAYMOVIE);
					}
					else
					{
						SetState(STATE.TRANSWAIT_END_TIMER);
					}
					// The tap flag is passed on, so the UI can adapt the typewriter to a
					// tap-driven or timed screen.
					_scenarioUI.StartTypewriter(IsTransCondition_Tap);

					// The replay button is hidden when the screen set no voice and shown with a
					// click handler when it did.
					if (NowMessageVoicePlayButton != null)
					{
						bool isEnabled = (NowMessageVoice != null);
						NowMessageVoicePlayButton.SetActive(isEnabled);
						if (isEnabled)
						{
							// Copied into a local so that later screens overwriting
							// NowMessageVoice do not change what this button replays.
							string voice = NowMessageVoice;
							UIEventListener.Get(NowMessageVoicePlayButton).onClick = delegate (GameObject g)
							{
								StopVoice();
								StopLogVoice();
								PlayLogVoice(voice);
							};
						}
					}
					break;
				}

				// 指定の深さまで進む
				int startIndex = _dataIndex;
				// Scans forward to the null that ends this command; _dataList always has one,
				// because every ScenarioDef row appends it.
				int? endIndex = null;
				for (int i = startIndex; true; i++)
				{
					if (_dataList[i] == null)
					{
						endIndex = i;
						break;
					}
				}
				// For "10","a","b",null: the command ID is 10, startIndex moves to 1, and
				// GetRange(1, 3 - 1) passes ["a","b"].
				int commandId = int.Parse(_dataList[startIndex++]);
				_commandTable[commandId].Exec(this, _scenarioUI, _dataList.GetRange(startIndex, (int)endIndex - startIndex));
				// Leaves the index on the closing null, so the next increment reads either the
				// next command or a screen-ending null.
				_dataIndex = (int)endIndex;
			}
		}

		private void Update_TransWaitTap()
		{
			// The countdown runs only in auto mode, with no scenario voice playing, not paused,
			// and a positive interval. When it reaches zero the timer is reloaded, the feed sound
			// plays, and the scenario moves to the next screen just as a tap would.
			if (_isAutoMessageMode && !_isPlayingVoice && !_isPausing && _autoMessageIntervalTimer > 0f)
			{
				_autoMessageIntervalTimer -= Time.deltaTime;
				if (_autoMessageIntervalTimer <= 0f)
				{
					SetAutoMessageIntervalTimer();
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_FEED_TEXT);
					SetState(STATE.EXEC);
				}
			}
		}

		/// <summary>
		/// Called when the typewriter finishes. In TRANSWAIT_END_MSG it moves to ALL_END if the
		/// stream is exhausted and to TRANSWAIT_TAP otherwise; in any other state only the
		/// callbacks run.
		/// </summary>
		public void OnEndMessage()
		{
			if (IsState(STATE.TRANSWAIT_END_MSG))
			{
				SetState(IsExecutedAllData() ? STATE.ALL_END : STATE.TRANSWAIT_TAP);
			}
			if (OnEndMessageCallback != null)
			{
				OnEndMessageCallback();
				OnEndMessageCallback = null;
			}
			if (!ScenarioUI.IsPlayVoice)
			{
				// Voiceの再生が無効なら即座に終了扱い（ログボイス用）
				OnStopVoice();
			}
		}

		public void OnClick()
		{
			// Taps in any state other than these two are ignored.
			if (IsState(STATE.TRANSWAIT_TAP))
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_FEED_TEXT);
				SetState(STATE.EXEC);
			}
			else if (IsState(STATE.TRANSWAIT_END_MSG))
			{
				// A tap while text is still printing shows the rest of the message instead of
				// advancing.
				_scenarioUI.ShowMessageToLast();
			}
		}

		/// <summary>
		/// Shared end-of-voice handling, reached from StopVoice, CheckVoiceEnd and OnEndMessage.
		/// </summary>
		private void OnStopVoice()
		{
			_isPlayingVoice = false;
			foreach (ScenarioData.CharaData data in SpeakingCharaList)
			{
				data.SetSpeakFace(false);
			}
			if (OnEndVoiceCallback != null)
			{
				OnEndVoiceCallback();
				OnEndVoiceCallback = null;
			}
		}

		/// <summary>
		/// Scans every character effect and repositions the ones whose position follows the moved
		/// character.
		/// </summary>
		private void OnChangeCharaPos(ScenarioData.CharaData chara)
		{
			foreach (string key in CharaEffectList.Keys)
			{
				ScenarioData.PrefabData data = CharaEffectList[key];
				if (data.PosFollowTargetChara == chara)
				{
					data.UpdatePos();
				}
			}
		}

		/// <summary>
		/// Same scan as OnChangeCharaPos, for effects that follow the character's layer.
		/// </summary>
		private void OnChangeCharaLayer(ScenarioData.CharaData chara)
		{
			foreach (string key in CharaEffectList.Keys)
			{
				ScenarioData.PrefabData data = CharaEffectList[key];
				if (data.LayerFollowTargetChara == chara)
				{
					data.UpdateLayerFollow();
				}
			}
		}

		/// <summary>
		/// Same scan as OnChangeCharaPos, for effects that follow the character's direction.
		/// </summary>
		private void OnChangeCharaDir(ScenarioData.CharaData chara)
		{
			foreach (string key in CharaEffectList.Keys)
			{
				ScenarioData.PrefabData data = CharaEffectList[key];
				if (data.DirFollowTargetChara == chara)
				{
					data.UpdateDirFollow();
				}
			}
		}

		public void OnEndPlayMovie()
		{
			// The movie is stopped whatever the state, but the scenario only advances when a
			// screen is waiting for the movie to end.
			Cute.Toolbox.MovieManager.Stop();

			if (IsState(STATE.TRANSWAIT_END_PLAYMOVIE))
			{
				SetState(STATE.EXEC);
			}
			// Gives control of the screen sleep timeout back to the system setting.
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}

		public void SetState(STATE state)
		{
			// Re-entering the current state is a no-op, so OnAllEnd fires only on the first move
			// into ALL_END.
			if (IsState(state))
			{
				return;
			}
			if (IsState(STATE.ENDWAIT))
			{
				return;
			}
			_state = state;
			if (IsState(STATE.ALL_END))
			{
				_scenarioUI.OnAllEnd();
			}
		}

		private bool IsState(STATE state)
		{
			return (_state == state);
		}

		public bool IsExecutedAllData()
		{
			// With the 8-entry _dataList from ScenarioDef and _dataIndex at 7, 7 + 1 >= 8 is true,
			// so the final screen leads to ALL_END.
			return (_dataIndex + 1 >= _dataList.Count);
		}

		public void SetAutoMessageMode(bool isAuto)
		{
			// A repeated call with the same value does nothing, so it does not restart the
			// countdown.
			if (_isAutoMessageMode == isAuto)
			{
				return;
			}
			_isAutoMessageMode = isAuto;
			if (_isAutoMessageMode)
			{
				SetAutoMessageIntervalTimer();
			}
		}

		private void SetAutoMessageIntervalTimer()
		{
			_autoMessageIntervalTimer = _scenarioUI.GetIntervalOnAutoMessageMode();
		}

		public void SetPause(bool isPause)
		{
			_isPausing = isPause;
			// The interval is reloaded on both pause and resume, so auto-advance waits a full
			// interval after either.
			SetAutoMessageIntervalTimer();
		}

		public void SkipMovie()
		{
			OnEndPlayMovie();
		}

		public void PlayVoice(string id)
		{
			// With voices disabled, no voice plays and _isPlayingVoice stays false, so
			// CheckVoiceEnd does nothing.
			if (!ScenarioUI.IsPlayVoice) return;

			GameMgr.GetIns().GetSoundMgr().PlayVoiceScenario(id, _voiceStop_FadeOutTime);
			_isPlayingVoice = true;
		}

		private void StopVoice()
		{
			if (_isPlayingVoice)
			{
				GameMgr.GetIns().GetSoundMgr().StopVoiceAll(_voiceStop_FadeOutTime);
				OnStopVoice();
			}
		}

		private void CheckVoiceEnd()
		{
			// Lip sync and end detection apply only to scenario voices; log replays use a separate
			// flag.
			if (!_isPlayingVoice) return;

			if (!GameMgr.GetIns().GetSoundMgr().IsVoicePlaying())
			{
				// ボイスが終了していたら停止処理を実施
				OnStopVoice();
			}
			else if (SpeakingCharaList.Count > 0)
			{
				// 口パクチェック
				float peakLevel;
				// peakLevels[0] is the first channel's peak on the voice bus, whose analyzer the
				// constructor enabled.
				CriAtomExAsr.BusAnalyzerInfo busInfo = CriAtom.GetBusAnalyzerInfo(VOICE_BUS_NAME);

				// ピークレベル近辺の音声が常に出ているのでRMSは使わずにPeakLevelだけを使う
				peakLevel = busInfo.peakLevels[0];

				// 音声ボリューム（フェード用）情報取得
				SoundMgr sndMgr = GameMgr.GetIns().GetSoundMgr();
				// Mute counts as volume 0, so the mouth threshold scales with what is actually
				// audible.
				float voiceVol = (!sndMgr.IsVoiceMuted()) ? sndMgr.GetVoiceVolume() : 0f;

				// 大きさが閾値未満だと口パクが動かないのでボリューム0扱いにする
				if (voiceVol < _scenarioUI.m_thresholdVoiceVolOpenMouth || !ScenarioUI.IsPlayVoice)
				{
					voiceVol = 0f;
				}

				// ピークレベルが指定の値を上回ったら口を開く
				bool isSpeakFace = (peakLevel >= _scenarioUI.m_thresholdPeakLevelOpenMouth * voiceVol);

				foreach (ScenarioData.CharaData data in SpeakingCharaList)
				{
					data.SetSpeakFace(isSpeakFace);
				}
			}
		}

		/// <summary>
		/// Uses its own flag, so CheckVoiceEnd neither animates mouths nor fires OnEndVoiceCallback
		/// for a replayed log voice.
		/// </summary>
		private void PlayLogVoice(string id)
		{
			GameMgr.GetIns().GetSoundMgr().PlayVoiceScenario(id, _voiceStop_FadeOutTime);
			_isPlayingVoice_Log = true;
		}

		public void StopLogVoice()
		{
			if (_isPlayingVoice_Log)
			{
				GameMgr.GetIns().GetSoundMgr().StopVoiceAll(_voiceStop_FadeOutTime);
				_isPlayingVoice_Log = false;
			}
		}

		public void SetBgmVolume(float vol)
		{
			// Changes the CRI category "Sub_bgm"; it is called both from SetCommonParam and as a
			// public entry point.
			CriAtom.SetCategoryVolume("Sub_bgm", vol);
		}

		public void SetEnvSoundVolume(float vol)
		{
			// The ambient sound volume is applied to the CRI category "Sub_se".
			CriAtom.SetCategoryVolume("Sub_se", vol);
		}
	}
}
