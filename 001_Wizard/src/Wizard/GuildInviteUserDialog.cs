/*
 * Builds the confirm dialog for inviting one user: it shows the user's profile panel, loads that
 * user's asset group, and sends a guild invite request for the viewer id when the blue button is
 * pressed. Its coroutines run on UIManager, so they keep running after this object is destroyed.
 * When the dialog closes, the assets are released once their load has finished, and then this
 * GameObject destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Wizard.Scripts.Network.Data.TaskData.Guild;
using Cute;

namespace Wizard
{
	using static Cute.Toolbox;
	/// <summary>
	/// БцЕх УЪДыЧЯБт ДыШ­ЛѓРк
	/// </summary>
	public class GuildInviteUserDialog : MonoBehaviour
	{
		[SerializeField]
		private GameObject				_guildUserDataDialog;

		/// <summary>
		/// Panel depth given to the invite dialog through SetPanelDepth.
		/// </summary>
		private const int				DEPTH_USER_DATA_DIALOG = 29;

		/// <summary>
		/// Set true by the callback passed to LoadAssetGroupAsync; UnloadImages waits for it so
		/// that it never removes assets before they are loaded.
		/// </summary>
		private bool					_isFinishLoadResource = false;

		/// <summary>
		/// Paths loaded for this one user, released as a group when the dialog closes.
		/// </summary>
		private List<string>			_loadedResourceList	= new List<string>();

		/// <summary>
		/// ЕЅРЬХЭМТ
		/// </summary>
		/// <param name="userInfo"></param>
		/// <param name="OnSuccessInviteCallback">УЪДы ЕЧОњРЛ ЖЇ ШЃУтЕЧДТ</param>
		/// <param name="OnErrorInviteCallback"></param>
		/// <param name="isSkipErrorPopup">НЧЦа ЙЬДЯДйРЬОѓЗЮБзИІ ЧЅНУЧвСі ПЉКЮ</param>
		public DialogBase Create(GuildUserInfo userInfo, Action<NetworkTask.ResultCode> OnSuccessInviteCallback, Action<int> OnErrorInviteCallback = null, bool isSkipErrorPopup = false)
		{
			return ShowInviteUserDialog(userInfo, OnSuccessInviteCallback, OnErrorInviteCallback, isSkipErrorPopup);
		}

		private DialogBase ShowInviteUserDialog(GuildUserInfo userInfo, Action<NetworkTask.ResultCode> OnSuccessInviteCallback, Action<int> OnErrorInviteCallback, bool isSkipErrorPopup)
		{
			UIManager uiManager = UIManager.GetInstance();

			DialogBase dialog = uiManager.CreateDialogClose();
			dialog.SetTitleLabel(Data.SystemText.Get("Guild_List_0009"));
			dialog.SetSize(DialogBase.Size.S);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetPanelDepth(DEPTH_USER_DATA_DIALOG);
			dialog.SetButtonText(Data.SystemText.Get("Guild_List_0011"), null, null);
			// The invite request is sent only when the blue button is pressed; cancelling sends
			// nothing.
			dialog.onPushButton1 = (() =>
			{
				InviteUser(userInfo.ViewerId, OnSuccessInviteCallback, OnErrorInviteCallback, isSkipErrorPopup);
			});

			GameObject userDataObj = Instantiate(_guildUserDataDialog);
			dialog.SetObj(userDataObj);

			uiManager.StartCoroutine(LoadUserImage(userInfo, () =>
			{
				// Unity's null check: if the dialog was closed and its content destroyed before
				// loading finished, the profile panel is not filled.
				if (userDataObj != null)
				{
					GuildUserDataDialog popupDialogUserData = userDataObj.GetComponent<GuildUserDataDialog>();
					popupDialogUserData.SetUserData(userInfo);
					popupDialogUserData.SetDiscriptionLabel(Data.SystemText.Get("Guild_List_0010"));
				}
			}));

			// Destruction waits for the unload coroutine instead of happening at once, because
			// UnloadImages may still have to wait for an unfinished load.
			dialog.OnClose += (() =>
			{
				uiManager.StartCoroutine(UnloadImages(() =>
				{
					// Unity's null check skips Destroy if this object was already destroyed
					// elsewhere, for example along with a parent.
					if (this != null)
					{
						Destroy(gameObject);
					}
				}));
			});

			return dialog;
		}

		private IEnumerator LoadUserImage(GuildUserInfo userData, Action callBack)
		{
			_isFinishLoadResource = false;
			List<string> resourcePathList = userData.GetUserAssetPathList();
			// Started on UIManager, so the load keeps going if this object is destroyed first.
			yield return UIManager.GetInstance().StartCoroutine(ResourcesManager.LoadAssetGroupAsync(resourcePathList, () =>
																	{
																		_isFinishLoadResource = true;
																	}));
			_loadedResourceList.AddRange(resourcePathList);
			callBack.Call();
		}

		/// <summary>
		/// РЬЙЬСі ОмЗЮЕх
		/// </summary>
		private IEnumerator UnloadImages(Action callBack)
		{
			while (_isFinishLoadResource == false)
			{
				yield return null;
			}
			ResourcesManager.RemoveAssetGroup(_loadedResourceList);
			_loadedResourceList.Clear();
			
			callBack.Call();
		}

		/// <summary>
		/// УЪДыЧЯБт
		/// </summary>
		/// <param name="viewerId"></param>
		/// <param name="OnSuccessInvite">УЪДы ЕЧОњРЛ ЖЇ ШЃУтЕЧДТ</param>
		/// <param name="OnErrorInvite"></param>
		/// <param name="isSkipErrorPopup"></param>
		private void InviteUser(int viewerId, Action<NetworkTask.ResultCode> OnSuccessInvite, Action<int> OnErrorInvite, bool isSkipErrorPopup)
		{
			var userInvite = new GuildInviteTask();
			userInvite.SetParameter(viewerId);

			// When isSkipErrorPopup is true, failures reach OnErrorInvite without the default
			// popup.
			if (isSkipErrorPopup)
			{
				userInvite.SkipAllCuteResultCodeCheckErrorPopup();
			}

			UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(userInvite, OnSuccessInvite, null, OnErrorInvite, true));
		}
	}
}
