/*
 * Plays the end-of-battle result screen as one timed coroutine, and all the visual and audio work
 * goes through a BattleResultNewControl. The coroutine first picks a title (win, lose or draw) and
 * brings it in from 10x scale and zero alpha. It fades in the background and arcane rings, pauses
 * for the optional reward dialog, then slides the result panels to their stored default positions.
 * Next it starts the looping BGM and the win voice and runs the class experience gauge. It ends by
 * showing the next-scene selector and calling PrepareAchievementLog and FinishResult.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaResultAnimationAgent : ResultAnimationAgent
{
	public ArenaResultAnimationAgent()
	{
	}

	/// <summary>
	/// Every branch tests battleResultControl.isDraw before isWin, so a draw takes the draw path
	/// whatever isWin says. The BGM choice and the victory voice near the end test isWin alone.
	/// </summary>
	public override IEnumerator RunUI(BattleResultNewControl battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
	{
		m_BattleCamera.m_CutInCamera.gameObject.SetActive(value: false);
		// Each title starts at 10x scale with alpha 0, ready for the 0.2 s shrink-and-fade-in
		// below. The background colour is set with alpha 0, so it stays invisible until its own
		// fade.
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
		// The main panel is made fully opaque at once. Its hidden title and transparent background
		// are what animate in after the 0.1 s pause.
		battleResultControl.MainPanel.alpha = 1f;
		yield return new WaitForSeconds(0.1f);
		if (battleResultControl.isDraw)
		{
			// A draw plays the same two sounds as a loss.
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
		// The background goes from the alpha 0 set above to 0.75 over 0.5 s, overlapping the 0.2 s
		// title intro.
		TweenAlpha.Begin(battleResultControl.Bg.gameObject, 0.5f, 0.75f);
		yield return new WaitForSeconds(0.2f);
		// Both rings reach full alpha in 0.5 s, but their scale tween runs 2 s with easeOutExpo,
		// so most of the growth happens early.
		TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, 0.5f, 1f);
		TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, 0.5f, 1f);
		iTween.ScaleTo(battleResultControl.ArcaneIn.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.ScaleTo(battleResultControl.ArcaneOut.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		if (battleResultControl.isDraw)
		{
			// The title is snapped to exactly 1x before the slow 2 s linear grow to 1.1x. This
			// keeps the grow from starting wherever the 0.2 s intro tween happened to leave the
			// scale.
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
		// ShowSpecialResultInfo runs as a separate coroutine and is not awaited, so the 2 s wait
		// below counts down in parallel with it.
		if (battleResultControl.resultMsgWindowFlag)
		{
			StartCoroutine(battleResultControl.ShowSpecialResultInfo());
		}
		yield return new WaitForSeconds(2f);
		// A draw fades its title and starts its bottom effect without ever calling
		// ShowRewardDialog.
		if (battleResultControl.isDraw)
		{
			TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 0f);
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_3, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
		}
		else
		{
			// When ShowRewardDialog returns true, isRewardWait is checked once per frame, and
			// nothing below runs until it becomes false.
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
				// Only the win title grows to 3x while it fades out; the lose title just fades.
				iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one * 3f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_1, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
			}
			else
			{
				TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 0f);
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_2, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
			}
		}
		// For a win with no reward dialog, this point is reached about 0.1 + 0.2 + 2 + 0.2 = 2.5 s
		// after the coroutine starts.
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
		// The slide-ins are staggered: ResultTitle at 0 s, ClassCharObj at 0.1 s and ClassInfo at
		// 0.3 s, each lasting 0.5 s. Their targets are read from DefaultPosDict, so all three keys
		// must be present.
		iTween.MoveTo(battleResultControl.ClassCharObj.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassCharObj"], "time", 0.5f, "delay", 0.1f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(battleResultControl.ResultTitle.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ResultTitle"], "time", 0.5f, "delay", 0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(battleResultControl.ClassInfo.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassInfo"], "time", 0.5f, "delay", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		// One second is enough to cover the last slide-in, which ends at 0.3 + 0.5 = 0.8 s.
		yield return new WaitForSeconds(1f);
		if (isWin)
		{
			List<string> assetPathList = Cute.Toolbox.ResourcesManager.BattleListAssetPathList;
			GameMgr.GetIns().GetSoundMgr().PlayVoice(ClassCharaPrm.EmotionType.WIN, GameMgr.GetIns().GetDataMgr().GetPlayerSkinId(), assetPathList);
		}
		// This step adds 0.5 + 10 × 0.05 + 0.5 = 1.5 s. It is skipped when ClassExpAdd is zero or
		// negative.
		if (battleResultControl.ClassExpAdd > 0)
		{
			battleResultControl.AddClassExp();
			yield return new WaitForSeconds(0.5f);
			for (int i = 0; i < 10; i++)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_GAUGEUP);
				yield return new WaitForSeconds(0.05f);
			}
			yield return new WaitForSeconds(0.5f);
		}
		// These three calls run in the same frame with no wait between them.
		nextSceneSelector.Show();
		battleResultControl.PrepareAchievementLog();
		battleResultControl.FinishResult();
	}
}
