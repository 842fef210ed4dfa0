/*
 * Plays character voice lines through the shared AudioManager's numbered voice slots and sets the
 * voice category volume and mute. Emotion lines build their cue and sheet names from the skin's
 * emotion data and load a missing sheet before playing it. Scenario lines rotate through every
 * slot, while PlayByKey switches between slots 0 and 1 so a new line does not cut the one already
 * playing. Two CriAtomSource components back those two slots; PlayByKey reads their cueSheet and
 * StopVoice reads A's status.
 */
using System.Collections.Generic;
using UnityEngine;

public class Voice
{
	private CriAtomSource m_VoiceAudioSourceA;
	private CriAtomSource m_VoiceAudioSourceB;

	private const string CATEGORY_NAME = "VO";

	private float m_volume;
	private bool m_isMuted;

	/// <summary>
	/// The slot used by PlayScenario and StopScenario; it wraps modulo _voiceSourceCount.
	/// </summary>
	private int _currentVoiceSourceIndex;
	private int _voiceSourceCount;
	private const int VoiceA = 0;
	private const int VoiceB = 1;

	public Voice()
	{
		m_VoiceAudioSourceA = GameMgr.GetIns().GetGameObjMgr().GetGameObj().AddComponent<CriAtomSource>();
		m_VoiceAudioSourceA.loop = false;
		m_VoiceAudioSourceA.playOnStart = false;
		m_VoiceAudioSourceA.use3dPositioning = false;
		// Each source gets a fader with a 50 fade-out time.
		m_VoiceAudioSourceA.player.AttachFader();
		m_VoiceAudioSourceA.player.SetFadeOutTime(50);

		m_VoiceAudioSourceB = GameMgr.GetIns().GetGameObjMgr().GetGameObj().AddComponent<CriAtomSource>();
		m_VoiceAudioSourceB.loop = false;
		m_VoiceAudioSourceB.playOnStart = false;
		m_VoiceAudioSourceB.use3dPositioning = false;
		m_VoiceAudioSourceB.player.AttachFader();
		m_VoiceAudioSourceB.player.SetFadeOutTime(50);

		SetVolume(Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.VOICE_VOLUME));
		Mute(Wizard.PlayerPrefsWrapper.GetBool(Wizard.PlayerPrefsWrapper.SOUND_MUTE));

		// Must be positive before PlayScenario runs, or its modulo throws DivideByZeroException.
		_voiceSourceCount = Cute.Toolbox.AudioManager.GetVoiceSourceCount();
	}

	public void SetVolume(float Prm)
	{
		CriAtomExCategory.SetVolume(CATEGORY_NAME, Prm);
		m_volume = Prm;
	}

	public float GetVolume()
	{
		return m_volume;
	}

	public void Mute(bool isMute)
	{
		CriAtomExCategory.Mute(CATEGORY_NAME, isMute);
		m_isMuted = isMute;
	}

	public bool IsMuted()
	{
		return m_isMuted;
	}

	// ゲーム内のセリフ対応
	public void Play(ClassCharaPrm.EmotionType emotiontype, int classid, List<string> pathList)
	{
		string cueName = string.Empty;
		string cueSheet = string.Empty;

		cueName = GetEmotionCueName(emotiontype, classid);
		cueSheet = GetEmotionCueSheet(emotiontype, classid);


		if (!string.IsNullOrEmpty(cueName))
		{
			// A null pathList skips loading and plays at once, even if the sheet is not available.
			if(Cute.Toolbox.AudioManager.IsAvailableCueSheet(cueSheet) || pathList == null)
			{
				Cute.Toolbox.AudioManager.PlayVoice(0, cueName, cueSheet, cueName);
			}
			else
			{
				UIManager.GetInstance().StartCoroutine(
					Cute.Toolbox.ResourcesManager.LoadAssetAsync(
						cueSheet,
						onCompletedLoadAcb: () =>
						{
							// The loaded sheet is added to the caller's list before the line
							// plays.
							pathList.Add(cueSheet);
							Cute.Toolbox.AudioManager.PlayVoice(0, cueName, cueSheet, cueName);
							return;
						}
					)
				);
			}
		}
	}

	public static string GetEmotionCueName(ClassCharaPrm.EmotionType emotiontype, int skinId)
	{
		// For a voice_id of 123 the cue is vo_123; the indexer throws if the skin has no entry for
		// the emotion.
		return "vo_" + GameMgr.GetIns().GetDataMgr().GetEmotionDataBySkinId(skinId.ToString())[emotiontype].voice_id;
	}

	public static string GetEmotionCueSheet(ClassCharaPrm.EmotionType emotiontype, int skinId)
	{
		// With the same data the sheet path becomes v/vo_123.acb.
		return "v/" + GetEmotionCueName(emotiontype, skinId) + ".acb";
	}

	//  シナリオのキャラのセリフ用
	public void PlayScenario(string cuename, float fadeout)
	{
		var am = Cute.Toolbox.AudioManager;

		// The first call stops slot 0 and plays on slot 1, because the index advances before
		// playing.
		am.StopVoice(_currentVoiceSourceIndex, fadeout);
		_currentVoiceSourceIndex = (_currentVoiceSourceIndex + 1) % _voiceSourceCount;
		am.PlayVoice(_currentVoiceSourceIndex, cuename);
	}

	public void StopScenario(float fadeout)
	{
		Cute.Toolbox.AudioManager.StopVoice(_currentVoiceSourceIndex, fadeout);
	}

	// 音声キーから対応するボイスを再生するメソッド
	public void PlayByKey(string quenameid, bool forcePlay = false)
	{
		if(!forcePlay)
		{
			// When slot A is busy the new line goes to B, and when A is free it goes to A.
			if (Cute.Toolbox.AudioManager.IsPlayVoice(VoiceA))
			{
				var cueName = "vo_" + quenameid;
				// Outside battle the other source fades over 0.5 s so only one line is heard. In
				// battle both sources can play at once.
				if(UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.Battle)
				{
					Cute.Toolbox.AudioManager.StopVoice(VoiceA, 0.5f);
				}
				Cute.Toolbox.AudioManager.PlayVoice(VoiceB,
													cueName,
													m_VoiceAudioSourceB.cueSheet,
													cueName);
			}
			else
			{
				var cueName = "vo_" + quenameid;
				if(UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.Battle)
				{
					Cute.Toolbox.AudioManager.StopVoice(VoiceB, 0.5f);
				}
				Cute.Toolbox.AudioManager.PlayVoice(VoiceA,
													cueName,
													m_VoiceAudioSourceA.cueSheet,
													cueName);
			}
		}
		else
		{
			// Forced play fades out both slots and always restarts on A.
			Cute.Toolbox.AudioManager.StopVoice(VoiceA, 0.5f);
			Cute.Toolbox.AudioManager.StopVoice(VoiceB, 0.5f);
			var cueName = "vo_" + quenameid;
			Cute.Toolbox.AudioManager.PlayVoice(VoiceA,
				cueName,
				m_VoiceAudioSourceA.cueSheet,
				cueName);
		}
    }

	public void StopVoice(float fadeout)
	{
		// Checks A's own component status rather than asking the AudioManager, and stops B only
		// when A is not playing.
		if(m_VoiceAudioSourceA.status == CriAtomSource.Status.Playing)
		{
			Cute.Toolbox.AudioManager.StopVoice(VoiceA, fadeout);
		}
		else
		{
			Cute.Toolbox.AudioManager.StopVoice(VoiceB, fadeout);
		}
	}

	public void StopAll(float fadeout)
	{
		for(int i = 0; i < _voiceSourceCount; ++i)
		{
			Cute.Toolbox.AudioManager.StopVoice(i, fadeout);
		}
	}

	public bool IsPlaying()
	{
		// True as soon as any slot is playing; false when the slot count is zero.
		for(int i = 0; i < _voiceSourceCount; ++i)
		{
			if (Cute.Toolbox.AudioManager.IsPlayVoice(i) == true)
			{
				return true;
			}
		}

		return false;
	}
}
