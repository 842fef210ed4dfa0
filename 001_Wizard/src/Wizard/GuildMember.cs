/*
 * Shows the members of the viewer's guild as a scroll list and lets the viewer act on each one.
 * Opening refreshes guild info through _guildManager and checks that the viewer is still joined.
 * It then fills the count label, loads every member's appearance assets and builds one plate per
 * member through InitializePlate. The buttons on a plate depend on whether it is the viewer's own
 * row and whether the viewer is leader, and each leads through a confirmation dialog to a network
 * task whose success handler redraws the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Guild;
using LitJson;
using ResourcesManager = Cute.ResourcesManager;

namespace Wizard {
	using static Cute.Toolbox;
	public class GuildMember : GuildCategoryBase {

		/// <summary>
		/// Panel depth given to the dialogs that embed the user data prefab (friend request, kick
		/// and role change confirmations); the member management dialog leaves its depth unset.
		/// </summary>
		const int USER_DATA_DIALOG_DEPTH = 29;

		[SerializeField] UILabel _labelMemberNum;
		[SerializeField] GuildScrollViewUI _guildMemberListScrollView;
		[SerializeField] GameObject _guildManageMemberDialog;
		[SerializeField] GameObject _guildUserDataDialog;

		List<String> _loadedResourceList = new List<string>();

		public override void OpenCategory (Action onOpenFinCallBack)
		{
			UpdateGuildMemberList(onOpenFinCallBack);
		}

		public override void ReadyCloseCategory ()
		{
			// nothing to do.
		}

		public override void CloseCategory ()
		{
			// Assets are released before the object is destroyed, because the list of loaded paths
			// lives on this component.
			UnloadImages();
			Destroy(gameObject);
		}

		/// <summary>
		/// ギルドメンバーリストのアップデート処理
		/// </summary>
		void UpdateGuildMemberList(Action onFinish = null){
			// Guild info is fetched again before every rebuild, so MemberList, the counts and
			// OwnRole used below are the ones just refreshed.
			_guildManager.UpdateGuildInfo( () => {
				// If the viewer is no longer in the joined state, an error dialog is shown and the
				// list is left as it was; onFinish is not called in that case.
				if(_guildManager.GuildInfo.GuildStatus != GuildInfo.eGUILD_STATUS.JOINING){
					ErrorDialog.Dialog.Create (4467);
					return;
				}

				UpdateText();
				DisplayGuildMemberList(onFinish);
			});
		}

		void UpdateText(){
			// Passes the current and then the maximum member count as the two arguments of the
			// text Guild_0005.
			_labelMemberNum.text = Data.SystemText.Get ("Guild_0005",_guildManager.GuildInfo.DetailInfo.MemberNum.ToString(),_guildManager.GuildInfo.Common.MaxMemberNum.ToString());
		}

		/// <summary>
		/// ギルドメンバーリストの表示
		/// </summary>
		void DisplayGuildMemberList(Action onFinish = null){
			// A loading overlay covers the screen while assets load; it is closed only inside the
			// callback, after the scroll view is built.
			UIManager.GetInstance().createInSceneCenterLoading(false,false,true);
			StartCoroutine(LoadImages(() => {
				_guildMemberListScrollView.CreateScrollView(_guildManager.GuildInfo.MemberList.Count,InitializePlate);
				UIManager.GetInstance().closeInSceneCenterLoading();
				onFinish.Call();
			}));
		}

		/// <summary>
		/// ユーザー見た目画像の読み込み
		/// </summary>
		IEnumerator LoadImages(Action callBack = null){
			// Collects every asset path of every member, then loads only the ones not yet
			// recorded. Example: members with paths {a, b} and {b, c}, with a already loaded, give
			// {b, c} after Distinct and Except, and only those two are requested.
			List<GuildMemberInfo> guildMemberList = _guildManager.GuildInfo.MemberList;
			List<string> resourcePathList = new List<string>();

			// ギルドメンバーの画像URLリストを作成
			for (int i = 0; i < guildMemberList.Count; i++) {
				GuildUserInfo guildUserInfo = guildMemberList[i].UserData;
				resourcePathList.AddRange (guildUserInfo.GetUserAssetPathList());
			}

			List<String> loadPathList = resourcePathList.Distinct().Except(_loadedResourceList).ToList();

			if (loadPathList.Count > 0) {
				// Waits for the group load to finish before recording the paths, so a path is
				// listed as loaded only after its load completed.
				yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(loadPathList));
				_loadedResourceList.AddRange(loadPathList);
			}

			callBack.Call();
		}

		void UnloadImages(){
			if (_loadedResourceList.Count > 0) {
				// Every path this component has loaded is released as one group and then
				// forgotten, so a later LoadImages would request it again.
				ResourcesManager.RemoveAssetGroup(_loadedResourceList);
				_loadedResourceList.Clear();
			}
		}

		/// <summary>
		/// ギルド一覧のプレートを初期化
		/// </summary>
		void InitializePlate(int index, GameObject plate){
			GuildMemberListPlate guildMemberListPlate = plate.GetComponent<GuildMemberListPlate>();
			GuildMemberInfo memberInfo = _guildManager.GuildInfo.MemberList[index];

			// There are four plate kinds: own row as leader (no leave button), own row otherwise
			// (leave button), another member's row as leader (manage and friend request), and
			// another member's row otherwise (friend request only).
			if (memberInfo.IsSelf) {
				if (_guildManager.GuildInfo.OwnRole == GuildMemberInfo.RoleType.LEADER) {
					guildMemberListPlate.SetSelfPlate_OwnLeader (memberInfo);
				} else {
					guildMemberListPlate.SetSelfPlate (memberInfo,OnClickLeaveBtn);
				}
			} else {
				if (_guildManager.GuildInfo.OwnRole == GuildMemberInfo.RoleType.LEADER) {
					guildMemberListPlate.SetOtherPlate_OwnLeader (memberInfo, ShowManageMemberDialog, ShowApplyFriendDialog);
				} else {
					guildMemberListPlate.SetOtherPlate (memberInfo, ShowApplyFriendDialog);
				}
			}
		}

		void ShowApplyFriendDialog(GuildMemberInfo memberInfo){
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// Builds a small dialog with the member's profile prefab inside; only button 1 is
			// wired, and it calls ApplyFriend with this member's viewer id.
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose (false);
			dialog.SetSize (DialogBase.Size.S);
			dialog.SetButtonLayout (DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetTitleLabel (Data.SystemText.Get ("Guild_Profile_0014"));
			dialog.SetPanelDepth (USER_DATA_DIALOG_DEPTH);

			GameObject userProfileObject = Instantiate (this._guildUserDataDialog);
			dialog.SetObj (userProfileObject);

			GuildUserDataDialog guildUserData = userProfileObject.GetComponent<GuildUserDataDialog> ();
			guildUserData.SetUserData (memberInfo.UserData);
			guildUserData.SetDiscriptionLabel (Data.SystemText.Get ("Guild_Profile_0015"));

			dialog.SetButtonText (Data.SystemText.Get ("OtherFriend_0032"));

			dialog.onPushButton1 = () => {
				ApplyFriend(memberInfo.UserData.ViewerId);
			};
		}

		/// <summary>
		/// フレンド申請処理
		/// </summary>
		/// <param name="viewerId">ViewerID</param>
		void ApplyFriend(int viewerId){
			FriendApplySendTask friendTask = new FriendApplySendTask();
			friendTask.SetParameter (viewerId);

			// NetworkManager.Connect runs as a coroutine on this component, so it stops if the
			// category object is destroyed first.
			StartCoroutine(NetworkManager.Connect(friendTask, OnSuccessApplyFriend));
		}

		void OnSuccessApplyFriend(NetworkTask.ResultCode code){
			UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_Profile_0016")); // フレンド申請をしました。
			// After a request is sent, the whole guild info is fetched again and the list is
			// rebuilt, so each plate is initialised again from the new member data.
			UpdateGuildMemberList (null);
		}

		/// <summary>
		/// メンバー管理ダイアログの表示
		/// </summary>
		/// <param name="memberInfo">メンバー管理</param>
		void ShowManageMemberDialog(GuildMemberInfo memberInfo){
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// Hosts the management prefab, which gets the member, the sub-leader count and limit,
			// and three button handlers; each handler opens a confirmation dialog whose accept
			// action also closes this dialog.
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose (false);
			dialog.SetSize (DialogBase.Size.M);
			dialog.SetButtonLayout (DialogBase.ButtonLayout.CloseBtn);
			dialog.SetTitleLabel (Data.SystemText.Get ("Guild_Profile_0018"));

			GameObject manageMemberObject = Instantiate (this._guildManageMemberDialog);
			dialog.SetObj (manageMemberObject);

			GuildManageMemberDialog guildManageMember = manageMemberObject.GetComponent<GuildManageMemberDialog> ();
			guildManageMember.SetMemberInfo (memberInfo);
			guildManageMember.SetSubleaderNum (_guildManager.GuildInfo.DetailInfo.SubLeaderNum, _guildManager.GuildInfo.Common.MaxSubLeaderNum);

			guildManageMember.SetRemoveButton (delegate {
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				// The close action runs right after the remove request is started, not after its
				// reply, so this dialog disappears while the request is still in flight.
				ShowRemoveMemberDialog(memberInfo,() => {
					dialog.Close();
				});
			});

			guildManageMember.SetAppointLeaderButton (delegate {
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				ShowConfirmChangeRoleDialog(memberInfo,GuildMemberInfo.RoleType.LEADER,() => {
					dialog.Close();
				});
			});

			string buttonText = "";
			bool unselectable = false;
			GuildMemberInfo.RoleType changeRole;

			// A member who is not a sub-leader gets a promote button, marked unselectable once the
			// sub-leader slots are full (3 sub-leaders with a maximum of 3 makes 3 >= 3 true). A
			// sub-leader instead gets a demote-to-regular button that is never marked
			// unselectable.
			if(memberInfo.Role != GuildMemberInfo.RoleType.SUB_LEADER){
				buttonText = Data.SystemText.Get("Guild_Member_0009"); //副リーダーにする
				unselectable = _guildManager.GuildInfo.DetailInfo.SubLeaderNum >= _guildManager.GuildInfo.Common.MaxSubLeaderNum;
				changeRole = GuildMemberInfo.RoleType.SUB_LEADER;
			}else{
				buttonText = Data.SystemText.Get("Guild_Member_0010"); //メンバーに戻す
				unselectable = false;
				changeRole = GuildMemberInfo.RoleType.REGULAR;
			}

			guildManageMember.SetAppointSubLeaderButton (buttonText, unselectable, delegate {
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
				ShowConfirmChangeRoleDialog(memberInfo, changeRole, () => {
					dialog.Close();
				});
			});
		}

		/// <summary>
		/// メンバー削除確認ダイアログの表示
		/// </summary>
		/// <param name="memberInfo">削除ユーザーメンバー情報</param>
		/// <param name="onCkickRemove">削除ボタン押下時処理</param>
		void ShowRemoveMemberDialog(GuildMemberInfo memberInfo,Action onCkickRemove){
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose (false);
			dialog.SetSize (DialogBase.Size.S);
			dialog.SetButtonLayout (DialogBase.ButtonLayout.RedBtn_CancelBtn);
			dialog.SetTitleLabel (Data.SystemText.Get ("Common_0021")); //確認
			dialog.SetPanelDepth (USER_DATA_DIALOG_DEPTH);

			GameObject userProfileObject = Instantiate (this._guildUserDataDialog);
			dialog.SetObj (userProfileObject);

			GuildUserDataDialog guildUserData = userProfileObject.GetComponent<GuildUserDataDialog> ();
			guildUserData.SetUserData (memberInfo.UserData);
			guildUserData.SetDiscriptionLabel (Data.SystemText.Get ("Guild_Member_0002")); // 以下のメンバーをキックしますか
			dialog.SetButtonText (Data.SystemText.Get ("Guild_Member_0003")); // キック

			// Starts the kick request, then runs onCkickRemove, which closes the management dialog
			// that opened this one.
			dialog.onPushButton1 = () => {
				RemoveGuildMember(memberInfo.UserData.ViewerId);
				onCkickRemove.Call();
			};
		}

		/// <summary>
		/// ギルドメンバー削除処理
		/// </summary>
		/// <param name="removeViewerId">ギルド友達ID</param>
		void RemoveGuildMember(int removeViewerId){
			GuildRemoveTask task = new GuildRemoveTask();
			task.SetParameter (removeViewerId);

			StartCoroutine(NetworkManager.Connect(task, OnSuccessRemoveMemverTask));
		}

		/// <summary>
		/// メンバー削除成功時処理
		/// </summary>
		/// <param name="code">結果Code</param>
		void OnSuccessRemoveMemverTask(NetworkTask.ResultCode code){
			UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_Member_0004"));  // キックしました。
			// Guild info is fetched again instead of MemberList being edited here, so the kicked
			// member disappears once the refreshed list no longer contains them.
			UpdateGuildMemberList (null);
		}


		/// <summary>
		/// 役職変更確認ダイアログの表示
		/// </summary>
		/// <param name="memberInfo">アップデートするメンバー情報</param>
		/// <param name="changeRole">役職</param>
		/// <param name="onChangeRole">変更ボタン押下時処理</param>
		void ShowConfirmChangeRoleDialog(GuildMemberInfo memberInfo,GuildMemberInfo.RoleType changeRole, Action onChangeRole){
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose (false);
			dialog.SetSize (DialogBase.Size.S);
			dialog.SetButtonLayout (DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetTitleLabel (Data.SystemText.Get ("Common_0021")); //確認
			dialog.SetPanelDepth (USER_DATA_DIALOG_DEPTH);

			GameObject userProfileObject = Instantiate (this._guildUserDataDialog);
			dialog.SetObj (userProfileObject);

			GuildUserDataDialog guildUserData = userProfileObject.GetComponent<GuildUserDataDialog> ();
			guildUserData.SetUserData (memberInfo.UserData);
			guildUserData.SetDiscriptionLabel (Data.SystemText.Get ("Guild_Member_0011",GuildMemberInfo.GetRoleText(changeRole))); // {0}に変更しますか。　
			dialog.SetButtonText (Data.SystemText.Get ("Guild_Member_0012")); // 変更する

			dialog.onPushButton1 = () => {
				ChangeRoleMember(memberInfo.UserData.ViewerId,changeRole);
				onChangeRole.Call();
			};
		}

		/// <summary>
		/// メンバー役職変更処理
		/// </summary>
		/// <param name="memberViewerId">ギルド友達ID</param>
		/// <param name="changeRole">役職</param>
		void ChangeRoleMember(int memberViewerId,GuildMemberInfo.RoleType changeRole){
			GuildChangeRoleTask task = new GuildChangeRoleTask();
			task.SetParameter (memberViewerId, (int)changeRole);

			// The task object is captured so that its JsonMemberInfo can be read once the request
			// succeeds.
			StartCoroutine(NetworkManager.Connect(task,(NetworkTask.ResultCode code) => {
				OnSuccessChangeRoleTask(task.JsonMemberInfo);
			}));
		}

		/// <summary>
		/// 役職変更成功時処理
		/// </summary>
		/// <param name="JsonMemberInfo">メンバー情報</param>
		void OnSuccessChangeRoleTask(JsonData JsonMemberInfo){
			// Unlike kick and friend request, a role change updates GuildInfo from the task's JSON
			// and redraws without calling UpdateGuildInfo.
			_guildManager.GuildInfo.SetGuildMemberInfo (JsonMemberInfo);
			UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_Member_0013"));  // 変更しました。
			DisplayGuildMemberList (() => {
				// If the updated info no longer shows the viewer as leader, for example after
				// leadership was given to another member, the category menu is updated for the
				// member category.
				if(_guildManager.GuildInfo.OwnRole != GuildMemberInfo.RoleType.LEADER){
					_guildManager.UpdateCategoryMenu(GuildManager.eCATEGORY.GUILD_MEMBER);
				}
			});
		}

		/// <summary>
		/// 脱退ボタン押下時の処理
		/// </summary>
		void OnClickLeaveBtn(){
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			DialogBase dialog = UIManager.GetInstance().CreateDialogClose (false);
			dialog.SetTitleLabel (Data.SystemText.Get ("Common_0021")); // 確認
			dialog.SetText (Data.SystemText.Get ("Guild_Member_0015"), false); // ギルドから脱退しますか
			dialog.SetSize (DialogBase.Size.S);
			dialog.SetButtonLayout (DialogBase.ButtonLayout.RedBtn_CancelBtn);
			dialog.SetButtonText (Data.SystemText.Get ("Guild_Member_0016")); // 脱退する

			dialog.onPushButton1 = () => {
				GuildLeaveTask task = new GuildLeaveTask ();
				StartCoroutine(NetworkManager.Connect(task, OnSuccessLeaveTask));
			};
		}

		/// <summary>
		/// 脱退成功時処理
		/// </summary>
		/// <param name="code">結果Code</param>
		void OnSuccessLeaveTask(NetworkTask.ResultCode code){
			DialogBase dialog = UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_Member_0017")); // ギルドを脱退しました。
			// Guild info is refreshed only after the viewer closes the confirmation dialog, not as
			// soon as the request succeeds.
			dialog.OnClose += () => {
				_guildManager.RefreshGuildInfo();
			};
		}
	}
}
