/*
 * Checks on the title screen whether recording or publishing was active, or set to stop or pause
 * automatically. If so, it shows the matching privacy dialog, clears both saved option flags for
 * that mode, turns the mode back on and creates the title HUD flagged for system initialisation.
 * Recording is checked first, so publishing is handled only when no recording condition holds. The
 * process finishes when the dialog closes, or at once when neither condition holds; it never
 * reports cancel. TitleUI's onFirstStart calls AutoPausePublishing(true) and
 * AutoStopRecording(true) before this runs.
 */
using Cute;
using UnityEngine;
using Wizard.Title;

namespace Wizard.Title
{
    public class VideoHostingTitleProc : ITitleProc
    {
        public bool IsFinished { private set; get; }
        public bool IsCanceled { get { return false; } }

        public void Start()
        {
            // アプリ再開後の自動停止が設定されていた場合、ダイアログを出す
            if (VideoHostingUtil.IsAutoStopRecording() || VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.IsRecording))
            {
                VideoHostingUtil.CreateDialogPrivacyAutoStopRecordingTitle(_OnClose);

                VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.AutoStopRecording, false);
                VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.IsRecording, false);

                VideoHostingUtil.SetRecordModeEnable(true); // 状態復帰

                VideoHostingUtil.CheckAndCreateHUD(VideoHostingUtil.HUDScene.Title);

                UIManager.GetInstance().GetVideoHostingHUD().SetReqInitFromSystem(true);
            }
            else if (VideoHostingUtil.IsAutoPausePublishing() || VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.IsPublishing))
            {
                VideoHostingUtil.CreateDialogPrivacyAutoPausePublishingTitle(_OnClose);

                VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.AutoPausePublishing, false);
                VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.IsPublishing, false);

                VideoHostingUtil.SetPublishModeEnable(true); // 状態復帰

                VideoHostingUtil.CheckAndCreateHUD(VideoHostingUtil.HUDScene.Title);

                UIManager.GetInstance().GetVideoHostingHUD().SetReqInitFromSystem(true);
            }
            else
            {
                IsFinished = true;
            }
        }

        void _OnClose()
        {
            IsFinished = true;
        }
    }
}
