/*
 * Lists the guild invitations the viewer has received. Opening fetches the invitation list,
 * updates the invitation notification count and loads each inviting guild's small emblem. It then
 * either builds one plate per invitation or shows a no-invitation label. Each plate offers reject,
 * which asks for confirmation and sends a reject request before fetching again, and join, which
 * opens a join dialog whose callback refreshes guild info.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Guild;
using ResourcesManager = Cute.ResourcesManager;

namespace Wizard {
	using static Cute.Toolbox;
	public class GuildReceiveInvitation : GuildCategoryBase {
		[SerializeField] UILabel _labelNoInvitation;
		[SerializeField] GuildScrollViewUI _invitationScrollView;
		[SerializeField] GameObject _joinGuildDialogPrefab;
		
		/// <summary>
		/// Invitations from the last fetch, indexed directly by InitializePlate; null until the
		/// first request succeeds.
		/// </summary>
		List<GuildInvitedListTask.GuildInviteInfo> _invitedGuildList;
		List<String> _loadedResourceList = new List<string>();


		public override void OpenCategory (Action onOpenFinCallBack)
		{
			GetInvitedList (onOpenFinCallBack);
		}

		public override void ReadyCloseCategory ()
		{
			// nothing to do.
		}

		public override void CloseCategory ()
		{
			UnloadImages();
			Destroy(gameObject);
		}


		/// <summary>
		/// 受信招待リストの取得
		/// </summary>
		void GetInvitedList(Action onFinish = null){
			GuildInvitedListTask task = new GuildInvitedListTask ();
			task.SetParameter (0); //全て取得する。
			StartCoroutine (NetworkManager.Connect (task,(NetworkTask.ResultCode code) => {
				// The notification count is set from the size of the fetched list, so it is
				// updated each time the list is fetched again, for example after a rejection.
				_invitedGuildList = task._InvitedGuildList;
				_guildManager.UpdateInvitedNotificationNum(_invitedGuildList.Count);
				UpdateInvitedList(onFinish);
			}));
		}

		/// <summary>
		/// ギルド招待リストのアップデート処理
		/// </summary>
		void UpdateInvitedList(Action onFinish = null){
			UIManager.GetInstance().createInSceneCenterLoading(false,false,true);
			StartCoroutine (LoadImages (() => {
				// An empty list hides the scroll view and shows the label instead; in both cases
				// the loading overlay is closed and onFinish is called.
				if (_invitedGuildList.Count > 0) {
					_invitationScrollView.SetVisiable(true);
					_invitationScrollView.CreateScrollView (_invitedGuildList.Count, InitializePlate);
					_labelNoInvitation.gameObject.SetActive (false);
				} else {
					_invitationScrollView.SetVisiable(false);
					_labelNoInvitation.gameObject.SetActive (true);
				}

				UIManager.GetInstance().closeInSceneCenterLoading();
				onFinish.Call();
			}));
		}

		/// <summary>
		/// 画像情報のロード
		/// </summary>
		IEnumerator LoadImages(Action callBack = null){
			// ギルドエンブレムの読み込み
			for(int i = 0;i < _invitedGuildList.Count;i++){
				GuildInvitedListTask.GuildInviteInfo guildInvite = _invitedGuildList [i];
				// Each invitation contributes one small-emblem path built from its guild's emblem
				// id, and a path already in the list is not added twice.
				string resourcePath = ResourcesManager.GetAssetTypePath (guildInvite._guildInfo.GuildEmblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_S);

				if(!_loadedResourceList.Contains(resourcePath)){
					_loadedResourceList.Add (resourcePath);
				}
			}

			if (_loadedResourceList.Count > 0) {
				// The whole accumulated list is passed here, including paths added on earlier
				// refreshes, not just the new ones.
				yield return StartCoroutine (ResourcesManager.LoadAssetGroupAsync (_loadedResourceList));
			}

			callBack.Call();
		}

		void UnloadImages(){
			if (_loadedResourceList.Count > 0) {
				ResourcesManager.RemoveAssetGroup (_loadedResourceList);
				_loadedResourceList.Clear ();
			}
		}

		/// <summary>
		/// ギルド一覧のプレートを初期化
		/// </summary>
		void InitializePlate(int index, GameObject plate){
			GuildListPlate guildListPlate = plate.GetComponent<GuildListPlate>();
			// inviteInfo is captured per plate, so both buttons act on this plate's invitation.
			var inviteInfo = _invitedGuildList [index];
			SystemText systemText = Data.SystemText;

			guildListPlate.SetLayout (GuildListPlate.PlateLayout.TWO_BUTTON);
			guildListPlate.SetGuildInfoText (inviteInfo._guildInfo, _guildManager.GuildInfo.Common);

			// 拒否ボタン
			guildListPlate.SetLeftButton(systemText.Get("Guild_Invite_List_0002"),() => {
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				ShowRejectInviteDialog(inviteInfo);
			}, false);

			// 参加ボタン
			guildListPlate.SetRightButton (systemText.Get ("Guild_Invite_List_0003"),() => {
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

				// The join dialog is created as a child of this category object and gets the guild
				// info, three texts and a callback that calls RefreshGuildInfo.
				GuildJoinDialog create = NGUITools.AddChild(gameObject, _joinGuildDialogPrefab).GetComponent<GuildJoinDialog>();
				
				create.Create (inviteInfo._guildInfo, true,
				               systemText.Get ("Guild_Find_List_0017"),
				               systemText.Get ("Guild_Find_List_0018",inviteInfo._guildInfo.GuildName),
				               systemText.Get ("Guild_Find_List_0019"),
				               () => _guildManager.RefreshGuildInfo());
			},false);
		}

		/// <summary>
		/// 拒否確認ダイアログの表示
		/// </summary>
		/// <param name="inviteInfo">拒否する招待情報</param>
		void ShowRejectInviteDialog(GuildInvitedListTask.GuildInviteInfo inviteInfo){
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			DialogBase dialog = UIManager.GetInstance().CreateDialogClose (false);
			dialog.SetTitleLabel (Data.SystemText.Get ("Guild_Invite_List_0004")); // 確認
			dialog.SetText (Data.SystemText.Get ("Guild_Invite_List_0005",inviteInfo._guildInfo.GuildName),false); // 招待を拒否しますか
			dialog.SetSize (DialogBase.Size.S);
			dialog.SetButtonLayout (DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText (Data.SystemText.Get ("Guild_Invite_List_0006")); // 拒否する

			dialog.onPushButton1 = () => {
				RejectInvite(inviteInfo._inviteId);
			};
		}

		/// <summary>
		/// ギルド招待拒否処理
		/// </summary>
		/// <param name="inviteId">拒否する招待Id</param>
		void RejectInvite(int inviteId){
			// Automatic error popups are switched off for this task, so OnErrorRejectInviteTask
			// decides which errors to show.
			GuildRejectInviteTask task = new GuildRejectInviteTask ();
			task.SetParameter (inviteId);

			// 招待を拒否しましたエラーが発生していたらエラーポップアップ表示スキップ
			task.SkipAllCuteResultCodeCheckErrorPopup ();

			// 招待拒否通信
			StartCoroutine(NetworkManager.Connect(task,OnSuccessRejectInviteTask,null,OnErrorRejectInviteTask));
		}

		/// <summary>
		/// 招待拒否成功時処理
		/// </summary>
		void OnSuccessRejectInviteTask(NetworkTask.ResultCode code){
			// 拒否成功ダイアログの表示
			UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_Invite_List_0007")); // 招待を拒否しました
			// Fetching again also recomputes the notification count and rebuilds or hides the
			// list.
			GetInvitedList ();
		}

		private void OnErrorRejectInviteTask(int errorId){
			// Error 4475 is handled exactly like a successful rejection, showing the same message
			// and fetching the list again; any other error id gets the usual error dialog.
			if (errorId == 4475) {
				OnSuccessRejectInviteTask (NetworkTask.ResultCode.Success);
			} else {
				ErrorDialog.Dialog.Create (errorId);
			}
		}
	}
}
