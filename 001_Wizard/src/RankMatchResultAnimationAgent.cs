/*
 * Plays the ranked-match result sequence as one coroutine that drives the result control's widgets
 * through timed phases. It first picks a draw, win or lose branch to set up the title, background
 * and sounds, then animates the title in and out. A winner reward may be shown, rebuilt from saved
 * preferences when none is held, and the result panels slide into place. After filling the class
 * and rank gauges, it branches on the previous and current promotion flags to play tier-up,
 * failed, rank-up, rank-down or match-entry sequences, and then shows the next-scene selector.
 * Several steps block until the control clears a flag (isRewardWait, isRunUIStop).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RankMatchResultAnimationAgent : ResultAnimationAgent
{
	/// <summary>
	/// isDraw is checked before isWin in each title branch, so a draw overrides the win flag for
	/// titles, sounds and effects. The reward display, the BGM choice and the win voice test isWin
	/// alone.
	/// </summary>
	public override IEnumerator RunUI(BattleResultNewControl battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
	{
		// Turns off the cut-in camera before any result widget is shown.
		m_BattleCamera.m_CutInCamera.gameObject.SetActive(value: false);
		if (battleResultControl.isDraw)
		{
			battleResultControl.TitleWin.gameObject.SetActive(value: false);
			battleResultControl.TitleLose.gameObject.SetActive(value: false);
			battleResultControl.TitleDraw.gameObject.SetActive(value: true);
			// Each title starts at ten times its size and fully transparent, so the later tweens
			// shrink it to 1 while fading it in.
			battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10f;
			battleResultControl.TitleDraw.alpha = 0f;
			// Each background colour is set with alpha 0; it is faded up to 0.75 once the title
			// appears.
			battleResultControl.Bg.color = new Color32(0, 48, 16, 0);
			// A draw uses the same result sprite name as the lose branch.
			battleResultControl.ResultTitle.spriteName = "result_top_lose";
		}
		else if (isWin)
		{
			battleResultControl.TitleWin.transform.localScale = Vector3.one * 10f;
			battleResultControl.TitleWin.gameObject.SetActive(value: true);
			battleResultControl.TitleLose.gameObject.SetActive(value: false);
			battleResultControl.TitleDraw.gameObject.SetActive(value: false);
			battleResultControl.TitleWin.alpha = 0f;
			battleResultControl.Bg.color = new Color32(32, 24, 0, 0);
			battleResultControl.ResultTitle.spriteName = "result_top_win";
		}
		else
		{
			battleResultControl.TitleLose.transform.localScale = Vector3.one * 10f;
			battleResultControl.TitleWin.gameObject.SetActive(value: false);
			battleResultControl.TitleLose.gameObject.SetActive(value: true);
			battleResultControl.TitleDraw.gameObject.SetActive(value: false);
			battleResultControl.TitleLose.alpha = 0f;
			battleResultControl.Bg.color = new Color32(0, 24, 48, 0);
			battleResultControl.ResultTitle.spriteName = "result_top_lose";
		}
		// The main panel becomes fully visible here, while the titles and background set up above
		// are still transparent.
		battleResultControl.MainPanel.alpha = 1f;
		yield return new WaitForSeconds(0.1f);
		if (battleResultControl.isDraw)
		{
			TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 1f);
			// The title fades in and shrinks from 10x to 1x over 0.2 s. A draw plays the same
			// voice and jingle as a loss.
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
		// The background fades to 0.75 over 0.5 s and keeps running during the next wait.
		TweenAlpha.Begin(battleResultControl.Bg.gameObject, 0.5f, 0.75f);
		yield return new WaitForSeconds(0.2f);
		// Both arcane widgets fade in over 0.5 s and scale to 1 over 2 s.
		TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, 0.5f, 1f);
		TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, 0.5f, 1f);
		iTween.ScaleTo(battleResultControl.ArcaneIn.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.ScaleTo(battleResultControl.ArcaneOut.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		if (battleResultControl.isDraw)
		{
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero);
			// The scale is snapped to 1 so that the slow 2 s linear growth to 1.1 always starts
			// from exactly 1.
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
		// Runs alongside the sequence without being awaited, overlapping the 2 s wait below.
		if (battleResultControl.resultMsgWindowFlag)
		{
			StartCoroutine(battleResultControl.ShowSpecialResultInfo());
		}
		yield return new WaitForSeconds(2f);
		// If GameMgr holds no reward, one is rebuilt from the grade and string saved in player
		// prefs. Both must be set (nonzero grade, non-empty string), or no reward is created.
		Wizard.RankWinnerReward winnerReward = GameMgr.GetIns()._rankWinnerReward;
		if (winnerReward == null)
		{
			int value = Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.BATTLE_WINNER_REWARD_GRADE);
			string value2 = Wizard.PlayerPrefsWrapper.GetValue(Wizard.PlayerPrefsWrapper.BATTLE_WINNER_REWARD_STRING);
			if (value != 0 && value2 != string.Empty)
			{
				winnerReward = UIManager.GetInstance().createRankWinnerReward();
				GameMgr.GetIns()._rankWinnerReward = winnerReward;
				winnerReward.SetInfomation(value, value2);
				// Created inactive; it is shown below only when isWin is true.
				winnerReward.gameObject.SetActive(false);
			}
		}
		// The reward is shown for a fixed 3 s before its hide coroutine starts. On a loss it is
		// still removed further down.
		if (winnerReward != null && isWin)
		{
			float waitTime = 3f;
			StartCoroutine(winnerReward.ResultWinnerReward());
			yield return new WaitForSeconds(waitTime);
			StartCoroutine(winnerReward.HideRewardObject());
		}
		if (battleResultControl.isDraw)
		{
			TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 0f);
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_3, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
		}
		else
		{
			// Draws skip the reward dialog. For a win or loss, a true result makes the coroutine
			// poll once per frame until the control clears isRewardWait.
			if (ShowRewardDialog(battleResultControl, false))
			{
				while (battleResultControl.isRewardWait)
				{
					yield return null;
				}
			}
			if (isWin)
			{
				TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 0f);
				iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one * 3f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_1, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
			}
			else
			{
				TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 0f);
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_2, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
			}
		}
		// Removes the reward object and clears the GameMgr reference, so a later result does not
		// reuse it.
		if (winnerReward != null)
		{
			winnerReward.RemoveObject();
			GameMgr.GetIns()._rankWinnerReward = null;
		}
		yield return new WaitForSeconds(0.2f);
		if (isWin)
		{
			// The loop is chosen by isWin alone, with no separate draw case.
			GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_WIN_LOOP, 0f);
		}
		else
		{
			GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_LOSE_LOOP, 0f);
		}
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_WINDOW_APPER);
		// Panels slide back to the positions stored in DefaultPosDict, with staggered delays of 0,
		// 0.1, 0.3 and 0.4 s. While a promotion was already running, the rank panel is moved only
		// if that promotion ends below.
		iTween.MoveTo(battleResultControl.ClassCharObj.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassCharObj"], "time", 0.5f, "delay", 0.1f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(battleResultControl.ResultTitle.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ResultTitle"], "time", 0.5f, "delay", 0f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.MoveTo(battleResultControl.ClassInfo.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["ClassInfo"], "time", 0.5f, "delay", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		if (!battleResultControl.isPromoPrev)
		{
			iTween.MoveTo(battleResultControl.RankInfo.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["RankInfo"], "time", 0.5f, "delay", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		}
		yield return new WaitForSeconds(1f);
		// The streak is shown only for two or more wins, fading in its first two labels and
		// sliding in from 50 units to the right.
		if (battleResultControl.WinCount > 1)
		{
			TweenAlpha.Begin(battleResultControl.WinsObj.labels[0].gameObject, 0.3f, 1f);
			TweenAlpha.Begin(battleResultControl.WinsObj.labels[1].gameObject, 0.3f, 1f);
			iTween.MoveFrom(battleResultControl.WinsObj.gameObject, iTween.Hash("x", battleResultControl.WinsObj.transform.localPosition.x + 50f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		}
		if (isWin)
		{
			List<string> battleListAssetPathList = Cute.Toolbox.ResourcesManager.BattleListAssetPathList;
			GameMgr.GetIns().GetSoundMgr().PlayVoice(ClassCharaPrm.EmotionType.WIN, GameMgr.GetIns().GetDataMgr().GetPlayerSkinId(), battleListAssetPathList);
		}
		// Each gauge fill is paced the same way: a 0.5 s pause, ten gauge sounds 0.05 s apart,
		// then another 0.5 s, about 1.5 s per gauge.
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
		if (battleResultControl.isPromoPrev)
		{
			StartCoroutine(battleResultControl.RunMatchUI());
			yield return new WaitForSeconds(3.5f);
			bool isEndPromo = false;
			// RankLvInit is used 1-based: a starting rank of 5 reads rank_info_list[4]. Wins
			// reaching necessary_win are checked before losses reaching reset_lose. If neither is
			// met, the promotion continues and nothing more plays in this branch.
			RankInfo matchInfo = Wizard.Data.Load.data.rank_info_list[battleResultControl.RankLvInit - 1];
			if (Wizard.PlayerStaticData.UserPromotionWinCount >= matchInfo.necessary_win)
			{
				isEndPromo = true;
				StartCoroutine(battleResultControl.RunTierUp());
				// The loop below ends only when the control clears this flag; until then the
				// coroutine never reaches the next-scene step.
				battleResultControl.isRunUIStop = true;
				while (battleResultControl.isRunUIStop)
				{
					yield return null;
				}
				yield return new WaitForSeconds(0.5f);
			}
			else if (Wizard.PlayerStaticData.UserPromotionLoseCount >= matchInfo.reset_lose)
			{
				isEndPromo = true;
				StartCoroutine(battleResultControl.RunFailed());
				yield return new WaitForSeconds(3f);
			}
			if (isEndPromo)
			{
				// The promotion match count is reset only when the promotion ends, by tier-up or
				// failure.
				Wizard.PlayerStaticData.UserPromotionMatchCount = 0;
				iTween.MoveTo(battleResultControl.RankInfo.gameObject, iTween.Hash("position", battleResultControl.DefaultPosDict["RankInfo"], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
				yield return new WaitForSeconds(0.5f);
			}
		}
		// Rank gauges are filled unless a promotion was both already running and still running.
		// RankExpAdd passes the != 0 test whether it is positive or negative, while the bonus must
		// be positive.
		if (!battleResultControl.isPromoPrev || !battleResultControl.isPromoNow)
		{
			if (battleResultControl.RankExpAdd != 0)
			{
				battleResultControl.AddRankExp();
				yield return new WaitForSeconds(0.5f);
				for (int i = 0; i < 10; i++)
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_GAUGEUP);
					yield return new WaitForSeconds(0.05f);
				}
				yield return new WaitForSeconds(0.5f);
			}
			if (battleResultControl.RankExpBonus > 0)
			{
				battleResultControl.AddRankExpBonus();
				yield return new WaitForSeconds(0.5f);
				for (int i = 0; i < 10; i++)
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_GAUGEUP);
					yield return new WaitForSeconds(0.05f);
				}
				yield return new WaitForSeconds(0.5f);
			}
		}
		// Rank-up or rank-down plays only outside any promotion, comparing the current rank with
		// RankLvInit; equal ranks play neither.
		if (!battleResultControl.isPromoPrev && !battleResultControl.isPromoNow)
		{
			if (Wizard.PlayerStaticData.UserRankCurrentFormat() > battleResultControl.RankLvInit)
			{
				StartCoroutine(battleResultControl.RunRankUp());
				battleResultControl.isRunUIStop = true;
				while (battleResultControl.isRunUIStop)
				{
					yield return null;
				}
				yield return new WaitForSeconds(0.5f);
			}
			else if (Wizard.PlayerStaticData.UserRankCurrentFormat() < battleResultControl.RankLvInit)
			{
				StartCoroutine(battleResultControl.RunRankDown());
				battleResultControl.isRunUIStop = true;
				while (battleResultControl.isRunUIStop)
				{
					yield return null;
				}
				yield return new WaitForSeconds(0.5f);
			}
		}
		// A promotion that began with this battle plays its match-entry sequence for a fixed 3 s.
		if (!battleResultControl.isPromoPrev && battleResultControl.isPromoNow)
		{
			StartCoroutine(battleResultControl.RunMatch());
			yield return new WaitForSeconds(3f);
		}
		// The selector is shown before the achievement log is prepared and the result is finished.
		nextSceneSelector.Show();
		battleResultControl.PrepareAchievementLog();
		battleResultControl.FinishResult();
	}
}
