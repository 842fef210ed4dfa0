/*
 * Plays background music, sound effects and voice through CRI Atom sources that Start collects
 * from the children of three parent objects. Start also gives each player a fader and then assigns
 * this component to Toolbox.AudioManager, so the arrays and counts the other methods use exist
 * only after Start has run. Cue sheets are registered with CriAtom through AddCueSheet. The play
 * methods check that a sheet is usable and then pick a source. BGM restarts are blocked by the
 * stored _bgmName, or by the _bgmCue and _cueId pair, and StopBgm clears these. An SE play takes
 * the first source in Stop state and records what it plays in _playingSe at the same index, which
 * the IsPlaySe and IsPrepSe queries read back.
 */
namespace Cute
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;

	#region SoundData

	/// <summary>
	/// Names one sound by cue sheet (_acbName), cue name and cue id. PlaySeFromName stores -1 as
	/// the id, and PlaySe stores the sheet name in both name fields.
	/// </summary>
	public struct SoundData
	{
		public string _acbName;
		public string _cueName;
		public int _cueId;

		public SoundData(string acbName, string cueName, int cueId)
		{
			_acbName = acbName;
			_cueName = cueName;
			_cueId = cueId;
		}
	}

	#endregion

	#region AudioManager

	public class AudioManager : MonoBehaviour, IManager
	{
		#region BGM

		[SerializeField]
		private GameObject			_bgmParent			= null;

		/// <summary>
		/// Start replaces any inspector assignment with every CriAtomSource under _bgmParent. An
		/// index into this array is the bgmId taken by the BGM methods.
		/// </summary>
		[SerializeField]
		private CriAtomSource []	_bgm;					// BGMオブジェクト数
		/// <summary>
		/// Cached length of _bgm, set in Start and used as the loop bound by PauseAllBgm.
		/// </summary>
		private int					_bgmSourceCount;		// BGMオブジェクト数

		#endregion

		#region SE

		[SerializeField]
		private GameObject			_seParent			= null;

		[SerializeField]
		private CriAtomSource []	_se;					// SEオブジェクト数
		private int					_seSourceCount;			// SEオブジェクト数

		/// <summary>
		/// Parallel to _se: entry i holds the sheet, cue name and id last started on _se[i].
		/// Stopping a source does not clear its entry, so readers also check the source status.
		/// </summary>
		private SoundData[] _playingSe;

		#endregion
			
		#region VOICE

		[SerializeField]
		private GameObject			_voiceParent			= null;

		[SerializeField]
		private CriAtomSource[]		_voice					= null;

		private	int					_voiceSourceCount;					// voiceのｿｰｽ数

		#endregion

		#region BGM Special

		/// <summary>BGMがポーズ中かどうか</summary>
		private bool	_bgmPlaySuspend;

		/// <summary>
		/// Given in milliseconds; Start sets it on every BGM player. StopFadeBgm overrides it per
		/// player.
		/// </summary>
		private const int	BGM_FADEOUT_TIME		= 500;					// BGMのフェードアウト時間(ミリ秒)
		private const int	SONG_PREVIEW_FADE_TIME		= 500;				// 楽曲プレビュー再生時のフェード時間(ミリ秒)
		private const int	SONG_PREVIEW_FADE_SPACE_TIME = 1500;			// 楽曲プレビュー再生時の空き時間(ミリ秒)

		#endregion

		#region SE Special

		/// <summary>
		/// Given in seconds; the StopSe overloads and StopSeAll multiply it by 1000, so the default
		/// fade-out is 500 ms.
		/// </summary>
		private const float	SE_FADE_TIME		= 0.5f;					// SEのデフォルト値Fadetime(再生 & 停止)

		#endregion

		#region Delay

		public const int	DELAY_TIME_OFFSET		= -4;	// 	ディレイ補正

		#endregion

		#region Sound Ratio

		private const float VOULMN_BOOST_FACTOR = 1.5f;	// 全体音量を調整する倍率

		#endregion
			
		#region Path & Filename

		/// <summary>
		/// The {0} forms are format strings, while the plain forms are appended to names in
		/// PlayBgmFromName and stripped from names in AddCueSheet and RemoveCueSheet.
		/// </summary>
		public const string ACB_EXTENSION_WITHPARAM = "{0}.acb";	// acbデータの拡張子
		public const string ACB_EXTENSION				= ".acb";	// acbデータの拡張子
		public const string AWB_EXTENSION_WITHPARAM	= "{0}.awb";	// awbデータの拡張子
		public const string AWB_EXTENSION				= ".awb";	// awbデータの拡張子

		/// <summary>
		/// Subfolder prefixes that are placed in front of file names when building paths.
		/// RemoveCueSheet strips only the BGM and SE prefixes from names.
		/// </summary>
		private const string STR_SUBFOLDER_BGM		= "b/";		// サブフォルダー(BGM)
		public const string STR_SUBFOLDER_SE			= "s/";		// サブフォルダー(SE)
		private const string STR_SUBFOLDER_SONG		= "l/";		// サブフォルダー(楽曲)
		private const string STR_SUBFOLDER_VOICE		= "v/";		// サブフォルダー(音声)
		private const string STR_SUBFOLDER_STORY		= "c/";		// サブフォルダー(ストーリー)
		private const string STR_SUBFOLDER_ROOM		= "r/";		// サブフォルダー(部屋)

		/// <summary>
		/// AddCueSheet resolves a sheet with one of these names relative to its subfolder, not
		/// under persistentDataPath.
		/// </summary>
		private string[]	STR_PREINSTALL_FILENAME = new string[] { "preinstall" };	// プレインストールファイル名(起動時に使用する音声)

		#endregion

		/// <summary>初期化完了判定用</summary>
		protected bool	_isRedy;
		/// <summary>無音モード</summary>
		private bool	_noSeMode;	

		/// <summary>SEボリューム計算用playback(ハンドル廃止しても使用してるため残しています)</summary>
		private CriAtomExPlayback	_playback;

		/// <summary>BGMボリューム計算用playback(ハンドル廃止しても使用してるため残しています)</summary>
		private CriAtomExPlayback	_bgmPlayback;

		/// <summary>エフェクト同期用サンプルタイム格納変数(SE用)</summary>
		private float				_sampleTime;

		/// <summary>エフェクト同期用ディレイタイム格納変数</summary>
		private int					_delayTime;
		/// <summary>
		/// GetDelayTimeFromCRI reads this value and divides it by 10.
		/// </summary>
		private int					_criDelayTime;

		/// <summary>CRIの初回初期化対策</summary>
		private int					_criInitializeCount;
		/// <summary>
		/// Once _criInitializeCount reaches this value, GetDelayTimeFromCRI returns 0.
		/// </summary>
		private const int			CRI_RETRY_COUNT = 3;

		/// <summary>
		/// PlayBgmFromName compares a new cue name against this value. StopBgm clears it, and a
		/// successful play sets it.
		/// </summary>
		private string				_bgmName = string.Empty;		// BGMキュー名
		/// <summary>
		/// PlayBgmFromId compares against this together with _bgmCue. StopBgm does not reset it.
		/// </summary>
		private int					_cueId = -1;					// キューネーム
		private string				_bgmCue = string.Empty;		// 再生中のBGMの(DataName:CueName)

		/// <summary>
		/// Voice用マスタ音量
		/// </summary>
		public const float			VOICE_MASTER_VOLUME = 0.8f;

		/// <summary>
		/// 音声再生終了時のコールバック
		/// </summary>
		private System.Action		_callbackVoiseEnd;

		/// <summary>
		/// OnDestroy disposes every ACB held here.
		/// </summary>
		private Dictionary<string, CriAtomExAcb> _acbDictionary = new Dictionary<string, CriAtomExAcb>();

		#region public変数

		public bool isRedy
		{
			get
			{
				return _isRedy;
			}
		}

		public int delayTime
		{
			get
			{
				return _delayTime;
			}
			set
			{
				_delayTime = value;
			}
		}

		public string bgmName
		{
			get
			{
				return _bgmName;
			}
			set
			{
				_bgmName = value;
			}
		}

		public int cueId
		{
			get
			{
				return _cueId;
			}
			set
			{
				_cueId = value;
			}
		}

		public string bgmCue
		{
			get
			{
				return _bgmCue;
			}
			set
			{
				_bgmCue = value;
			}
		}

		/// <summary>
		/// Voice開始の時にダウンロード必要の有無を変数で判別する
		/// </summary>
		public bool isDownloadVoiceUse = true;

		#endregion

		private void Awake()
		{
		}

		/// <summary>
		/// Runs as a coroutine but ends in its first step. Each BGM player gets a fader, reset
		/// fader parameters and a 500 ms fade-out. SE and voice players get a fader and reset
		/// parameters only.
		/// </summary>
		private IEnumerator Start()
		{
			// BGM
			CriAtomExPlayer player								= null;
			_bgm = _bgmParent.GetComponentsInChildren<CriAtomSource>();
			_bgmSourceCount										= _bgm.Length;
			for ( int i = 0; i < _bgmSourceCount; i++ )
			{
				player = _bgm[i].player;
				player.AttachFader();
				player.ResetFaderParameters();
				player.SetFadeOutTime( BGM_FADEOUT_TIME );
			}

			// SE
			_se = _seParent.GetComponentsInChildren<CriAtomSource>();
			_seSourceCount										= _se.Length;
			// Sized to the SE source count so that an index into _playingSe always refers to the
			// same source in _se.
			_playingSe							= new SoundData[ _seSourceCount ];
			for ( int i = 0; i < _seSourceCount; i++ )
			{
				player = _se[i].player;
				player.AttachFader();
				player.ResetFaderParameters();
			}

			// Voice
			_voice = _voiceParent.GetComponentsInChildren<CriAtomSource>();
			_voiceSourceCount										= _voice.Length;
			for ( int i = 0; i < _voiceSourceCount; i++ )
			{
				player = _voice[i].player;
				player.AttachFader();
				player.ResetFaderParameters();
			}
			// Assigned last, so Toolbox.AudioManager is set only after every array and count is
			// ready.
			Toolbox.AudioManager = this;
			yield break;
		}

		/// <summary>
		/// Clears _noSeMode, which FindSe checks before it hands out a source.
		/// </summary>
		public void	ResetSoundMode()
		{
			_noSeMode = false;
		}

		private void Update()
		{
		}

		#region 汎用関数

		/// <summary>
		/// 全BGMのPause
		/// </summary>
		/// <param name="pauseStatus">ポーズ状態</param>
		public void PauseAllBgm( bool pauseStatus )
		{
			// On pause, _bgmPlaySuspend becomes true only if at least one source was Playing or
			// Prep. On resume, every BGM source is unpaused only when the flag is set. The flag
			// stays as it is until the next pause call.
			if ( pauseStatus )
			{
				_bgmPlaySuspend = false;
				for ( int i = 0; i < _bgmSourceCount; ++i )
				{
					if ( CriAtomSource.Status.Playing == _bgm[i].status || CriAtomSource.Status.Prep == _bgm[i].status )
					{
						_bgm[i].Pause( true );
						_bgmPlaySuspend = true;
					}
				}
			}
			else
			{
				if ( _bgmPlaySuspend )
				{
					for ( int i = 0; i < _bgmSourceCount; ++i )
					{
						_bgm[i].Pause( false );
					}
				}
			}
		}

		/// <summary>
		/// 楽曲の長さを返します
		/// </summary>
		/// <param name="acbName"></param>
		/// <returns></returns>
		public long GetMusicLength(string acbName)
		{
			// Reads the cue at index 0 of the named ACB and returns the length reported by CRI.
			// Returns -1 when the ACB is not found or the cue info cannot be read.
			CriAtomExAcb acb = CriAtom.GetAcb(acbName);
			CriAtomEx.CueInfo cueInfo = new CriAtomEx.CueInfo();
			if (acb != null && acb.GetCueInfo(0, out cueInfo))
			{
				return cueInfo.length;
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// 使用できるキューシートかを返します
		/// </summary>
		/// <param name="cueName"></param>
		/// <returns></returns>
		public bool IsAvailableCueSheet(string cueName)
		{
			CriAtomCueSheet cueSheet = CriAtom.GetCueSheet(cueName);
			// A sheet is usable only when it is registered and its ACB is loaded.
			return null != cueSheet && null != cueSheet.acb;
		}

		/// <summary>
		/// キューシートを追加する
		/// </summary>
		/// <param name="_name"></param>
		/// <param name="acbFile"></param>
		/// <param name="awbname"></param>
		/// <returns></returns>
		public bool AddCueSheet(string _name, string acbFile, string subFolderPath, string awbname = "")
		{
			// Strips every ".acb" from the sheet name, so "title.acb" and "title" register the
			// same sheet.
			_name = _name.Replace(ACB_EXTENSION, string.Empty);

			// A sheet already registered under either the name or the raw acbFile counts as
			// success, and nothing is reloaded.
			if (null != CriAtom.GetCueSheet(_name) || null != CriAtom.GetCueSheet(acbFile))
			{
				return true;
			}

			bool isPreinstall = false;
			// Case-sensitive match against the preinstall names.
			for (int i = 0, Max = STR_PREINSTALL_FILENAME.Length; i < Max; i++)
			{
				if (0 == string.Compare(_name, STR_PREINSTALL_FILENAME[i]))
				{
					isPreinstall = true;
					break;
				}
			}
			if (isPreinstall)
			{
				// For a preinstall sheet the path stays relative: with subFolderPath "b/" and
				// acbFile "x.acb" the result is "b/x.acb".
				acbFile = string.Format("{0}{1}", subFolderPath, acbFile);
				awbname = string.Format("{0}{1}", subFolderPath, awbname);
			}
			else
			{
				// Any other sheet is loaded from persistentDataPath + "/" + subfolder + file. The
				// AWB name is joined to the same folder.
				acbFile = string.Format("{0}/{1}{2}", Application.persistentDataPath, subFolderPath, acbFile);
				awbname = string.Format("{0}/{1}{2}", Application.persistentDataPath, subFolderPath, awbname);
			}

			CriAtomCueSheet cueSheet = CriAtom.AddCueSheet(_name, acbFile, awbname);
			if (null == cueSheet)
			{
				return false;
			}
			else
			{
				//キューシートがインストールされていない場合は、acbにnullが入る仕様になっています

				//ファイルパスに実ファイルがあることの確認を行ってください
				//ファイルパスは指定できており、かつファイルも存在しているのにエラーとなる場合は
				//CriWareInitializer の [Max Path Length] を拡張するといいでしょう
				//     Max Path Lengthは、ファイルパスの最大長を指定します （＝string.Copy の sizeof）
				//     可変の Path Length では、メモリコピーが遅くなるので、最大長固定としています
				if (null == cueSheet.acb)
				{
					// Removing a sheet whose ACB failed to load keeps it from staying registered.
					// Without this, the early return at the top would report success on the next
					// try without loading anything.
					RemoveCueSheet(_name);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Works like AddCueSheet, but the paths are used exactly as given and only _name is
		/// checked for an existing registration.
		/// </summary>
		public bool AddCueSheetFromFileName(string _name, string acbFile, string awbname)
		{
			_name = _name.Replace(ACB_EXTENSION, string.Empty);

			if (null != CriAtom.GetCueSheet(_name))
			{
				return true;
			}

			CriAtomCueSheet cueSheet = CriAtom.AddCueSheet(_name, acbFile, awbname);
			if (null == cueSheet)
			{
				return false;
			}
			else
			{
				//キューシートがインストールされていない場合は、acbにnullが入る仕様になっています

				//ファイルパスに実ファイルがあることの確認を行ってください
				//ファイルパスは指定できており、かつファイルも存在しているのにエラーとなる場合は
				//CriWareInitializer の [Max Path Length] を拡張するといいでしょう
				//     Max Path Lengthは、ファイルパスの最大長を指定します （＝string.Copy の sizeof）
				//     可変の Path Length では、メモリコピーが遅くなるので、最大長固定としています
				if (null == cueSheet.acb)
				{
					RemoveCueSheet(_name);
					return false;
				}
			}
			return true;
		}


		/// <summary>
		/// キューシートを取り出す
		/// サブフォルダがある時はぺたHA込み(s/,b/など)
		/// </summary>
		/// <param name="name"></param>
		public void RemoveCueSheet(string name)
		{
			//IDからサウンドデータを取得する時に拡張子が含まれるのでここで削除
			name = name.Replace(AWB_EXTENSION, string.Empty);
			// Replace removes each occurrence anywhere in the name, not only at its ends. With the
			// extensions and the "s/" and "b/" prefixes removed, "s/foo.acb" and "foo" name the
			// same sheet. The "v/" prefix is not stripped.
			name = name.Replace(ACB_EXTENSION, string.Empty);
			name = name.Replace(STR_SUBFOLDER_SE, string.Empty);
			name = name.Replace(STR_SUBFOLDER_BGM, string.Empty);
			CriAtom.RemoveCueSheet(name);
		}

		/// <summary>
		/// キューシートを取り出す
		/// サブフォルダがある時はぺたHA込み(s/,b/など)
		/// </summary>
		/// <param name="nameList"></param>
		public void RemoveCueSheet(List<string> nameList)
		{
			// Removes each listed name in order, using the same name normalisation as the
			// single-name overload.
			for (int i = 0; i < nameList.Count; ++i)
				RemoveCueSheet(nameList[i]);
		}

		#endregion

		#region GetSampleTime

		/// <summary>
		/// sampleTime(秒)を取得
		/// </summary>
		/// <returns>SEのsampleTime.</returns>
		public float GetSampleTime()
		{
			// Seconds equal samples divided by the rate: 96000 samples at 48000 Hz gives 2.0. When
			// the sample query fails, the last value stored in _sampleTime is returned.
			long num = 0;
			int rate = 0;
			if( _playback.GetNumPlayedSamples( out num, out rate ) )
			{
				_sampleTime = (float)num / (float)rate;
			}
			return _sampleTime;
		}
		#endregion

		void OnDestroy()
		{
			foreach( KeyValuePair<string, CriAtomExAcb> item in _acbDictionary )
			{
				item.Value.Dispose();
			}
		}

		/// <summary>
		/// 正しいディレイタイムを取得（未初期化時0）
		/// </summary>
		/// <returns>The delay time from cri.</returns>
		public int GetDelayTimeFromCRI()
		{
			// Integer division drops the remainder, so a stored 127 gives 12. Once the retry count
			// is reached, 0 is returned in place of a value that may be wrong.
			int delayTime = 0;

			// 正しくないディレイタイム値が入っているかもしれない時は0でおく
			if( _criInitializeCount >= CRI_RETRY_COUNT )
			{
				return delayTime;
			}
			delayTime = _criDelayTime / 10;
			return delayTime;
		}

		#region Bgm

		public CriAtomSource GetBgmSource(int bgmId)
		{
			// No bounds check; bgmId must lie in 0 to GetBgmMaxCount() - 1.
			return _bgm[bgmId];
		}

		public int GetBgmMaxCount()
		{
			return _bgmSourceCount;
		}

		/// <summary>
		/// BGM音量を更新する
		/// </summary>
		/// <param name="level">Level.</param>
		/// <param name="mute">If set to <c>true</c> mute.</param>
		/// <param name="bgmId">BGMID.-1のときは、全BGMの音量を更新する</param>
		public void VolumeUpdate_Bgm( int level, bool mute, int bgmId = -1 )
		{
			// The level is scaled by 0.1, so 7 becomes 0.7. A negative bgmId updates every BGM
			// source.
			if ( bgmId < 0 )
			{
				for ( int i = 0, Max = _bgm.Length; i < Max; ++i )
				{
					Volume_Bgm( ((float)level * 0.1f), mute, i );
				}
			}
			else
			{
				Volume_Bgm( ((float)level * 0.1f), mute, bgmId );
			}
		}

		/// <summary>
		/// Set BGM volume.
		/// </summary>
		/// <param name="level">Level.</param>
		/// <param name="mute">If set to <c>true</c> mute.</param>
		/// <param name="bgmId">Bgm id.</param>
		public void Volume_Bgm( float level, bool mute, int bgmId = -1 )
		{
			// Mute forces the level to 0. After the volume is set, player.Update pushes it to
			// _bgmPlayback, which is the handle returned by the most recent BGM play on any
			// source.
			if ( mute )
			{
				level = 0;
			}
			if ( bgmId < 0 )
			{
				for ( int i = 0, Max = _bgm.Length; i < Max; ++i )
				{
					_bgm[i].volume = level;
					var player = _bgm[i].player;
					player.Update( _bgmPlayback );
				}
			}
			else
			{
				_bgm[bgmId].volume = level;
				var player = _bgm[bgmId].player;
				player.Update( _bgmPlayback );
			}
		}

		/// <summary>
		/// BGMをチェックする
		/// </summary>
		/// <param name="bgmId">BGMID</param>
		/// <returns>trueなら再生中</returns>
		public bool IsPlayBgm(int bgmId = 0)
		{
			// A source in Prep also counts, so a cue that is still being prepared reports true.
			if (_bgm[bgmId].status == CriAtomSource.Status.Playing || _bgm[bgmId].status == CriAtomSource.Status.Prep)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Bgmの再生
		/// </summary>
		/// <returns>-1:同じ曲を流そうとしています</returns>
		/// <param name="cueSheet">流したい曲の含まれるキューシートの名前(何度も呼ばれる為多様しないように)</param>
		/// <param name="cueName">流したい曲の名前</param>
		/// <param name="acbName">流したい曲の名前</param>
		/// <param name="awbName">AWBファイルを使用する場合の名前</param>
		/// <param name="bgmId">BGMのID</param>
		public int PlayBgmFromName(string cueSheet, string cueName, string acbName, string awbName = "", int bgmId = 0, bool loop = true, float FadeTime = 0f, float OffsetTime = 0f, long startTime = 0L)
		{
			// Returns -1 when cueName equals the stored _bgmName, or when the sheet cannot be
			// added, and 0 when playback starts. Only the cue name is compared, so the same cue
			// name from a different sheet is also skipped.
			if (_bgmName == cueName)
			{
				return -1;
			}

			string acbNameFilePath = string.Empty;
			string awbNameFilePath = string.Empty;
			// An empty ACB or AWB name leaves that path empty. Otherwise the extension is appended
			// before the path goes to AddCueSheet.
			if (acbName.CompareTo(string.Empty) != 0)
			{
				acbNameFilePath = acbName + ACB_EXTENSION;
			}
			if (awbName.CompareTo(string.Empty) != 0)
			{
				awbNameFilePath = awbName + AWB_EXTENSION;
			}

			if (true == AddCueSheet(cueSheet, acbNameFilePath, STR_SUBFOLDER_BGM, awbNameFilePath))
			{
				// StopBgm also clears _bgmName and _bgmCue before the new cue is assigned to the
				// source.
				StopBgm(bgmId);
				_bgm[bgmId].cueSheet = cueSheet;
				_bgm[bgmId].cueName = cueName;
				// フェードイン開始時間を保存したのでいったんセット
				_bgm[bgmId].player.ResetFaderParameters();
				_bgm[bgmId].player.SetStartTime(startTime);
				// Seconds become milliseconds: a FadeTime of 1.5 gives 1500.
				_bgm[bgmId].player.SetFadeInTime( (int)(FadeTime * 1000.0f) );
				_bgm[bgmId].player.SetFadeInStartOffset( (int)( OffsetTime * 1000.0f) );
				_bgm[bgmId].loop = loop;
				_bgmPlayback = _bgm[bgmId].Play();

				//最初以外の再生だけ保存
				_bgmName = cueName;

				return 0;
			}

			return -1;
		}

		/// <summary>
		/// Bgmの再生
		/// </summary>
		/// <param name="cueSheet"></param>
		/// <param name="cueId"></param>
		/// <param name="bgmId"></param>
		public int PlayBgmFromId(string cueSheet, int cueId, int bgmId = 0, bool loop = true, float FadeInfime = 0f, float OffsetTime = 0f, long startTime = 0L)
		{
			//fromeNameで流したい曲かどうか判断している
			//fromIdで同じ曲を流そうとしていた
			if (_bgmCue == cueSheet && cueId == _cueId)
			{
				return -1;
			}

			if (CriAtom.GetCueSheet(cueSheet) != null)
			{
				StopBgm(bgmId);
				_bgm[bgmId].cueSheet = cueSheet;
				// フェードイン開始時間を保存したのでいったんセット
				_bgm[bgmId].player.ResetFaderParameters();
				_bgm[bgmId].player.SetStartTime(startTime);
				_bgm[bgmId].player.SetFadeInTime((int)(FadeInfime * 1000.0f));
				_bgm[bgmId].player.SetFadeInStartOffset((int)(OffsetTime * 1000.0f));
				_bgm[bgmId].loop = loop;
				_bgmPlayback = _bgm[bgmId].Play( cueId );

				//Bgmを流したら保存する値
				_cueId = cueId;
				_bgmCue	= cueSheet;
			}
			else
			{
				return 0;
			}

			return 1;
		}

		/// <summary>
		/// Bgmの停止
		/// </summary>
		/// <param name="bgmId">BGMのID</param>
		public void StopBgm(int bgmId = 0)
		{
			// Clearing _bgmName and _bgmCue on every stop lets PlayBgmFromName and PlayBgmFromId
			// restart the same cue afterwards.
			_bgmName = string.Empty;
			_bgmCue = string.Empty;
			_bgm[bgmId].Stop();
		}

		//Bgmの一時停止
		public void PauseBgm(bool isPause, int bgmId = 0)
		{
			_bgm[bgmId].Pause(isPause);
		}

		#region Bgm Utility

		/// <summary>
		/// Bgmの徐々に停止
		/// </summary>
		/// <param name="bgmId">BGMのID</param>
		/// <param name="time">フェードに掛かる時間</param>
		public void StopFadeBgm(int bgmId = 0, float time = 0.5f)
		{
			// Sets the fade-out on the player, in milliseconds (0.5 becomes 500), before stopping.
			// The value stays on that player until it is set again.
			CriAtomExPlayer player = _bgm[bgmId].player;
			player.SetFadeOutTime((int)(time * 1000.0f));
			StopBgm(bgmId);
		}

		/// <summary>
		/// BGMを再生中、音量を変えます
		/// </summary>
		/// <param name="volume">Volume.</param>
		public void SetBgmVolume(float volume)
		{
			// Forwards the volume to the sound manager reached through GameMgr; the sources in
			// _bgm are not changed here.
			GameMgr.GetIns().GetSoundMgr().SetBgmVolume(volume);
		}

		/// <summary>
		/// Timerを使った任意メソッドのディレイ呼出し
		/// </summary>
		/// <param name="waitTime">Wait time.</param>
		/// <param name="process">Process.</param>
		public void StartCoroutine_DelayMethod(float waitTime, System.Action process)
		{
			// The coroutine runs on this component, so Unity stops it if this GameObject is
			// deactivated or destroyed.
			StartCoroutine(Timer.DelayMethod(waitTime, process));
		}

		#endregion

		#endregion

		/// <summary>
		/// SEの音量を更新する
		/// </summary>
		/// <param name="level">Level.</param>
		/// <param name="mute">If set to <c>true</c> mute.</param>
		public void VolumeUpdate_Se( int level, bool mute )
		{
			// The level is scaled by 0.1, so 5 becomes 0.5 for every SE source.
			Volume_Se( ((float)level * 0.1f), mute );
		}

		/// <summary>
		/// SEの音量を更新する
		/// </summary>
		/// <param name="level">Level.</param>
		/// <param name="mute">If set to <c>true</c> mute.</param>
		public void Volume_Se( float level, bool mute )
		{
			if (mute)
			{
				level = 0;
			}
			for (int i = 0; i < _seSourceCount; ++i)
			{
				_se[i].volume = level;
			}
		}

		/// <summary>
		/// Sfeの再生
		/// </summary>
		/// <returns>The se from identifier.-1:同じ曲を流そうとしています</returns>
		/// <param name="seData">Sound data.</param>
		/// <param name="loop">If set to <c>true</c> loop.</param>
		public int PlaySeFromId(ref SoundData seData, bool loop = false)
		{
			// FindSe picks a free source and gives its index. -1 is returned when no-SE mode is
			// on, when the sheet is unusable, or when every source is busy. The cue is played by
			// name, and the fade-out is set to 0 until a StopSe overload sets its own.
			int number = -1;
			CriAtomSource se = FindSe(ref seData, out number);
			if (se != null)
			{
				se.cueSheet = seData._acbName;
				se.loop = loop;
				CriAtomExPlayer player = se.player;

				player.ResetFaderParameters();
				player.SetFadeOutTime(0);

				se.Play(seData._cueName);
				// Recorded at the source's index so the IsPlaySe and IsPrepSe queries can find it.
				_playingSe[number] = seData;
				return number;
			}
			else
			{
				return number;
			}
		}

		/// <summary>
		/// Same steps as PlaySe: plays by cue id on the first free source and records the sheet
		/// name in both name fields.
		/// </summary>
		public int PlaySeFromId(string cueName, int cueId, bool loop = false)
		{
			if (IsAvailableCueSheet(cueName) == false)
			{
				return -1;
			}

			for (int i = 0; i < _seSourceCount; i++)
			{
				if (_se[i].status == CriAtomSource.Status.PlayEnd)
				{
					_se[i].Stop();
				}
				if ((_se[i].status == CriAtomSource.Status.Stop))
				{
					_se[i].cueSheet = cueName;
					_se[i].loop = loop;

					_se[i].Play(cueId);
					_playingSe[i] = new SoundData(cueName, cueName, cueId);

					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Scans sources in order. A source in PlayEnd is stopped so that it reaches Stop and can
		/// be reused, and the first source in Stop is returned, so low indices are reused first.
		/// Logs an error when the sheet is unusable.
		/// </summary>
		CriAtomSource FindSe(ref SoundData seData, out int index)
		{
			index = -1;

			if (_noSeMode)
			{
				return null;
			}

			if (IsAvailableCueSheet(seData._acbName) == false)
			{
				Debug.LogError(string.Format("No Include Acb!!!:{0},{1}", seData._acbName, seData._cueName));
				return null;
			}

			//Stopしても、CheckSeで残りを取得する為、PlayEndの物は止めておく
			for (int i = 0; i < _seSourceCount; i++)
			{
				if (_se[i].status == CriAtomSource.Status.PlayEnd)
				{
					_se[i].Stop();
				}
				if ((_se[i].status == CriAtomSource.Status.Stop))
				{
					index = i;
					return _se[i];
				}
			}
			return null;
		}

		/// <summary>
		/// SEの再生
		/// </summary>
		/// <returns>-1:同じ曲を流そうとしています</returns>
		/// <param name="cueName">Cue name.</param>
		/// <param name="cueId">Cue identifier.</param>
		/// <param name="loop">If set to <c>true</c> loop.</param>
		public int PlaySe(string cueName, int cueId, bool loop = false)
		{
			if (IsAvailableCueSheet(cueName) == false)
			{
				return -1;
			}

			for (int i = 0; i < _seSourceCount; i++)
			{
				if (_se[i].status == CriAtomSource.Status.PlayEnd)
				{
					_se[i].Stop();
				}
				if ((_se[i].status == CriAtomSource.Status.Stop))
				{
					_se[i].cueSheet = cueName;
					_se[i].loop = loop;

					_se[i].Play(cueId);
					// The sheet name fills both name fields, so IsPlaySe(cueName, cueId) matches
					// these sounds by sheet name and id.
					_playingSe[i] = new SoundData(cueName, cueName, cueId);
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// An index outside the source range is ignored. ResumeSe runs first so a paused sound is
		/// unpaused before the stop begins its fade-out. A fadeout of 0.5 gives 500 ms.
		/// </summary>
		public void StopSe(int index, float fadeout = SE_FADE_TIME)
		{
			if ((index < 0) || (index >= _seSourceCount))
			{
				return;
			}

			ResumeSe( index );

			_se[index].player.SetFadeOutTime( ( int )( fadeout * 1000.0f ) );
			_se[index].Stop();
		}

		/// <summary>
		/// 指定したキューネームのSEを終了させる
		/// </summary>
		/// <param name="cuename"></param>
		public void StopSe(string cuename, float fadeout = SE_FADE_TIME)
		{
			// Matches the source's cueName property, which PlaySeFromName assigns, and stops every
			// source that matches, not only the first.
			for (int i = 0; i < _se.Length; i++)
			{
				if ((_se[i].cueName.CompareTo(cuename) == 0))
				{
					ResumeSe( i );
					_se[i].player.SetFadeOutTime( (int)(fadeout * 1000.0f) );
					_se[i].Stop();
				}
			}
		}

		/// <summary>
		/// 再生してるSEをすべて終了する
		/// </summary>
		public void StopSeAll(float fadeout = SE_FADE_TIME)
		{
			// Stops each SE source by index with the same fade-out.
			for (int i = 0; i < _seSourceCount; i++)
			{
				StopSe(i, fadeout);
			}
		}

		/// <summary>
		/// Pauses only a source in Prep or Playing; other states and indices outside the range are
		/// ignored.
		/// </summary>
		public void PauseSe(int index)
		{
			if ((index < 0) || (index >= _seSourceCount))
			{
				return;
			}

			if ((_se[index].status != CriAtomSource.Status.Prep) && (_se[index].status != CriAtomSource.Status.Playing))
			{
				return;
			}
			_se[index].Pause(true);
		}

		/// <summary>
		/// Unpauses only a source whose status is Playing.
		/// </summary>
		public void ResumeSe(int index)
		{
			if ((index < 0) || (index >= _seSourceCount))
			{
				return;
			}

			if (_se[index].status != CriAtomSource.Status.Playing)
			{
				return;
			}
			_se[index].Pause(false);
		}

		/// <summary>
		/// Sfeが再生中かチェック
		/// </summary>
		/// <returns><c>true</c>, if play se was ised, <c>false</c> otherwise.</returns>
		/// <param name="cueName">Cue name.</param>
		/// <param name="cueId">Cue identifier.</param>
		public bool IsPlaySe(string cueName, int cueId)
		{
			for (int i = 0; i < _seSourceCount; ++i)
			{
				// 記録しているキューを参照して再生中のSEを確認する
				if (_playingSe[i]._cueName == cueName && _playingSe[i]._cueId == cueId)
				{
					// SE再生中
					if (_se[i].status == CriAtomSource.Status.Prep || _se[i].status == CriAtomSource.Status.Playing)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// 再生してるSEの送り状態数含む数をカウント
		/// </summary>
		/// <returns><c>true</c>, if play se was checked, <c>false</c> otherwise.</returns>
		/// <param name="cueSheetName">Cue sheet name.</param>
		/// <param name="cueName">Cue name.</param>
		/// <param name="number">Number.</param>
		public bool IsPlaySe(string cueSheetName, string cueName, out int number)
		{
			number = 0;
			for (int i = 0; i < _seSourceCount; ++i)
			{
				//再生中のシートネームとキューネームが同じかチェック
				if (_playingSe[i]._acbName == cueSheetName && _playingSe[i]._cueName == cueName)
				{

					//再生開始してたらカウント
					if (_se[i].status == CriAtomSource.Status.Playing)
					{
						number++;
					}
				}
			}
			if (number > 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// 再生してるSEの送り状態数をカウント
		/// </summary>
		/// <returns><c>true</c>, if play se prep was checked, <c>false</c> otherwise.</returns>
		/// <param name="cueSheetName">Cue sheet name.</param>
		/// <param name="cueName">Cue name.</param>
		/// <param name="number">Number.</param>
		public bool IsPrepSe(string cueSheetName, string cueName, out int number)
		{
			number = 0;
			for (int i = 0; i < _seSourceCount; ++i)
			{
				//再生中のシートネームとキューネームが同じかチェック
				if (_playingSe[i]._acbName == cueSheetName && _playingSe[i]._cueName == cueName)
				{
					//再生準備中ならカウント
					if (_se[i].status == CriAtomSource.Status.Prep)
					{
						number++;
					}
				}
			}
			if (number > 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// SEの再生の関連状態をすべてリセットして停止させる。
		/// </summary>
		public void ResetSe()
		{
			for (int i = 0; i < _seSourceCount; ++i)
			{
				_se[i].Stop();
				_se[i].Pause(false);
			}
		}

		/// <summary>
		/// SEの再生状態の確認
		/// </summary>
		/// <returns><c>true</c> if this instance is play se the specified index; otherwise, <c>false</c>.</returns>
		/// <param name="index">Index.</param>
		public bool IsPlaySe(int index)
		{
			if (_se[index].status == CriAtomSource.Status.Prep || _se[index].status == CriAtomSource.Status.Playing)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// キュー名でAISACパラメータをセットする
		/// </summary>
		/// <param name="cuename"></param>
		/// <param name="param"></param>
		/// <param name="num"></param>
		public void SetAisac(string cuename, string param, float num)
		{
			for (int i = 0; i < _se.Length; i++)
			{
				if ((_se[i].cueName.CompareTo(cuename) == 0))
				{
					_se[i].SetAisacControl(param, num);
				}
			}
		}

		/// <summary>
		/// SEを名前指定で再生
		/// </summary>
		/// <returns></returns>
		/// <param name="acbName"></param>
		/// <param name="seName"></param>
		/// <param name="loop"></param>
		public int PlaySeFromName(string acbName, string seName, bool loop = false, float fadeInfime = 0f, long startTime = 0L )
		{
			if ( IsAvailableCueSheet( acbName ) == false )
			{
				return -1;
			}

			for ( int i = 0; i < _seSourceCount; i++ )
			{
				if ( _se[ i ].status == CriAtomSource.Status.PlayEnd )
				{
					_se[ i ].Stop();
				}
				if ( (_se[ i ].status == CriAtomSource.Status.Stop) )
				{
					_se[ i ].cueSheet = acbName;
					_se[ i ].cueName = seName;
					_se[ i ].loop = loop;

					_se[ i ].player.ResetFaderParameters();
					_se[ i ].player.SetStartTime( startTime );
					_se[ i ].player.SetFadeInTime( (int)( fadeInfime * 1000.0f ) );
					_se[ i ].Play( seName );
					_playingSe[ i ] = new SoundData( acbName, seName, -1 );
					return i;
				}
			}
			return -1;
		}

		#region Voice

		public int GetVoiceSourceCount()
		{
			return _voiceSourceCount;
		}

		/// <summary>
		/// Voice音量を更新する
		/// </summary>
		/// <param name="level">Level.</param>
		/// <param name="mute">If set to <c>true</c> mute.</param>
		public void VolumeUpdate_Voice( int level, bool mute, int voiceId = -1 )
		{
			Volume_Voice( ( (float)level * 0.1f ), mute, voiceId );
		}

		/// <summary>
		/// Mute forces 0. A negative voiceId sets every voice source; any other value must be a
		/// valid index.
		/// </summary>
		public void Volume_Voice( float level, bool mute, int voiceId = -1 )
		{
			if ( mute )
			{
				level = 0;
			}
			if ( voiceId < 0 )
			{
				for ( int i = 0, Max = _voice.Length; i < Max; ++i )
				{
					_voice[ i ].volume = level;
				}
			}
			else
			{
				_voice[ voiceId ].volume = level;
			}
		}

		public bool IsPlayVoice(int index)
		{
			if (_voice[index].status == CriAtomSource.Status.Prep || _voice[index].status == CriAtomSource.Status.Playing)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Registers the sheet under the "v/" subfolder if it is not registered yet, then plays the
		/// cue by name on the given voice source.
		/// </summary>
		public void PlayVoice(int voiceId, string acbFile, string cueSheet, string cueName)
		{
			AddCueSheet(cueSheet, acbFile, STR_SUBFOLDER_VOICE);
			_voice[voiceId].Play(cueName);
		}

		public void PlayVoice(int voiceId, string cueName)
		{
			_voice[voiceId].Play(cueName);
		}

		/// <summary>
		/// Returns without acting when the source or its player is null. The fade-out defaults to
		/// 0.5 s, which is 500 ms.
		/// </summary>
		public void StopVoice(int voiceId, float fadetout = 0.5f)
		{
			CriAtomSource cueSource = _voice[voiceId];
			if (cueSource != null && cueSource.player != null)
			{
				cueSource.player.SetFadeOutTime((int)(fadetout * 1000.0f));
				cueSource.Stop();
			}
		}
		#endregion
	}
	#endregion
}
