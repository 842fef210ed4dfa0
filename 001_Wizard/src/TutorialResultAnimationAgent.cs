/*
 * Plays the battle-result title sequence for tutorial battles, then routes to the next scene based
 * on the tutorial step. RunUI is a coroutine. It picks the draw, win or lose title, checking draw
 * first so that a draw ignores isWin, and starts that title ten times too large and transparent.
 * It then fades and shrinks the title with the matching sounds, darkens the background, expands
 * ArcaneIn and ArcaneOut, plays a title effect and slowly grows the title. After 2.3 seconds of
 * waits it either schedules returnTutorial during a live tutorial or calls BattleEndTutorialReplay
 * in replay mode, then clears the emotion ids and calls FinishResult.
 */
using UnityEngine;
using System.Collections;
using Wizard;
using static Wizard.Data;

public class TutorialResultAnimationAgent : ResultAnimationAgent {

	public override IEnumerator RunUI(BattleResultNewControl battleResultControl, INextSceneSelector nextSceneSelector, bool isWin) {
		//カットイン用のカメラを切る（ここだけリザルトカメラの範囲外なため）
		this.m_BattleCamera.m_CutInCamera.gameObject.SetActive(false);

		//リザルトの演出

		if (battleResultControl.isDraw) {
			// Each branch hides the other two titles so only one is shown; scale 10 and alpha 0
			// are the start state the tweens below animate from.
			battleResultControl.TitleWin.gameObject.SetActive(false);
			battleResultControl.TitleLose.gameObject.SetActive(false);

			battleResultControl.TitleDraw.gameObject.SetActive(true);
			battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10f;
			battleResultControl.TitleDraw.alpha = 0f;
			// The background starts at alpha 0 and is faded to 0.75 later; a draw reuses the lose
			// header sprite.
			battleResultControl.Bg.color = new Color32(0, 48, 16, 0);

			battleResultControl.ResultTitle.spriteName = "result_top_lose";
		} else if (isWin) {
			battleResultControl.TitleWin.transform.localScale = Vector3.one * 10f;
			battleResultControl.TitleWin.gameObject.SetActive(true);
			battleResultControl.TitleLose.gameObject.SetActive(false);
			battleResultControl.TitleDraw.gameObject.SetActive(false);
			battleResultControl.TitleWin.alpha = 0f;
			battleResultControl.Bg.color = new Color32(32, 24, 0, 0);

			battleResultControl.ResultTitle.spriteName = "result_top_win";
		} else {
			battleResultControl.TitleLose.transform.localScale = Vector3.one * 10f;
			battleResultControl.TitleWin.gameObject.SetActive(false);
			battleResultControl.TitleLose.gameObject.SetActive(true);
			battleResultControl.TitleDraw.gameObject.SetActive(false);
			battleResultControl.TitleLose.alpha = 0f;
			battleResultControl.Bg.color = new Color32(0, 24, 48, 0);

			battleResultControl.ResultTitle.spriteName = "result_top_lose";
		}

		// The tweens begin after this 0.1 second pause, starting from the state set above.
		battleResultControl.MainPanel.alpha = 1f;
		yield return new WaitForSeconds(0.1f);

		if (battleResultControl.isDraw) {
			// The fade to opaque and the shrink from 10x to 1x both take 0.2 seconds, matching the
			// 0.2 second wait below; a draw plays the lose sounds.
			TweenAlpha.Begin(battleResultControl.TitleDraw.gameObject, .2f, 1f);
			iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
		} else if (isWin) {
			TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, .2f, 1f);
			iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOUWIN);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_WIN);
		} else {
			TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, .2f, 1f);
			iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
		}
		// The background fades to 0.75 alpha over 0.5 seconds, so the fade continues past the 0.2
		// second wait.
		TweenAlpha.Begin(battleResultControl.Bg.gameObject, .5f, 0.75f);
		yield return new WaitForSeconds(0.2f);

		// Both fade in over 0.5 seconds and scale to 1 over 2 seconds with ease-out, overlapping
		// the title's slow growth below.
		TweenAlpha.Begin(battleResultControl.ArcaneIn.gameObject, .5f, 1f);
		TweenAlpha.Begin(battleResultControl.ArcaneOut.gameObject, .5f, 1f);
		iTween.ScaleTo(battleResultControl.ArcaneIn.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
		iTween.ScaleTo(battleResultControl.ArcaneOut.gameObject, iTween.Hash("scale", Vector3.one, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

		if (battleResultControl.isDraw) {
			// Scale is set to exactly 1 before a 2 second linear grow to 1.1, so the growth starts
			// from the exact size even if the earlier shrink has not fully finished.
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero);
			battleResultControl.TitleDraw.transform.localScale = Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleDraw.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 2f, "islocal", true, "easetype", iTween.EaseType.linear));
		} else if (isWin) {
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_1, Vector3.zero);
			battleResultControl.TitleWin.transform.localScale = Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 2f, "islocal", true, "easetype", iTween.EaseType.linear));
		} else {
			GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_2, Vector3.zero);
			battleResultControl.TitleLose.transform.localScale = Vector3.one;
			iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", Vector3.one * 1.1f, "time", 2f, "islocal", true, "easetype", iTween.EaseType.linear));
		}

		// Waits for the 2 second growth to finish before moving to another scene.
		yield return new WaitForSeconds(2f);

		// In a live tutorial, returnTutorial runs 2 seconds later through Invoke, so this
		// component must still exist then; FinishResult below runs before that.
		if (BattleMgrBase.IsTutorial) {
			Invoke("returnTutorial", 2f);
		} else if (AreaSelectUI.AREASELECT_MODE == AreaSelectUI.AreaSelectMode.TutorialReplay) {
			BattleEndTutorialReplay(isWin);
		}

		// Resets both players' emotion ids before control returns through FinishResult.
		GameMgr.GetIns().GetDataMgr().SetPlayerEmotionId(string.Empty);
		GameMgr.GetIns().GetDataMgr().SetEnemyEmotionId(string.Empty);
		battleResultControl.FinishResult();
	}

	private void returnTutorial() {
		// Steps 1, 11 and 21 end the battle and go to area select; steps 31 and 100, and any step
		// not listed, do nothing here.
		switch (Data.Load.data.user_tutorial.tutorial_step) {
			case 1:
			case 11:
			case 21:
				GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.AreaSelect);
				break;
			case 31:
				break;
			case 100:
				break;
		}
	}

	private void BattleEndTutorialReplay(bool isWin) {
		// Replay steps 1 and 11 go to area select; steps 21 and 100 go to the scenario view on a
		// win and to area select on a loss; other steps do nothing.
		switch (Data.Load.data.user_tutorial.tutorial_replay_step) {
			case 1:
			case 11:
				GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.AreaSelect);
				break;
			case 21:
			case 100:
				if (isWin) {
					// On a win, the loading overlay and fade close come first. BattleEnd then runs
					// as a coroutine on UIManager inside the fade callback and switches to
					// Scenario when it finishes.
					UIManager.GetInstance().createInSceneLoading(false, false, true, -1);
					UIManager.GetInstance().CreatFadeClose(() => {
						UIManager.GetInstance().StartCoroutine(GameMgr.GetIns().GetBattleCtrl().BattleEnd(()=>
							{
								UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Scenario);
							}));
					});
				} else {
					GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.AreaSelect);
				}
				break;
		}
	}

	/// <summary>
	/// The signature matches a network result callback, and the result code is ignored. It builds
	/// the first scene, fades out, ends the battle, and then removes the area select view before
	/// switching to Scenario.
	/// </summary>
	private void OnRequestTutorialFinish(Cute.NetworkTask.ResultCode successcode)
	{
      Wizard.ToolboxGame.SetUp.BuildFirstScene();
      UIManager.GetInstance().createInSceneLoading(false, false, true, -1);
      UIManager.GetInstance().CreatFadeClose(() =>
        {
            UIManager.GetInstance().StartCoroutine(GameMgr.GetIns().GetBattleCtrl().BattleEnd(()=>
            {
                UIManager.GetInstance().DestroyView(UIManager.ViewScene.AreaSelect);
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Scenario);
            }));
        });
	}
}
