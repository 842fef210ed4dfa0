/*
 * Keeps a table from each BGM_TYPE to a cue name and cue sheet, and plays, cross-fades, stops and
 * pauses background music through the shared AudioManager's numbered BGM slots. AddList must
 * register a type before any typed Play, PlayCrossFade, IsPlayBGM or GetCueSheet call reaches the
 * dictionary indexer, which throws KeyNotFoundException for an unregistered type. m_CurrentBgmIdx
 * names the slot in use: plain Play reuses it, while cross-fade calls fade it out and move to the
 * next slot. m_PlayBgmCueName records the last cue started so IsPlayBGM can answer without asking
 * the audio engine.
 */
using System.Collections.Generic;

public class Bgm
{
	private class BgmInfo
	{
		public BgmInfo(string cueName, string cueSheet)
		{
			this.CueName = cueName;
			this.CueSheet = cueSheet;
		}

		public string CueName { get; private set; }
		public string CueSheet { get; private set; }
	}

	public enum BGM_TYPE
	{
		NONE,
		TITLE,
		TITLE_SPECIAL,					// タイトル（スペシャル演出）
		HOME,
		BATTLE_STANDBY,
		BATTLE,
		SYS_WIN_LOOP,						// ウィン_ループ.wav 	バトルリワード
		SYS_LOSE_LOOP,					// ウィン_ループ.wav 	バトルリワード
		COLOSSEUM_FINAL,				// コロシアム決勝戦
		GRANDPRIX_SPECIAL,				// GP 乱戦
		GRANDPRIX_SPECIAL_FINAL,		// GP 決勝
		SEALED,
		MAX,
	}

	private const string CATEGORY_NAME = "BGM";

	/// <summary>
	/// Filled only through AddList and emptied through RemoveList.
	/// </summary>
	private Dictionary<BGM_TYPE, BgmInfo> m_AudioData;

	/// <summary>
	/// Null means nothing is playing as far as this class knows; Play sets it and Stop and StopAll
	/// clear it.
	/// </summary>
	private string m_PlayBgmCueName;
	/// <summary>
	/// Wraps between 0 and m_MaxBgmCount - 1, so the slot count must be positive or the modulo
	/// throws DivideByZeroException.
	/// </summary>
	private int m_CurrentBgmIdx;
	private int m_MaxBgmCount;

	private float m_volume;
	private bool m_isMuted;
	

	public Bgm()
	{
		m_AudioData = new Dictionary<BGM_TYPE, BgmInfo>();

		m_PlayBgmCueName = null;

		m_CurrentBgmIdx = 0;
		m_MaxBgmCount = Cute.Toolbox.AudioManager.GetBgmMaxCount();

		// Restores the saved volume and the mute flag shared with the other sound classes.
		SetVolume(Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.BGM_VOLUME));
		Mute(Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.SOUND_MUTE));
	}

	//  リストに登録
	public void AddList(BGM_TYPE BgmType, string cueName, string cueSheet = null)
	{
		// The first registration wins; a second AddList for the same type is ignored rather than
		// replacing it.
		if(!m_AudioData.ContainsKey(BgmType))
		{
			// With no cue sheet given, the cue name is used as the sheet name too.
			m_AudioData.Add(BgmType, new BgmInfo(cueName, (cueSheet != null) ? cueSheet : cueName));
		}
	}

	//  リストから削除
	public void RemoveList(BGM_TYPE BgmType)
	{
		if(m_AudioData.ContainsKey(BgmType))
		{
			m_AudioData.Remove(BgmType);
		}
	}
	
	public virtual void Play(BGM_TYPE BgmType, float FadeTime = 0, long startTime = 0)
	{
		if(BgmType == BGM_TYPE.NONE) return;

		// Throws if the type was never added with AddList.
		var info = m_AudioData[BgmType];

		var cuesheet = info.CueSheet;
		var cueName = info.CueName;
		m_PlayBgmCueName = cueName;

		// Plays on the current slot without stopping it first, so the new cue takes the slot's
		// place instead of overlapping.
		Cute.Toolbox.AudioManager.PlayBgmFromName(cuesheet, m_PlayBgmCueName, cuesheet, cuesheet, m_CurrentBgmIdx, loop: false, FadeTime: FadeTime, startTime: startTime);
	}
	

	/// <summary>
	///	クロスフェード再生
	/// </summary>
	/// <param name="BgmType">BGM種別</param>
	/// <param name="fadeOutTime">切替時の現在のBGMのフェード時間</param>
	/// <param name="fadeInTime">切替時の次のBGMのフェード時間</param>
	/// <param name="startTime">切替開始時間</param>
	public virtual void PlayCrossFade(BGM_TYPE BgmType, float fadeOutTime, float fadeInTime, long startTime)
	{
		if(BgmType == BGM_TYPE.NONE) return;
		
		var info = m_AudioData[BgmType];

		var cuesheet = info.CueSheet;
		var cueName = info.CueName;
		m_PlayBgmCueName = cueName;

		// The old slot fades out while the next slot fades in; with two slots the index goes 0, 1,
		// 0.
		Cute.Toolbox.AudioManager.StopFadeBgm(m_CurrentBgmIdx, fadeOutTime);
		m_CurrentBgmIdx = (m_CurrentBgmIdx + 1) % m_MaxBgmCount;
		Cute.Toolbox.AudioManager.PlayBgmFromName(cuesheet, m_PlayBgmCueName, cuesheet, cuesheet, m_CurrentBgmIdx, loop: false, FadeTime: fadeInTime, startTime: startTime);
	}
	
	public virtual void PlayFadeOut(BGM_TYPE BgmType, float FadeOutTime = 0, float FadeInTime = 0)
	{
		// Runs before the NONE check, so passing NONE just fades out the current music.
		Cute.Toolbox.AudioManager.StopFadeBgm(m_CurrentBgmIdx, FadeOutTime);

		if(BgmType == BGM_TYPE.NONE) return;

		m_CurrentBgmIdx = (m_CurrentBgmIdx + 1) % m_MaxBgmCount;

		var info = m_AudioData[BgmType];

		var cuesheet = info.CueSheet;
		var cueName = info.CueName;
		m_PlayBgmCueName = cueName;

		// The fade-out time is passed as the offset so the new cue can wait for the old one to
		// finish fading.
		Cute.Toolbox.AudioManager.PlayBgmFromName(cuesheet, m_PlayBgmCueName, cuesheet, cuesheet, m_CurrentBgmIdx, loop: false, FadeTime: FadeInTime, OffsetTime: FadeOutTime);
	}

	public virtual void Play(string cuename, float fadeInTime, long startTime)
	{
		BGM_TYPE type;

		// Cues registered under the preinstall sheet go through the typed overload so their real
		// cue sheet is used; any other name doubles as its own cue sheet.
		if(IsPreInstall(cuename, out type))
		{
			Play(type, fadeInTime, startTime);
			return;
		}

		m_PlayBgmCueName = cuename;

		Cute.Toolbox.AudioManager.PlayBgmFromName(cuename, cuename, cuename, cuename, m_CurrentBgmIdx, loop: false, FadeTime: fadeInTime, startTime: startTime);
	}

	public virtual void PlayCrossFade(string cuename, float fadeOutTime, float fadeInTime, long startTime)
	{
		BGM_TYPE type;

		if (IsPreInstall(cuename, out type))
		{
			PlayCrossFade(type, fadeOutTime, fadeInTime, startTime);
			return;
		}

		m_PlayBgmCueName = cuename;

		Cute.Toolbox.AudioManager.StopFadeBgm(m_CurrentBgmIdx, fadeOutTime);
		m_CurrentBgmIdx = (m_CurrentBgmIdx + 1) % m_MaxBgmCount;
		Cute.Toolbox.AudioManager.PlayBgmFromName(cuename, cuename, cuename, cuename, m_CurrentBgmIdx, loop: false, FadeTime: fadeInTime, startTime: startTime);
	}

	public virtual void Pause()
	{
		// Pauses every slot but leaves m_PlayBgmCueName alone, so IsPlayBGM still reports the
		// paused cue.
		for (int i = 0; i < m_MaxBgmCount; ++i)
		{
			Cute.Toolbox.AudioManager.PauseBgm(true, i);
		}
	}

	public virtual void Stop(float FadeTime, System.Action onStopped)
	{
		m_PlayBgmCueName = null;

		var am = Cute.Toolbox.AudioManager;

		am.StopFadeBgm(m_CurrentBgmIdx, FadeTime);
		// Hands onStopped to the AudioManager's delay helper with FadeTime as the delay.
		am.StartCoroutine_DelayMethod(FadeTime, onStopped);
	}

	public virtual void StopAll(float FadeTime)
	{
		m_PlayBgmCueName = null;

		for(var i = 0; i < m_MaxBgmCount; ++i)
		{
			Cute.Toolbox.AudioManager.StopFadeBgm(i, FadeTime);
		}
    }

	//  指定したタイプのBGMが再生中か返す
	public bool IsPlayBGM(BGM_TYPE bgmType)
	{
		// NONE asks whether anything plays; any other type compares cue names only, so two types
		// sharing a cue both report true.
		if (bgmType == BGM_TYPE.NONE) return (m_PlayBgmCueName != null);
		else return (m_AudioData[bgmType].CueName == m_PlayBgmCueName);
	}

	public string GetCueSheet(BGM_TYPE bgmType)
	{
		return m_AudioData[bgmType].CueSheet;
	}

	public bool IsPreInstall(string cuename, out BGM_TYPE type)
	{
		// Returns the first match in dictionary order and NONE when nothing matches.
		foreach (var item in m_AudioData)
		{
			var val = item.Value;
			if (val.CueName == cuename && val.CueSheet == SoundMgr.PREINSTALL_CUESHEET)
			{
				type = item.Key;
				return true;
			}
		}

		type = BGM_TYPE.NONE;
		return false;
	}

	public void SetVolume(float Prm)
	{
		// Volume and mute apply to the whole BGM category and are cached for the getters.
		CriAtomExCategory.SetVolume(CATEGORY_NAME, Prm);
		m_volume = Prm;
	}

	public void Mute(bool isMute)
	{
		CriAtomExCategory.Mute(CATEGORY_NAME, isMute);
		m_isMuted = isMute;
	}

	public float GetVolume()
	{
		return m_volume;
	}

	public bool IsMuted()
	{
		return m_isMuted;
	}
}
