/*
 * Plays the practice-match result sequence. Its step order and timings match the free-match agent:
 * title in, effects, reward wait, music, panels sliding back, experience gauge, then the
 * next-scene selector. One difference is that here the player and enemy emotion ids are cleared
 * after the win voice. The other is that in the win and lose branches the title's scale is set
 * before it is activated. Like the free-match version, it needs SetBattleCamera to have been
 * called before RunUI starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PracticeResultAnimationAgent : ResultAnimationAgent {

        public override IEnumerator RunUI(BattleResultNewControl battleResultControl, INextSceneSelector nextSceneSelector, bool isWin) {
			m_BattleCamera.m_CutInCamera.gameObject.SetActive(false);
			// As in the free-match agent, the draw check comes first and takes priority over
			// isWin.
			if (battleResultControl.isDraw) {
				battleResultControl.TitleWin.gameObject.SetActive(false);
				battleResultControl.TitleLose.gameObject.SetActive(false);
				battleResultControl.TitleDraw.gameObject.SetActive(true);
				battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10f;
				battleResultControl.TitleDraw.alpha = 0f;
				battleResultControl.Bg.color = new Color32 (0, 48, 16, 0);
				battleResultControl.ResultTitle.spriteName = "result_top_lose";
			} else {
				if (isWin) {
					// Scale is set to 10 before the object is activated and alpha is set to 0
					// after. The object is still invisible at both points, because the whole shown
					// state is set before the first yield.
					battleResultControl.TitleWin.transform.localScale = Vector3.one * 10f;
					battleResultControl.TitleWin.gameObject.SetActive (true);
					battleResultControl.TitleLose.gameObject.SetActive (false);
					battleResultControl.TitleDraw.gameObject.SetActive (false);
					battleResultControl.TitleWin.alpha = 0f;
					battleResultControl.Bg.color = new Color32 (32, 24, 0, 0);
					battleResultControl.ResultTitle.spriteName = "result_top_win";
				} else {
					battleResultControl.TitleLose.transform.localScale = Vector3.one * 10f;
					battleResultControl.TitleWin.gameObject.SetActive (false);
					battleResultControl.TitleLose.gameObject.SetActive (true);
					battleResultControl.TitleDraw.gameObject.SetActive (false);
					battleResultControl.TitleLose.alpha = 0f;
					battleResultControl.Bg.color = new Color32 (0, 24, 48, 0);
					battleResultControl.ResultTitle.spriteName = "result_top_lose";
				}
			}

			battleResultControl.MainPanel.alpha = 1f;

			yield return new WaitForSeconds (0.1f);

			// The chosen title fades to alpha 1 and scales from 10 to 1 over 0.2 s, and its result
			// sound and jingle start together.
			if (battleResultControl.isDraw) {
				TweenAlpha.Begin (battleResultControl.TitleDraw.gameObject, 0.2f, 1f);
				iTween.ScaleTo (battleResultControl.TitleDraw.gameObject, iTween.Hash ("scale", Vector3.one,
					"time", 0.2f,
					"islocal", true,
					"easetype", iTween.EaseType.easeInQuad
				));
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
			} else {
				if (isWin) {
					TweenAlpha.Begin (battleResultControl.TitleWin.gameObject, 0.2f, 1f);
					iTween.ScaleTo (battleResultControl.TitleWin.gameObject, iTween.Hash ("scale", Vector3.one,
						"time", 0.2f,
						"islocal", true,
						"easetype", iTween.EaseType.easeInQuad
					));
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOUWIN);
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_WIN);
				} else {
					TweenAlpha.Begin (battleResultControl.TitleLose.gameObject, 0.2f, 1f);
					iTween.ScaleTo (battleResultControl.TitleLose.gameObject, iTween.Hash ("scale", Vector3.one,
						"time", 0.2f,
						"islocal", true,
						"easetype", iTween.EaseType.easeInQuad
					));
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
				}
			}
			// The background fade to 0.75 alpha runs in parallel and is not waited on.
			TweenAlpha.Begin (battleResultControl.Bg.gameObject, 0.5f, 0.75f);

			yield return new WaitForSeconds (0.2f);

			TweenAlpha.Begin (battleResultControl.ArcaneIn.gameObject, 0.5f, 1f);
			TweenAlpha.Begin (battleResultControl.ArcaneOut.gameObject, 0.5f, 1f);
			iTween.ScaleTo (battleResultControl.ArcaneIn.gameObject, iTween.Hash ("scale", Vector3.one,
				"time", 2f,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutExpo
			));
			iTween.ScaleTo (battleResultControl.ArcaneOut.gameObject, iTween.Hash ("scale", Vector3.one,
				"time", 2f,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutExpo
			));

			// Resets the title to exact scale one, then grows it linearly to 1.10 over 2 s to
			// match the following 2 s wait.
			if (battleResultControl.isDraw) {
				GameMgr.GetIns ().GetEffectMgr ().Start (EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero, null);
				battleResultControl.TitleDraw.transform.localScale = Vector3.one;
				iTween.ScaleTo (battleResultControl.TitleDraw.gameObject, iTween.Hash ("scale", Vector3.one * 1.10f,
					"time", 2f,
					"islocal", true,
					"easetype", iTween.EaseType.linear
				));
			} else {
				if (isWin) {
					GameMgr.GetIns ().GetEffectMgr ().Start (EffectMgr.EffectType.CMN_RESULT_TITLE_1, Vector3.zero, null);
					battleResultControl.TitleWin.transform.localScale = Vector3.one;
					iTween.ScaleTo (battleResultControl.TitleWin.gameObject, iTween.Hash ("scale", Vector3.one * 1.10f,
						"time", 2f,
						"islocal", true,
						"easetype", iTween.EaseType.linear
					));
				} else {
					GameMgr.GetIns ().GetEffectMgr ().Start (EffectMgr.EffectType.CMN_RESULT_TITLE_2, Vector3.zero, null);
					battleResultControl.TitleLose.transform.localScale = Vector3.one;
					iTween.ScaleTo (battleResultControl.TitleLose.gameObject, iTween.Hash ("scale", Vector3.one * 1.10f,
						"time", 2f,
						"islocal", true,
						"easetype", iTween.EaseType.linear
					));
				}
			}
			// Runs alongside the rest of the sequence; nothing here waits for it to end.
			if(battleResultControl.resultMsgWindowFlag){
				StartCoroutine (battleResultControl.ShowSpecialResultInfo ());
			}
			yield return new WaitForSeconds (2f);

			// A draw never calls ShowRewardDialog, so no reward dialogs appear after a drawn
			// practice match.
			if (battleResultControl.isDraw) {
				TweenAlpha.Begin (battleResultControl.TitleDraw.gameObject, 0.2f, 0f);
				GameMgr.GetIns ().GetEffectMgr ().Start (EffectMgr.EffectType.CMN_RESULT_BACK_3, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
			} else {
				// Waits frame by frame while isRewardWait stays set. ShowRewardDialog turns it on
				// and hooks RewardCheck to the final dialog's close.
				if (ShowRewardDialog (battleResultControl)) {
					while (battleResultControl.isRewardWait) {
						yield return null;
					}
				}

				if (isWin) {
					TweenAlpha.Begin (battleResultControl.TitleWin.gameObject, 0.2f, 0f);

					iTween.ScaleTo (battleResultControl.TitleWin.gameObject, iTween.Hash ("scale", Vector3.one * 3f,
						"time", 0.2f,
						"islocal", true,
						"easetype", iTween.EaseType.easeInQuad
					));
					GameMgr.GetIns ().GetEffectMgr ().Start (EffectMgr.EffectType.CMN_RESULT_BACK_1, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
				} else {
					TweenAlpha.Begin (battleResultControl.TitleLose.gameObject, 0.2f, 0f);
					GameMgr.GetIns ().GetEffectMgr ().Start (EffectMgr.EffectType.CMN_RESULT_BACK_2, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
				}
			}

			yield return new WaitForSeconds (0.2f);
			// The loop music is chosen by isWin alone, even after a draw.
			if (isWin) {
				GameMgr.GetIns ().GetSoundMgr ().PlayBGM (Bgm.BGM_TYPE.SYS_WIN_LOOP, 0.0f);
			} else {
				GameMgr.GetIns ().GetSoundMgr ().PlayBGM (Bgm.BGM_TYPE.SYS_LOSE_LOOP, 0.0f);
			}

			GameMgr.GetIns ().GetSoundMgr ().PlaySe (Se.TYPE.SYS_RESULT_WINDOW_APPER);

			// Panels return to their DefaultPosDict positions with delays of 0.1, 0 and 0.3 s.
			// Each move takes 0.5 s, so all of them finish within the next 1 s wait.
			iTween.MoveTo (battleResultControl.ClassCharObj.gameObject, iTween.Hash ("position", battleResultControl.DefaultPosDict ["ClassCharObj"],
				"time", 0.5f,
				"delay", 0.1f,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutExpo
			));
			iTween.MoveTo (battleResultControl.ResultTitle.gameObject, iTween.Hash ("position", battleResultControl.DefaultPosDict ["ResultTitle"],
				"time", 0.5f,
				"delay", 0f,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutExpo
			));
			iTween.MoveTo (battleResultControl.ClassInfo.gameObject, iTween.Hash ("position", battleResultControl.DefaultPosDict ["ClassInfo"],
				"time", 0.5f,
				"delay", 0.3f,
				"islocal", true,
				"easetype", iTween.EaseType.easeOutExpo
			));

			yield return new WaitForSeconds (1f);

			if (isWin) {
				List<string> battleList = Cute.Toolbox.ResourcesManager.BattleListAssetPathList;
				GameMgr.GetIns().GetSoundMgr().PlayVoice(ClassCharaPrm.EmotionType.WIN, GameMgr.GetIns().GetDataMgr().GetPlayerSkinId(),battleList);
			}
			// Both emotion ids are cleared only after the win voice call above, so that call still
			// runs with the ids as they were.
			GameMgr.GetIns ().GetDataMgr ().SetPlayerEmotionId (string.Empty);
			GameMgr.GetIns ().GetDataMgr ().SetEnemyEmotionId (string.Empty);

			// When experience was gained: 0.5 s after AddClassExp, the gauge sound plays ten times
			// 0.05 s apart, then 0.5 s more passes.
			if (battleResultControl.ClassExpAdd > 0) {
				battleResultControl.AddClassExp ();
				yield return new WaitForSeconds (0.5f);
				for (int i = 0; i < 10; i++) {
					GameMgr.GetIns ().GetSoundMgr ().PlaySe (Se.TYPE.SYS_RESULT_GAUGEUP);
					yield return new WaitForSeconds (0.05f);
				}
				yield return new WaitForSeconds (0.5f);
			}

			nextSceneSelector.Show ();

			battleResultControl.PrepareAchievementLog();
			battleResultControl.FinishResult ();
        }
}
