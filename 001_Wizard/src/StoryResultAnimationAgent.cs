/*
 * Runs the story-mode result screen as one timed coroutine. It shows the win, lose or draw title,
 * shrinks it in from ten times its size with a jingle, brings in the arcane rings, holds the title
 * for two seconds, then fades it out with a back effect and slides the character, result title and
 * class info to their stored positions. It then plays the win voice, clears the emotion ids,
 * animates any class EXP, shows the next-scene buttons or checks rewards, waits for a reward
 * dialog if one is shown, and calls FinishResult. The title steps test isDraw before isWin, while
 * the BGM and later steps look only at isWin.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ストーリーモード用リザルト演出担当クラス
/// </summary>
public class StoryResultAnimationAgent : ResultAnimationAgent
{
	#region Method
	/// <summary>
	/// リザルト演出_UIパートの表示処理を行う
	/// </summary>
	/// <param name="battleResultControl">バトルリザルト画面操作用コントロール</param>
	/// <param name="isWin">該当ユーザーが勝者かどうか</param>
	public override IEnumerator RunUI(BattleResultNewControl battleResultControl, INextSceneSelector nextSceneSelector, bool isWin)
	{
		m_BattleCamera.m_CutInCamera.gameObject.SetActive(false);

		// Each branch activates one title and starts it at 10x scale and alpha 0, so the tween
		// below can shrink and fade it in; the background colour also starts at alpha 0.
		if (battleResultControl.isDraw)
		{
			battleResultControl.TitleWin.gameObject.SetActive(false);
			battleResultControl.TitleLose.gameObject.SetActive(false);
			battleResultControl.TitleDraw.gameObject.SetActive(true);
			battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10.0f;
			battleResultControl.TitleDraw.alpha = 0.0f;
			battleResultControl.Bg.color = new Color32(0, 48, 16, 0);
			battleResultControl.ResultTitle.spriteName = "result_top_lose";//引き分けは負けの画像を使う
		}
		else if (isWin)
		{
			battleResultControl.TitleWin.transform.localScale = Vector3.one * 10.0f;
			battleResultControl.TitleWin.gameObject.SetActive(true);
			battleResultControl.TitleLose.gameObject.SetActive(false);
			battleResultControl.TitleDraw.gameObject.SetActive(false);
			battleResultControl.TitleWin.alpha = 0.0f;
			battleResultControl.Bg.color = new Color32(32, 24, 0, 0);
			battleResultControl.ResultTitle.spriteName = "result_top_win";
		}
		else
		{
			battleResultControl.TitleLose.transform.localScale = Vector3.one * 10.0f;
			battleResultControl.TitleWin.gameObject.SetActive(false);
			battleResultControl.TitleLose.gameObject.SetActive(true);
			battleResultControl.TitleDraw.gameObject.SetActive(false);
			battleResultControl.TitleLose.alpha = 0.0f;
			battleResultControl.Bg.color = new Color32(0, 24, 48, 0);
			battleResultControl.ResultTitle.spriteName = "result_top_lose";
		}

		battleResultControl.MainPanel.alpha = 1.0f;

		// Waits 0.1 s between setting this start state and starting the tweens.
		yield return new WaitForSeconds(0.1f);

		if (battleResultControl.isDraw)
		{
			// The title fades to full alpha and shrinks to 1x in 0.2 s; a draw plays the same
			// sounds as a loss.
			TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 1.0f);
			iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash(
				"scale", Vector3.one,
				"time", 0.2f,
				"islocal", true,
				"easetype", iTween.EaseType.easeInQuad
				));
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
		}
		else if (isWin)
		{
			TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 1.0f);
			iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash(
				"scale", Vector3.one,
				"time", 0.2f,
				"islocal", true,
				"easetype", iTween.EaseType.easeInQuad
				));
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOUWIN);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_WIN);
		}
		else
		{
			TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 1.0f);
			iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash(
				"scale", Vector3.one,
				"time", 0.2f,
				"islocal", true,
				"easetype", iTween.EaseType.easeInQuad
				));
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
		}

		// The background fades to 0.75 alpha over 0.5 s, alongside the title.
		TweenAlpha.Begin(battleResultControl.Bg.gameObject, 0.5f, 0.75f);

		yield return new WaitForSeconds(0.2f);

		// Both rings fade in over 0.5 s and scale to 1 over 2 s with easeOutExpo, so most of the
		// growth happens early.
		TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, 0.5f, 1.0f);
		TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, 0.5f, 1.0f);
		iTween.ScaleTo(battleResultControl.ArcaneIn.gameObject, iTween.Hash(
			"scale", Vector3.one,
			"time", 2.0f,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutExpo
			));
		iTween.ScaleTo(battleResultControl.ArcaneOut.gameObject, iTween.Hash(
			"scale", Vector3.one,
			"time", 2.0f,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutExpo
			));

		if (battleResultControl.isDraw)
		{
			// Scale is snapped to 1 before a linear grow to 1.1 over 2 s, which fills the 2 s wait
			// below; each outcome starts its own title effect.
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero);
			battleResultControl.TitleDraw.transform.localScale = Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash(
				"scale", Vector3.one * 1.1f,
				"time", 2.0f,
				"islocal", true,
				"easetype", iTween.EaseType.linear
				));
		}
		else if (isWin)
		{
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_1, Vector3.zero);
			battleResultControl.TitleWin.transform.localScale = Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash(
				"scale", Vector3.one * 1.1f,
				"time", 2.0f,
				"islocal", true,
				"easetype", iTween.EaseType.linear
				));
		}
		else
		{
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_2, Vector3.zero);
			battleResultControl.TitleLose.transform.localScale = Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash(
				"scale", Vector3.one * 1.1f,
				"time", 2.0f,
				"islocal", true,
				"easetype", iTween.EaseType.linear
				));
		}

		// Runs as a separate coroutine, so this sequence does not wait for it.
		if (battleResultControl.resultMsgWindowFlag)
		{
			StartCoroutine(battleResultControl.ShowSpecialResultInfo());
		}

		yield return new WaitForSeconds(2.0f);

		if (battleResultControl.isDraw)
		{
			TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, 0.2f, 0.0f);
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_3, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
		}
		else if (isWin)
		{
			TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 0.0f);
			// Only the win title also scales up to 3x while it fades; the draw and lose titles
			// just fade out.
			iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash(
				"scale", Vector3.one * 3.0f,
				"time", 0.2f,
				"islocal", true,
				"easetype", iTween.EaseType.easeInQuad
				));
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_1, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
		}
		else
		{
			TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 0.0f);
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_BACK_2, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
		}

		yield return new WaitForSeconds(0.2f);

		if (isWin)
		{
			// Only isWin is checked here, so a draw plays the lose loop unless isWin is true.
			GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_WIN_LOOP, 0.0f);
		}
		else
		{
			GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.SYS_LOSE_LOOP, 0.0f);
		}

		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_WINDOW_APPER);

		// Delays of 0, 0.1 and 0.3 s bring in the result title, then the character, then the class
		// info; the last one ends at 0.3 + 0.5 = 0.8 s, inside the 1 s wait below.
		iTween.MoveTo(battleResultControl.ClassCharObj.gameObject, iTween.Hash(
			"position", battleResultControl.DefaultPosDict["ClassCharObj"],
			"time", 0.5f,
			"delay", 0.1f,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutExpo
		));

		iTween.MoveTo(battleResultControl.ResultTitle.gameObject, iTween.Hash(
			"position", battleResultControl.DefaultPosDict["ResultTitle"],
			"time", 0.5f,
			"delay", 0.0f,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutExpo
		));

		iTween.MoveTo(battleResultControl.ClassInfo.gameObject, iTween.Hash(
			"position", battleResultControl.DefaultPosDict["ClassInfo"],
			"time", 0.5f,
			"delay", 0.3f,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutExpo
		));

		yield return new WaitForSeconds(1.0f);

		if (isWin)
		{
			// Only a win plays a voice, taken from the player's WIN emotion entry without forcing
			// it.
			var windata = GameMgr.GetIns().GetDataMgr().GetPlayerEmotionData()[ClassCharaPrm.EmotionType.WIN];
			var voiceid = windata.voice_id;
			GameMgr.GetIns().GetSoundMgr().PlayVoiceByKey(voiceid, false);
		}

		// Both emotion ids are cleared after the win voice has been looked up.
		GameMgr.GetIns().GetDataMgr().SetPlayerEmotionId(string.Empty);
		GameMgr.GetIns().GetDataMgr().SetEnemyEmotionId(string.Empty);

		// クラスの経験値表示
		if (battleResultControl.ClassExpAdd > 0)
		{
			// The gauge sound plays ten times, 0.05 s apart, giving 0.5 s of ticks between two 0.5
			// s waits, 1.5 s in all; with no EXP the whole step is skipped.
			battleResultControl.AddClassExp();
			yield return new WaitForSeconds(0.5f);
			for (int i = 0; i < 10; i++)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_GAUGEUP);
				yield return new WaitForSeconds(0.05f);
			}
			yield return new WaitForSeconds(0.5f);
		}

		// Outside the class tutorial, or after a loss, the next-scene buttons appear; after a win
		// in the class tutorial no buttons are shown here, and rewards are checked only if the
		// selected chapter's status is Cleared.
		if (!AreaSelectUI.IsClassTutorial || !isWin)
		{
			// 次の場所へのボタンを出現させる
			nextSceneSelector.Show();
		}
		// 勝っていたら報酬を獲得
		else if (AreaSelectUI.SelectStoryInfoData.ClearStatus == AreaSelectUI.ChapterClearStatus.Cleared)
		{
			battleResultControl.RewardCheck();
		}

		// 実績ログをサーバーに送信するために準備
		battleResultControl.PrepareAchievementLog();

		// isAddReward is true only for a win whose selected chapter has one or more rewards.
		bool isAddReward = isWin && AreaSelectUI.GetSelectChapterData().Reward.Length > 0;

		if (ShowRewardDialog(battleResultControl, isAddReward))
		{
			// 報酬が未表示であれば表示
			while (battleResultControl.isRewardWait)
			{
				yield return null;
			}
		}

		// リザルトが完了したことを知らせる
		battleResultControl.FinishResult();
	}
	#endregion
}
