/*
 * Plays the result screen for colosseum battles and follows the same intro as the arena version.
 * That intro covers title selection, the fade and scale tweens, the reward-dialog wait and the
 * staggered panel slide-ins. It adds three things: an optional total BP panel slide-in, a second
 * gauge step for total BP, and a closing match banner chosen from
 * Wizard.Data.ArenaData.ColosseumData.ResultEffect. Both gauge steps share PlayGaugeUpSe, which
 * RunUI yields to as a nested coroutine, so the sequence waits for its ten sounds. The coroutine
 * ends with the next-scene selector, PrepareAchievementLog and FinishResult, in that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Wizard.Data;

public class ColosseumResultAnimationAgent : ResultAnimationAgent
{
	/// <summary>
	/// The timing constants hold, in seconds, the same values RunUI passes as literals to its
	/// slide-in tweens and gauge waits.
	/// </summary>
	private const float OBJECT_APPEAR_MOVE_SEC = 0.5f;

	private const float RESULT_TITLE_DELAY_SEC = 0f;

	private const float CLASS_CHAR_DELAY_SEC = 0.1f;

	private const float CLASS_INFO_DELAY_SEC = 0.3f;

	private const float TOTAL_BP_DELAY_SEC = 0.4f;

	private const float GAUGE_WAIT_SEC = 0.5f;

	public ColosseumResultAnimationAgent()
	{
	}

	/// <summary>
	/// As in the arena sequence, isDraw is checked before isWin in every title branch. The BGM
	/// choice and the victory voice test isWin alone.
	/// </summary>
	public override IEnumerator RunUI(BattleResultNewControl battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
	{
		m_BattleCamera.m_CutInCamera.gameObject.SetActive(value: false);
		// Titles start at 10x scale with alpha 0, and the background at alpha 0, ready for the
		// tweens after the 0.1 s pause.
		if (battleResultControl.isDraw)
		{
			battleResultControl.TitleWin.gameObject.SetActive(value: false);
			battleResultControl.TitleLose.gameObject.SetActive(value: false);
			battleResultControl.TitleDraw.gameObject.SetActive(value: true);
			battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10f;
			battleResultControl.TitleDraw.alpha = 0f;
			battleResultControl.Bg.color = new Color32(0, 48, 16, 0);
			battleResultControl.ResultTitle.spriteName = "result_top_lose";
		}
		else if (isWin)
		{
			battleResultControl.TitleWin.gameObject.SetActive(value: true);
			battleResultControl.TitleLose.gameObject.SetActive(value: false);
			battleResultControl.TitleDraw.gameObject.SetActive(value: false);
			battleResultControl.TitleWin.transform.localScale = Vector3.one * 10f;
			battleResultControl.TitleWin.alpha = 0f;
			battleResultControl.Bg.color = new Color32(32, 24, 0, 0);
			battleResultControl.ResultTitle.spriteName = "result_top_win";
		}
		else
		{
			battleResultControl.TitleWin.gameObject.SetActive(value: false);
			battleResultControl.TitleLose.gameObject.SetActive(value: true);
			battleResultControl.TitleDraw.gameObject.SetActive(value: false);
			battleResultControl.TitleLose.transform.localScale = Vector3.one * 10f;
			battleResultControl.TitleLose.alpha = 0f;
			battleResultControl.Bg.color = new Color32(0, 24, 48, 0);
			battleResultControl.ResultTitle.spriteName = "result_top_lose";
		}
		battleResultControl.MainPanel.alpha = 1f;
		yield return new WaitForSeconds(0.1f);
		if (battleResultControl.isDraw)
		{
			TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 1f);
			iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
		}
		else if (isWin)
		{
			TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 1f);
			iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOUWIN);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_WIN);
		}
		else
		{
			TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 1f);
			iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
		}
		// The background fades to 0.75 over 0.5 s, overlapping the 0.2 s title intro.
		TweenAlpha.Begin(battleResultControl.Bg.gameObject, 0.5f, 0.75f);
		yield return new WaitForSeconds(0.2f);
		TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, 0.5f, 1f);
		TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, 0.5f, 1f);
		iTween.ScaleTo(battleResultControl.ArcaneIn.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.ScaleTo(battleResultControl.ArcaneOut.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		if (battleResultControl.isDraw)
		{
			// The title is snapped to 1x so the 2 s linear grow to 1.1x always starts from the
			// same scale.
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero);
			battleResultControl.TitleDraw.transform.localScale = Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 2f, "islocal", true, "easetype", iTween.EaseType.linear));
		}
		else if (isWin)
		{
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_1, Vector3.zero);
			battleResultControl.TitleWin.transform.localScale = Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 2f, "islocal", true, "easetype", iTween.EaseType.linear));
		}
		else
		{
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_2, Vector3.zero);
			battleResultControl.TitleLose.transform.localScale = Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 2f, "islocal", true, "easetype", iTween.EaseType.linear));
		}
		// ShowSpecialResultInfo runs alongside the 2 s wait and is not awaited.
		if (battleResultControl.resultMsgWindowFlag)
		{
			StartCoroutine(battleResultControl.ShowSpecialResultInfo());
		}
		yield return new WaitForSeconds(2f);
		if (battleResultControl.isDraw)
		{
			TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 0f);
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_3, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
		}
		else
		{
			// A win or loss polls isRewardWait every frame after ShowRewardDialog returns true,
			// and holds here until it is false. A draw never opens the dialog.
			if (ShowRewardDialog(battleResultControl))
			{
				while (battleResultControl.isRewardWait)
				{
					yield return null;
				}
			}
			if (isWin)
			{
				TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 0f);
				// Only the win title grows to 3x as it fades; the lose title only fades.
				iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one * 3f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_1, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
			}
			else
			{
				TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 0f);
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_2, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
			}
		}
		yield return new WaitForSeconds(0.2f);
		if (isWin)
		{
			GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_WIN_LOOP);
		}
		else
		{
			GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_LOSE_LOOP);
		}
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_WINDOW_APPER);
		// The slide-ins are staggered: ResultTitle at 0 s, ClassCharObj at 0.1 s, ClassInfo at 0.3
		// s and, if shown, the total BP panel at 0.4 s, each taking 0.5 s. The last one ends at
		// 0.9 s, inside the 1 s wait.
		iTween.MoveTo(battleResultControl.ClassCharObj.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassCharObj"], "time", 0.5f, "delay", 0.1f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(battleResultControl.ResultTitle.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ResultTitle"], "time", 0.5f, "delay", 0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(battleResultControl.ClassInfo.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassInfo"], "time", 0.5f, "delay", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		// When IsDisplayTotalBp is false, the TotalBpInfo key in DefaultPosDict is never read.
		if (battleResultControl.IsDisplayTotalBp)
		{
			iTween.MoveTo(battleResultControl._totalBpInfo, iTween.Hash("position", battleResultControl.DefaultPosDict["TotalBpInfo"], "time", 0.5f, "delay", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		}
		yield return new WaitForSeconds(1f);
		if (isWin)
		{
			List<string> assetPathList = Cute.Toolbox.ResourcesManager.BattleListAssetPathList;
			GameMgr.GetIns().GetSoundMgr().PlayVoice(ClassCharaPrm.EmotionType.WIN, GameMgr.GetIns().GetDataMgr().GetPlayerSkinId(), assetPathList);
		}
		// Each gauge step costs 0.5 + 0.5 + 0.5 = 1.5 s, so gaining both class experience and
		// total BP adds 3 s. A step whose gain is zero or negative is skipped.
		if (battleResultControl.ClassExpAdd > 0)
		{
			battleResultControl.AddClassExp();
			yield return new WaitForSeconds(0.5f);
			// Yielding the IEnumerator makes Unity run PlayGaugeUpSe as a nested coroutine and
			// resume only after its ten sounds finish.
			yield return PlayGaugeUpSe();
			yield return new WaitForSeconds(0.5f);
		}
		if (battleResultControl.TotalBpAdd > 0)
		{
			battleResultControl.AddTotalBp();
			yield return new WaitForSeconds(0.5f);
			yield return PlayGaugeUpSe();
			yield return new WaitForSeconds(0.5f);
		}
		ArenaColosseum colosseumData = Wizard.Data.ArenaData.ColosseumData;
		// A ResultEffect equal to 0 skips the banner and its 3 s wait. GroupA uses the first
		// sprite, Final the second, and any other non-zero value the third.
		if (colosseumData.ResultEffect != 0)
		{
			if (colosseumData.ResultEffect == ArenaColosseum.eResultEffect.GroupA)
			{
				battleResultControl.TitleMatch.spriteName = "colosseum_battle_title_01";
			}
			else if (colosseumData.ResultEffect == ArenaColosseum.eResultEffect.Final)
			{
				battleResultControl.TitleMatch.spriteName = "colosseum_battle_title_02";
			}
			else
			{
				battleResultControl.TitleMatch.spriteName = "colosseum_battle_title_03";
			}
			// RunMatch is started but not awaited. The fixed 3 s wait is all the time it gets
			// before the next-scene selector appears.
			StartCoroutine(battleResultControl.RunMatch());
			yield return new WaitForSeconds(3f);
		}
		nextSceneSelector.Show();
		battleResultControl.PrepareAchievementLog();
		battleResultControl.FinishResult();
	}

	/// <summary>
	/// Plays the gauge sound ten times, 0.05 s apart, for about 0.5 s in total. The sound manager
	/// is looked up once and reused.
	/// </summary>
	private IEnumerator PlayGaugeUpSe()
	{
		SoundMgr sound = GameMgr.GetIns().GetSoundMgr();
		for (int i = 0; i < 10; i++)
		{
			sound.PlaySe(Se.TYPE.SYS_RESULT_GAUGEUP);
			yield return new WaitForSeconds(0.05f);
		}
	}
}
