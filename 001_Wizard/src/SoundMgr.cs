/*
 * Puts the Se, Bgm and Voice players behind one object and forwards playback, volume and mute
 * calls to them. The constructor registers every SE and BGM enum member under a cue name derived
 * from the member's name. Cue sheets load asynchronously on the AudioManager's coroutine: the .acb
 * and then the .awb are fetched from a subfolder chosen by sound kind before the sheet is
 * registered and the callback runs. Each load returns the .acb path, which the matching unload
 * rebuilds from the same subfolder and name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using Wizard;

/// <summary>
/// サウンド管理。SE、BGM、ボイスの再生と、キューシートの読み込み・解放をまとめる。
/// 再生はSe、Bgm、Voiceを通してAudioManagerで行う。
/// </summary>
public class SoundMgr
{
	/// <summary>起動時から使えるキューシート</summary>
	public const string PREINSTALL_CUESHEET = "preinstall";

	/// <summary>
	/// These prefixes are prepended to the sheet name to form asset paths; for example, BGM sheet
	/// "bgm_x" loads "b/bgm_x.acb" and "b/bgm_x.awb".
	/// </summary>
	private const string SUBFOLDER_BGM = "b/";
	private const string SUBFOLDER_SE = "s/";
	private const string SUBFOLDER_VOICE = "v/";
	private const string SUBFOLDER_STORY = "c/";
	private const string ACB_EXTENSION = ".acb";
	private const string AWB_EXTENSION = ".awb";
	private const float DEFAULT_BGM_FADE_TIME = 0.5f;

	private Se _se;
	private Bgm _bgm;
	private Voice _voice;

	public SoundMgr()
	{
		_se = new Se();
		_bgm = new Bgm();
		_voice = new Voice();

		// Both lists are built once per instance straight from the enum values, so a new enum
		// member is registered without any other change.
		AssignSe();
		CreateBGMList();
	}

	/// <summary>常に入っているキューシートを読み込む</summary>
	public void SetCueInfo()
	{
		// The empty subfolder puts this sheet at the root path "preinstall.acb".
		LoadCueSheet(string.Empty, PREINSTALL_CUESHEET, null);
	}

	/// <summary>SEは種類名をキュー名として登録する(範囲の目印は除く)。登録済みの種類はそのまま</summary>
	public void AssignSe()
	{
		foreach (Se.TYPE type in Enum.GetValues(typeof(Se.TYPE)))
		{
			string name = type.ToString();
			// NONE, MAX and any member ending in _MIN or _MAX mark ranges and are skipped; for
			// example, SYS_TOGGLE_ON registers the cue "sys_toggle_on".
			if (type == Se.TYPE.NONE || type == Se.TYPE.MAX || name.EndsWith("_MIN") || name.EndsWith("_MAX"))
			{
				continue;
			}
			_se.Load(type, name.ToLower());
		}
	}

	/// <summary>BGMは種類名から作ったキュー名で登録する。登録済みの種類はそのまま</summary>
	public void CreateBGMList()
	{
		foreach (Bgm.BGM_TYPE type in Enum.GetValues(typeof(Bgm.BGM_TYPE)))
		{
			if (type == Bgm.BGM_TYPE.NONE || type == Bgm.BGM_TYPE.MAX)
			{
				continue;
			}
			// The cue name is "bgm_" plus the lower-cased member name, the same string LoadBGM and
			// UnloadBGM use as the sheet name, so a type's cue and its sheet share one name.
			_bgm.AddList(type, GetBgmCueName(type));
		}
	}

	private static string GetBgmCueName(Bgm.BGM_TYPE type)
	{
		return "bgm_" + type.ToString().ToLower();
	}

	private static AudioManager Audio
	{
		get { return Toolbox.AudioManager; }
	}

	/// <summary>キューシートのファイル(.acbと.awb)を落としてAudioManagerに登録し、登録後にcallbackを呼ぶ。解放用のパスを返す</summary>
	private static string LoadCueSheet(string subFolder, string cueSheet, Action callback)
	{
		// A name that already ends in .acb is stripped first, so "foo" and "foo.acb" both give
		// subFolder + "foo.acb".
		string name = cueSheet.Replace(ACB_EXTENSION, string.Empty);
		// The fetch runs as a coroutine, so the path is returned at once, before either file has
		// arrived.
		Audio.StartCoroutine(AddCueSheet(subFolder, name, callback));
		return subFolder + name + ACB_EXTENSION;
	}

	private static IEnumerator AddCueSheet(string subFolder, string name, Action callback)
	{
		// The .acb is cached before the .awb, the sheet is registered only after both, and the
		// callback runs last.
		yield return Toolbox.AssetManager.CacheAssetCoroutine(subFolder + name + ACB_EXTENSION, null);
		yield return Toolbox.AssetManager.CacheAssetCoroutine(subFolder + name + AWB_EXTENSION, null);
		Audio.AddCueSheet(name, name + ACB_EXTENSION, subFolder, name + AWB_EXTENSION);
		callback.Call();
	}

	private static void UnloadCueSheet(string subFolder, string cueSheet)
	{
		// Rebuilds the same path LoadCueSheet returned, then removes both the registered sheet and
		// the cached asset under it.
		string path = subFolder + cueSheet.Replace(ACB_EXTENSION, string.Empty) + ACB_EXTENSION;
		Audio.RemoveCueSheet(path);
		Toolbox.ResourcesManager.RemoveAsset(path);
	}

	//--------------------------------------------------------------------
	// 音量・ミュート
	//--------------------------------------------------------------------

	public void AllMute(bool isMute)
	{
		_se.Mute(isMute);
		_bgm.Mute(isMute);
		_voice.Mute(isMute);
	}

	public float GetBgmVolume()
	{
		return _bgm.GetVolume();
	}

	public void SetBgmVolume(float volume)
	{
		_bgm.SetVolume(volume);
	}

	public float GetSeVolume()
	{
		return _se.GetVolume();
	}

	public float GetVoiceVolume()
	{
		return _voice.GetVolume();
	}

	public void SetSeVolume(float volume)
	{
		_se.SetVolume(volume);
	}

	public void SetVoiceVolume(float volume)
	{
		_voice.SetVolume(volume);
	}

	public void SetMovieVolume(float volume)
	{
		// If MovieManager is absent, the movie volume is simply not applied.
		if (Toolbox.MovieManager != null)
		{
			Toolbox.MovieManager.SetVolume(volume);
		}
	}

	public bool IsVoiceMuted()
	{
		return _voice.IsMuted();
	}

	/// <summary>アプリのフォーカスが外れたらBGMを止める(バックグラウンド再生の設定が無い時)</summary>
	public void OnFocus(bool focus)
	{
		// With background play turned on, focus changes leave BGM alone; otherwise losing focus
		// pauses all BGM and regaining it calls PauseAllBgm with false.
		if (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.PLAY_SOUND_IN_BACKGROUND))
		{
			return;
		}
		Audio.PauseAllBgm(!focus);
	}

	//--------------------------------------------------------------------
	// BGM
	//--------------------------------------------------------------------

	public void LoadBGM(Bgm.BGM_TYPE type, Action callback)
	{
		LoadCueSheet(SUBFOLDER_BGM, GetBgmCueName(type), callback);
	}

	/// <summary>シナリオのBGMを読み込む。解放用のパスの一覧を返す</summary>
	public List<string> LoadBGM(string fileName, Action callback)
	{
		return new List<string> { LoadCueSheet(SUBFOLDER_BGM, fileName, callback) };
	}

	public void UnloadBGM(Bgm.BGM_TYPE type)
	{
		UnloadCueSheet(SUBFOLDER_BGM, GetBgmCueName(type));
	}

	public bool IsPlayBGM(Bgm.BGM_TYPE type)
	{
		return _bgm.IsPlayBGM(type);
	}

	/// <summary>BGMを切り替える。NONEなら何もしない</summary>
	public void PlayBGM(Bgm.BGM_TYPE type, float fadeTime = 0f, long startTime = 0)
	{
		// Asking for the type already playing does nothing, so repeated calls do not restart the
		// track.
		if (type == Bgm.BGM_TYPE.NONE || _bgm.IsPlayBGM(type))
		{
			return;
		}
		// The same fadeTime is used for both the fade-out and the fade-in.
		_bgm.PlayCrossFade(type, fadeTime, fadeTime, startTime);
	}

	public void PlayBGM(string cueName, float fadeInTime, long startTime)
	{
		// Unlike the enum overload, this one does not check whether the cue is already playing.
		_bgm.PlayCrossFade(cueName, fadeInTime, fadeInTime, startTime);
	}

	/// <summary>BGMを止め、止まったらonStoppedを呼ぶ</summary>
	public void StopBGM(Action onStopped = null, float fadeTime = DEFAULT_BGM_FADE_TIME)
	{
		_bgm.Stop(fadeTime, onStopped);
	}

	/// <summary>今のBGMをfadeOutTimeで消しながら、次のBGMをfadeInTimeで流す</summary>
	public void PlayCrossFadeBGM(string cueName, float fadeOutTime, float fadeInTime, long startTime)
	{
		_bgm.PlayCrossFade(cueName, fadeOutTime, fadeInTime, startTime);
	}

	public void StopAllBGM(float fadeTime)
	{
		_bgm.StopAll(fadeTime);
	}

	/// <summary>今のBGMを止めてから、次のBGMを流す</summary>
	public void Stop_Play_BGM(Bgm.BGM_TYPE type, Action onPlay, float fadeTime)
	{
		// The next track starts only in the stop callback, after the fade-out ends, so the two
		// never overlap the way PlayCrossFadeBGM lets them.
		_bgm.Stop(fadeTime, () =>
		{
			_bgm.Play(type);
			if (onPlay != null)
			{
				onPlay();
			}
		});
	}

	//--------------------------------------------------------------------
	// SE
	//--------------------------------------------------------------------

	public string LoadSe(string cueSheet, Action callback = null)
	{
		return LoadCueSheet(SUBFOLDER_SE, cueSheet, callback);
	}

	public void UnloadSe(string cueSheet)
	{
		UnloadCueSheet(SUBFOLDER_SE, cueSheet);
	}

	/// <summary>環境音を読み込む。解放用のパスの一覧を返す</summary>
	public List<string> LoadEnvSound(string fileName, Action callback)
	{
		return new List<string> { LoadCueSheet(SUBFOLDER_SE, fileName, callback) };
	}

	/// <summary>SEを鳴らす。delayTimeが正ならその秒数後に鳴らす</summary>
	public void PlaySe(Se.TYPE type, float delayTime = -1f)
	{
		// Only a positive delay goes through the delayed coroutine; the default -1 and a delay of
		// 0 both play at once.
		if (delayTime > 0f)
		{
			Audio.StartCoroutine_DelayMethod(delayTime, () => _se.Play(type));
			return;
		}
		_se.Play(type);
	}

	public void PlaySeByStr(string cueName, string cueSheet, float fadeInTime = 0f, long startTime = 0L)
	{
		_se.PlayByStr(cueName, cueSheet, fadeInTime, startTime);
	}

	/// <summary>キュー名と同じ名前のキューシートから鳴らす</summary>
	public void PlaySeByStr(string cueName, float fadeInTime, long startTime)
	{
		_se.PlayByStr(cueName, cueName, fadeInTime, startTime);
	}

	/// <summary>環境音をループで鳴らす</summary>
	public void PlayEnvSound(string cueName, float fadeInTime, long startTime)
	{
		_se.PlayLoopByStr(cueName, fadeInTime, startTime);
	}

	/// <summary>トグルを切り替えた音(ONとOFFで違う)</summary>
	public void PlayToggleSe(bool isOn)
	{
		PlaySe(isOn ? Se.TYPE.SYS_TOGGLE_ON : Se.TYPE.SYS_TOGGLE_OFF);
	}

	/// <summary>鳴っているSEのAISACの値を変える</summary>
	public void SetAisac(Se.TYPE type, string param, float value)
	{
		_se.SetAisac(type, param, value);
	}

	public void PlayLoopSe(Se.TYPE type)
	{
		_se.PlayLoop(type);
	}

	public void StopSe(Se.TYPE type, float fadeTime = 0f)
	{
		_se.Stop(type, fadeTime);
	}

	public void StopSe(string cueName, float fadeTime)
	{
		_se.Stop(cueName, fadeTime);
	}

	public void StopSeAll(float fadeTime)
	{
		_se.StopAll(fadeTime);
	}

	//--------------------------------------------------------------------
	// ボイス
	//--------------------------------------------------------------------

	public string LoadVoice(string cueSheet, Action callback = null)
	{
		return LoadCueSheet(SUBFOLDER_VOICE, cueSheet, callback);
	}

	/// <summary>ストーリー用の一時的なボイスを読み込む</summary>
	public string LoadTemporaryVoice(string cueSheet, Action callback)
	{
		return LoadCueSheet(SUBFOLDER_STORY, cueSheet, callback);
	}

	public void UnloadVoice(string cueSheet)
	{
		UnloadCueSheet(SUBFOLDER_VOICE, cueSheet);
	}

	public void PlayVoice(ClassCharaPrm.EmotionType emotionType, int skinId, List<string> pathList)
	{
		_voice.Play(emotionType, skinId, pathList);
	}

	public void PlayVoiceByKey(string voiceId, bool forcePlay)
	{
		_voice.PlayByKey(voiceId, forcePlay);
	}

	public bool IsVoicePlaying()
	{
		return _voice.IsPlaying();
	}

	public void PlayVoiceScenario(string cueName, float fadeOutTime)
	{
		_voice.PlayScenario(cueName, fadeOutTime);
	}

	/// <summary>全てのボイスを止める。止まるまでの時間を返す</summary>
	public float StopVoiceAll(float fadeOutTime)
	{
		_voice.StopAll(fadeOutTime);
		// The input is returned unchanged so callers can wait that long; it is not measured from
		// the voices themselves.
		return fadeOutTime;
	}
}
