/*
 * Base component for result-screen agents, each of which supplies its own RunUI coroutine. It also
 * owns the shared reward dialog flow: a victory reward dialog is followed by a story and mission
 * reward dialog, and closing the last one calls the control's RewardCheck. ShowRewardDialog sets
 * isRewardWait on the control whenever a dialog is shown, and subclasses poll that flag to pause
 * their sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;

public class ResultAnimationAgent : MonoBehaviour {

	protected BattleCamera m_BattleCamera;

	private const float DIALOG_AUTO_CLOSE_TIME = 5f;
    
	public void SetBattleCamera(BattleCamera battleCamera) {
		m_BattleCamera = battleCamera;
	}

	/// <summary>
	/// The base version ends at once, so an agent that does not override it shows nothing.
	/// </summary>
	public virtual IEnumerator RunUI(BattleResultNewControl battleResultControl, INextSceneSelector nextSceneSelector, bool isWin) {
		yield break;
	}

	/// <summary>
	/// Returns false and shows nothing while a battle is being watched. When both dialogs exist,
	/// the second is built only when the first closes, so the two never show at the same time.
	/// </summary>
	protected bool ShowRewardDialog(BattleResultNewControl battleResultControl, bool addStoryReward = false) {
		if (GameMgr.GetIns().IsWatchBattle) {
			return false;
		}
		
		// 勝利報酬
		DialogReward victoryReward = HandleVictoryRewards(battleResultControl);
		
		// ストーリー・クエスト報酬
		if (victoryReward != null) {
			victoryReward._dialog.OnClose = () => {
				DialogReward missionReward = HandleStoryAndMissionRewards(battleResultControl, addStoryReward);
				if (missionReward != null) {
					missionReward._dialog.OnClose = battleResultControl.RewardCheck;
				} else {
					// When the victory dialog closes and there are no story or mission rewards,
					// RewardCheck runs straight away.
					battleResultControl.RewardCheck();
				}
			};
		} else {
			victoryReward = HandleStoryAndMissionRewards (battleResultControl, addStoryReward);
			if (victoryReward != null) {
				victoryReward._dialog.OnClose = battleResultControl.RewardCheck;
			}
		}
		
		if (victoryReward != null) {
			battleResultControl.isRewardWait = true;
		}
		return victoryReward != null;
	}

	/// <summary>
	/// Returns null when there is no reporter or the victory reward list is empty. When several
	/// rewards carry a message, each one overwrites the title, so the last one wins: with messages
	/// "", "A", "B" the title ends up as "B".
	/// </summary>
	private DialogReward HandleVictoryRewards(BattleResultNewControl battleResultControl) {
		DialogReward dialogData = null;
		var victoryReward = battleResultControl.ResultReporter == null ? null : battleResultControl.ResultReporter.VictoryRewards;
		if (victoryReward != null && victoryReward.Count > 0) {
			var systemText = Wizard.Data.SystemText;
			dialogData = CreateDialogContent(systemText.Get("Battle_0477"));
			for (int i = 0; i < victoryReward.Count; i++) {
				dialogData._reward.AddReward(victoryReward[i]);
				if (!string.IsNullOrEmpty (victoryReward [i].reward_message)) {
					dialogData._dialog.SetTitleLabel (victoryReward [i].reward_message);
				}
			}
			dialogData._reward.EndCreate();
		}

		return dialogData;
	}
	
	private DialogReward HandleStoryAndMissionRewards(
		BattleResultNewControl battleResultControl, 
		bool addStoryReward = false) {
		
		DialogReward dialogData = null;

		// A story reward is added only when asked for and the selected story is not already
		// cleared.
		if (addStoryReward && AreaSelectUI.SelectStoryInfoData.ClearStatus != AreaSelectUI.ChapterClearStatus.Cleared) {
			var systemText = Wizard.Data.SystemText;
			dialogData = CreateDialogContent(systemText.Get("Story_0029"));
			dialogData._reward.AddStoryReward();
		}

		var missionRewards = battleResultControl.ResultReporter == null ? null : battleResultControl.ResultReporter.MissionRewards;
		if (missionRewards != null && missionRewards.Count > 0) {
			// Mission rewards share the story dialog if there is one. Auto-close is set only when
			// the dialog is created here for missions and the battle is a room battle type.
			if (dialogData == null) {
				var systemText = Wizard.Data.SystemText;
				dialogData = CreateDialogContent(systemText.Get("Story_0029"));

				if ( GameMgr.GetIns().GetDataMgr().IsRoomBattleType() ) {
					dialogData._dialog.AutoClose(DIALOG_AUTO_CLOSE_TIME);
				}
			}

			for (int i = 0; i < missionRewards.Count; i++) {
				dialogData._reward.AddReward(missionRewards[i]);
			}
		}

		if (dialogData != null) {
			dialogData._reward.EndCreate();
		}

		return dialogData;
	}

	private DialogReward CreateDialogContent(string title) {
		
		UIManager.GetInstance ().createInSceneCenterLoading (false, false, true);
		
		var dialog = UIManager.GetInstance().CreateDialogClose(false);
       	dialog.SetSize(DialogBase.Size.M);
		dialog.SetTitleLabel(title);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

       	// Puts the reward dialog prefab under the dialog as a child and keeps its RewardBase,
       	// which is where rewards are added before EndCreate.
       	var reward = NGUITools.AddChild(dialog.gameObject, UIManager.GetInstance().GetRewardDialogPrefab().gameObject).GetComponent<RewardBase>();

		return new DialogReward (dialog, reward);
	}

	private class DialogReward {
		
		public DialogBase _dialog;

		public RewardBase _reward;

		public DialogReward(DialogBase dia, RewardBase reward) {
			_dialog = dia;
			_reward = reward;
		}
	}
}
