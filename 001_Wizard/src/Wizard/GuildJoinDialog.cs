/*
 * Shows a join confirmation dialog for a guild and, on the blue button, sends a join request whose
 * returned status picks one of two confirmation messages. The component destroys its own
 * GameObject when the dialog closes, so the request coroutine runs on UIManager instead.
 */
using Wizard.Scripts.Network.Data.TaskData.Guild;
using System;
using UnityEngine;
using Cute;
using static Cute.Toolbox;

namespace Wizard
{
	public class GuildJoinDialog : MonoBehaviour
	{
		public DialogBase Create(GuildDetailInfo guildInfo, bool isInvite, string titleText, string bodyText, string btnText, Action onCloseConfirmationDialog = null)
		{
			DialogBase joinDialog = UIManager.GetInstance().CreateDialogClose();

			joinDialog.SetTitleLabel(titleText);
			joinDialog.SetText(bodyText, false);

			joinDialog.SetSize(DialogBase.Size.S);
			joinDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);

			joinDialog.SetButtonText(btnText, null, null);
			joinDialog.onPushButton1 = (() =>
			{
				var task = new GuildJoinTask();
				// isInvite is sent along with the guild id, so the same dialog covers both joining
				// directly and accepting an invite.
				task.SetParameter(guildInfo.GuildId, isInvite);
				// Run on UIManager, so the request is not stopped when the OnClose handler
				// destroys this object.
				UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(task, (NetworkTask.ResultCode code) =>
				{
					ShowConfirmationJoinStatus(task.GuildStatus, onCloseConfirmationDialog);
				}, null, null, true));
			});

			// Each use of this component serves one dialog, and the component goes away with it.
			joinDialog.OnClose += ( () =>
			{
				Destroy(gameObject);
			});

			return joinDialog;
		}

		private void ShowConfirmationJoinStatus(GuildInfo.eGUILD_STATUS guildStatus, Action onCloseConfirmationDialog)
		{
			string text;
			// A JOINING status gets one message; any other status gets the other.
			if (guildStatus == GuildInfo.eGUILD_STATUS.JOINING)
			{
				text = Data.SystemText.Get("Guild_Find_List_0025");
			}
			else
			{
				text = Data.SystemText.Get("Guild_Find_List_0026");
			}

			DialogBase confirmationDialog = UIManager.GetInstance().CreateConfirmationDialog(text);
			// The caller's callback runs when the confirmation dialog closes, not when the join
			// request returns.
			confirmationDialog.OnClose += onCloseConfirmationDialog;
		}
	}
}
