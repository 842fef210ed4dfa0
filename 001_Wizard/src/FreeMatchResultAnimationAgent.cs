/*
 * Runs the end-of-battle result screen for a free match as one coroutine, timed with
 * WaitForSeconds between steps. First it shows the win, lose or draw title, then it adds effects
 * and background, then it waits on any reward dialogs. After that it starts the result music,
 * slides the result panels back in and runs the class experience gauge. It only reads and drives
 * state that lives on the BattleResultNewControl passed in, plus the cut-in camera from the
 * inherited m_BattleCamera. At the end it hands control to the next-scene selector and tells the
 * control to finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FreeMatchResultAnimationAgent : ResultAnimationAgent {

        /// <summary>
        /// Total scripted time before the experience step is about 3.5 s (0.1 + 0.2 + 2 + 0.2 + 1),
        /// plus however long the player keeps reward dialogs open.
        /// </summary>
        public override IEnumerator RunUI(BattleResultNewControl battleResultControl, INextSceneSelector nextSceneSelector, bool isWin) {
                // Needs SetBattleCamera to have been called first, as the handler does, or
                // m_BattleCamera is null here.
                m_BattleCamera.m_CutInCamera.gameObject.SetActive(false);

                // isDraw is checked before isWin, so a draw always uses the draw title whatever
                // isWin holds.
                if (battleResultControl.isDraw) {
                        battleResultControl.TitleWin.gameObject.SetActive(false);
                        battleResultControl.TitleLose.gameObject.SetActive(false);
                        battleResultControl.TitleDraw.gameObject.SetActive(true);
                        // The title starts ten times too large and fully transparent, so the
                        // tweens below can shrink and fade it in.
                        battleResultControl.TitleDraw.transform.localScale = Vector3.one * 10f;
                        battleResultControl.TitleDraw.alpha = 0f;
                        // The background colour has alpha 0 so it starts hidden; TweenAlpha
                        // further down raises it to 0.75.
                        battleResultControl.Bg.color = new Color32(0, 48, 16, 0);
                        battleResultControl.ResultTitle.spriteName = "result_top_lose";
                } else {
                        if (isWin) {
                                battleResultControl.TitleWin.gameObject.SetActive(true);
                                battleResultControl.TitleLose.gameObject.SetActive(false);
                                battleResultControl.TitleDraw.gameObject.SetActive(false);
                                battleResultControl.TitleWin.transform.localScale = Vector3.one * 10f;
                                battleResultControl.TitleWin.alpha = 0f;
                                battleResultControl.Bg.color = new Color32(32, 24, 0, 0);
                                battleResultControl.ResultTitle.spriteName = "result_top_win";
                        } else {
                                battleResultControl.TitleWin.gameObject.SetActive(false);
                                battleResultControl.TitleLose.gameObject.SetActive(true);
                                battleResultControl.TitleDraw.gameObject.SetActive(false);
                                battleResultControl.TitleLose.transform.localScale = Vector3.one * 10f;
                                battleResultControl.TitleLose.alpha = 0f;
                                battleResultControl.Bg.color = new Color32(0, 24, 48, 0);
                                battleResultControl.ResultTitle.spriteName = "result_top_lose";
                        }
                }

                // Makes the whole result panel visible before any of its parts start to animate
                // in.
                battleResultControl.MainPanel.alpha = 1f;

                // From this point each branch mirrors the one above: the chosen title fades to
                // alpha 1 and scales from 10 to 1 in 0.2 s, and its two sounds play together.
                yield return new WaitForSeconds (0.1f);
                if (battleResultControl.isDraw) {
                        TweenAlpha.Begin (battleResultControl.TitleDraw.gameObject, 0.2f, 1f);
                        iTween.ScaleTo (battleResultControl.TitleDraw.gameObject, iTween.Hash ("scale", Vector3.one,
                                "time", 0.2f,
                                "islocal", true,
                                "easetype", iTween.EaseType.easeInQuad
                        ));
                        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
                        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
                }else{
                        if (isWin) {
                                TweenAlpha.Begin(battleResultControl.TitleWin.gameObject, 0.2f, 1f);
                                iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one,
                                        "time", 0.2f,
                                        "islocal", true,
                                        "easetype", iTween.EaseType.easeInQuad
                                ));
                                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOUWIN);
                                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_WIN);
                        } else {
                                TweenAlpha.Begin(battleResultControl.TitleLose.gameObject, 0.2f, 1f);
                                iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", Vector3.one,
                                        "time", 0.2f,
                                        "islocal", true,
                                        "easetype", iTween.EaseType.easeInQuad
                                ));
                                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_RESULT_YOULOSE);
                                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_JINGLE_LOSE);
                        }
                }
                // The background fade (0.5 s) runs alongside the title tween and is not waited on.
                TweenAlpha.Begin (battleResultControl.Bg.gameObject, 0.5f, 0.75f);

                yield return new WaitForSeconds (0.2f);

                // Both rings fade in over 0.5 s but scale over 2 s with easeOutExpo, so they
                // settle while the 2 s wait below runs.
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

                // Scale is snapped to exactly one in case the 0.2 s shrink has not fully landed. A
                // slow linear grow to 1.10 then fills the same 2 s wait.
                if (battleResultControl.isDraw) {
                        GameMgr.GetIns ().GetEffectMgr ().Start (EffectMgr.EffectType.CMN_RESULT_TITLE_3, Vector3.zero, null);
                        battleResultControl.TitleDraw.transform.localScale = Vector3.one;
                        iTween.ScaleTo (battleResultControl.TitleDraw.gameObject, iTween.Hash ("scale", Vector3.one * 1.10f,
                                "time", 2f,
                                "islocal", true,
                                "easetype", iTween.EaseType.linear
                        ));
                }else{
                        if (isWin) {
                                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_1, Vector3.zero, null);
                                battleResultControl.TitleWin.transform.localScale = Vector3.one;
                                iTween.ScaleTo(battleResultControl.TitleWin.gameObject, iTween.Hash("scale", Vector3.one * 1.10f,
                                        "time", 2f,
                                        "islocal", true,
                                        "easetype", iTween.EaseType.linear
                                ));
                        } else {
                                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_RESULT_TITLE_2, Vector3.zero, null);
                                battleResultControl.TitleLose.transform.localScale = Vector3.one;
                                iTween.ScaleTo(battleResultControl.TitleLose.gameObject, iTween.Hash("scale", Vector3.one * 1.10f,
                                        "time", 2f,
                                        "islocal", true,
                                        "easetype", iTween.EaseType.linear
                                ));
                        }
                }
                // The special result info runs as its own coroutine and is not awaited, so it
                // overlaps the rest of this sequence.
                if(battleResultControl.resultMsgWindowFlag){
                        StartCoroutine(battleResultControl.ShowSpecialResultInfo ());
                }
                yield return new WaitForSeconds (2f);

                // A draw skips the reward dialogs entirely and only fades its title out.
                if (battleResultControl.isDraw) {
                        TweenAlpha.Begin (battleResultControl.TitleDraw.gameObject, 0.2f, 0f);
                        GameMgr.GetIns ().GetEffectMgr ().Start (EffectMgr.EffectType.CMN_RESULT_BACK_3, battleResultControl.AnchorBottom.transform.position, battleResultControl.AnchorBottom.gameObject);
                } else {
                        // ShowRewardDialog sets isRewardWait when it opens a dialog, and it chains
                        // RewardCheck to the last dialog's close. This loop yields one frame at a
                        // time until that flag is cleared.
                        if (ShowRewardDialog(battleResultControl)) {
					while (battleResultControl.isRewardWait) {
						yield return null;
					}
				}
                        
                        // A win title fades out while growing to three times its size in 0.2 s. A
                        // lose title only fades.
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
                // Music choice depends only on isWin, so a draw gets whichever loop isWin selects.
                if (isWin) {
                        GameMgr.GetIns ().GetSoundMgr ().PlayBGM (Bgm.BGM_TYPE.SYS_WIN_LOOP, 0.0f);
                } else {
                        GameMgr.GetIns ().GetSoundMgr ().PlayBGM (Bgm.BGM_TYPE.SYS_LOSE_LOOP, 0.0f);
                }

                GameMgr.GetIns ().GetSoundMgr ().PlaySe (Se.TYPE.SYS_RESULT_WINDOW_APPER);

                // Each panel moves back to the position stored in DefaultPosDict under its key,
                // staggered by delay: title at 0 s, character at 0.1 s, class info at 0.3 s. Each
                // move runs for 0.5 s, so the last one finishes 0.8 s in, inside the 1 s wait.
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

                // The win voice is picked with the player's current skin id and the battle asset
                // path list.
                if (isWin) {
                        List<string> battleList = Cute.Toolbox.ResourcesManager.BattleListAssetPathList;
                        GameMgr.GetIns().GetSoundMgr().PlayVoice(ClassCharaPrm.EmotionType.WIN, GameMgr.GetIns().GetDataMgr().GetPlayerSkinId(),battleList);
                }
                // The gauge step only runs when experience was gained. AddClassExp starts first,
                // then after 0.5 s the gauge sound plays ten times at 0.05 s spacing, then there
                // is another 0.5 s; that is 1.5 s in all.
                if (battleResultControl.ClassExpAdd > 0) {
                        battleResultControl.AddClassExp ();
                        yield return new WaitForSeconds (0.5f);
                        for (int i = 0; i < 10; i++) {
                                GameMgr.GetIns ().GetSoundMgr ().PlaySe (Se.TYPE.SYS_RESULT_GAUGEUP);
                                yield return new WaitForSeconds (0.05f);
                        }
                        yield return new WaitForSeconds (0.5f);
                }

                // The next-scene choice is shown before the achievement log is prepared and the
                // result is finished.
                nextSceneSelector.Show ();

                battleResultControl.PrepareAchievementLog ();
                battleResultControl.FinishResult ();
        }
}
