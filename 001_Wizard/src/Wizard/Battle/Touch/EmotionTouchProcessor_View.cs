/*
 * Provides small vfx sequences for emotion messages: showing a chosen emotion's text, hiding it,
 * and showing or hiding the no-selection hint. Each registers InstantVfx steps that act on the
 * player's battle view from BattleMgrBase.GetIns() when the sequence plays, not when it is built.
 * The positioned show and the hide variant register the shared-prefab load first, so the object
 * can be fetched by the later step.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
    public class EmotionShowMessageVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// Shared-object key that lets the show and hide sequences reach the same message object.
        /// </summary>
        public const string MESAGE_PREFAB_PATH = "UI/Battle/EmotionMessage";

        public EmotionShowMessageVfx(string message)
        {
            // The text "NONE" leaves the sequence empty, so no alert is shown.
            if (message == "NONE")
                return;

            Register(InstantVfx.Create(() =>
            {
                BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.ShowAlert(PanelMgr.BattleAlertType.SelectedEmotionIcon, false, message);
            }));
        }

        public EmotionShowMessageVfx(string message, Vector3 position, Resource.IBattleResourceMgr resourceMgr)
        {
            // The load comes before the instant step so that GetSharedObject can find the object
            // when the step runs.
            Register(resourceMgr.LoadShardObject(MESAGE_PREFAB_PATH));
            Register(InstantVfx.Create(() =>
            {
                var messageObject = resourceMgr.GetSharedObject(MESAGE_PREFAB_PATH);
                messageObject.SetActive(true);
                messageObject.layer = LayerMask.NameToLayer("FrontUI");
                // Expects a child "Scale" that holds a child "MessageLabel" with a UILabel.
                messageObject.transform.Find("Scale").Find("MessageLabel").GetComponent<UILabel>().text = message;
                messageObject.transform.position = position;

                // Hides the alert form of the emotion message, so only the positioned object
                // shows.
                BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.HideAlertDialogue(PanelMgr.BattleAlertType.SelectedEmotionIcon);
            }));
        }
    }

    public class EmotionHideMessageVfx : SequentialVfxPlayer
    {
        public EmotionHideMessageVfx(Resource.IBattleResourceMgr resourceMgr)
        {
            // Loads the same prefab as the show sequence, so the object can be fetched here
            // without a prior show.
            Register(resourceMgr.LoadShardObject(EmotionShowMessageVfx.MESAGE_PREFAB_PATH));
            Register(InstantVfx.Create(() =>
            {
                var messageObject = resourceMgr.GetSharedObject(EmotionShowMessageVfx.MESAGE_PREFAB_PATH);
                // Hides both the positioned message object and the alert form of the message.
                messageObject.SetActive(false);
                BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.HideAlertDialogue(PanelMgr.BattleAlertType.SelectedEmotionIcon);
            }));
        }
    }

    public class EmotionShowNoSelectedMessageVfx : SequentialVfxPlayer
    {
        public EmotionShowNoSelectedMessageVfx()
        {
            Register(InstantVfx.Create(() =>
            {
                BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.ShowAlert(PanelMgr.BattleAlertType.NoSelectedEmotionIcon, false, null);
            }));
        }
    }

    public class EmotionHideNoSelectedMessageVfx : SequentialVfxPlayer
    {
        public EmotionHideNoSelectedMessageVfx()
        {
            Register(InstantVfx.Create(() =>
            {
                BattleMgrBase.GetIns().BattlePlayer.PlayerBattleView.HideAlertDialogue(PanelMgr.BattleAlertType.NoSelectedEmotionIcon);
            }));
        }
    }
}
