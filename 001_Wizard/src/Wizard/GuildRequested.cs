/*
 * Shows the guild's pending join requests as a scroll list of user plates and lets the player
 * accept or reject each one. Opening the category fetches the list from the server, then loads
 * each requester's assets before the list is drawn. The first ScrollObjectNum rows are loaded as
 * one awaited group, and later rows go into a LoadQueue that loads them afterwards. Each accept or
 * reject goes through a confirmation dialog, then a server task, then a full refetch of the list.
 * Every path that has finished loading is tracked in _loadedResourceList so that closing can
 * release it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard {
	public class GuildRequested: GuildCategoryBase {
		[SerializeField]
		private UILabel _labelNoRequest;

		[SerializeField]
		private GuildScrollViewUI _requestUserScrollView;

		[SerializeField]
		private GameObject _guildUserDataDialog;

		/// <summary>
		/// Loads the asset paths of rows beyond the first ScrollObjectNum after the list is shown;
		/// each entry's callback appends its paths to _loadedResourceList when that entry finishes.
		/// </summary>
		private LoadQueue _loadQueue = new LoadQueue();
		/// <summary>
		/// Keyed by the request's list index as a string; holds the paths deferred for that row
		/// while they wait in the queue.
		/// </summary>
		private Dictionary<string, List<string>> _loadQueueDict = new Dictionary<string, List<string>>();
		/// <summary>
		/// Every asset path known to be loaded, from both the up-front group and finished queue
		/// entries; UnloadImages releases exactly these, and a later LoadImages pass skips them.
		/// </summary>
		private List<string> _loadedResourceList = new List<string>();

		/// <summary>
		/// Replaced on every successful fetch; a row index in the scroll view is the index into
		/// this list.
		/// </summary>
		private List<GuildJoinRequestListTask.RequestUserInfo> _requestUserList;

		public override void OpenCategory(Action onOpenFinCallBack) {
			GetRequestedList(onOpenFinCallBack);
		}

		public override void ReadyCloseCategory() {
			// Started on the UIManager rather than on this component, so the wait keeps running
			// after CloseCategory destroys this GameObject.
			UIManager.GetInstance().StartCoroutine( this.ClearLoadQueue() );
		}

		// 自分の破棄を行う
		public override void CloseCategory() {
			this.UnloadImages();

			UnityEngine.Object.Destroy( this.gameObject );
		}

		/// <summary>
		///     リクエスト一覧の取得
		/// </summary>
		private void GetRequestedList( Action onFinish = null ) {
			GuildJoinRequestListTask task = new GuildJoinRequestListTask();
			task.SetParameter();

			// Only a success callback is given, so the list and plates change only when the fetch
			// succeeds.
			StartCoroutine( Cute.Toolbox.NetworkManager.Connect( task, code => {
				this._requestUserList = task.RequestUserInfoList;
				this.UpdateRequestedList( onFinish );
			} ) );
		}

		/// <summary>
		///     リクエスト一覧の表示を更新
		/// </summary>
		/// <remarks>
		///     リクエスト一覧の取得部分とは分けてあります。
		/// </remarks>
		private void UpdateRequestedList( Action onFinish = null ) {
			//ローディング画面出す
			UIManager.GetInstance().createInSceneCenterLoading();

			StartCoroutine( this.LoadImages( ()=> {
				// The pending count held by the guild manager is set from the fresh list, so it
				// drops after each accept or reject refetch.
				this._guildManager.UpdateApplyNotificationNum( this._requestUserList.Count );
				if ( this._requestUserList.Count > 0 ) {
					this._requestUserScrollView.SetVisiable( true );
					// Plates are filled through InitializePlate as they scroll into view, so
					// images are already loaded or queued by this point.
					this._requestUserScrollView.CreateScrollView( this._requestUserList.Count, this.InitializePlate );
					this._labelNoRequest.gameObject.SetActive( false );
				}
				else {
					this._requestUserScrollView.SetVisiable( false );
					this._labelNoRequest.gameObject.SetActive( true );
				}

				UIManager.GetInstance().closeInSceneCenterLoading( true, false );
				onFinish.Call();
			} ) );
		}

		/// <summary>
		///     リクエスト一覧で表示しているプレイヤーの画像読込
		/// </summary>
		private IEnumerator LoadImages( Action callBack = null ) {
			List<string> loadPathList = new List<string>();
			List<string> pathAllList = new List<string>();
			this._loadQueueDict.Clear();

			// Example: with ScrollObjectNum 6 and ten requests, rows 0 to 5 go into one immediate
			// group load, and rows 6 to 9 are queued under the keys "6" to "9".
			for ( int i = 0; i < this._requestUserList.Count; ++i ) {
				List<string> userAssetPathList = this._requestUserList[ i ].UserData.GetUserAssetPathList();
				// Drops paths already claimed by an earlier row in this pass and paths loaded by
				// an earlier pass, so a shared asset loads once and a refresh reloads nothing
				// already present.
				List<string> targetPathList = new List<string>( userAssetPathList.Except( pathAllList ).Except( this._loadedResourceList ) );

				if ( i < this._requestUserScrollView.ScrollObjectNum )
					loadPathList.AddRange( targetPathList );
				else {
					string id = i.ToString();
					this._loadQueueDict.Add( id, targetPathList );

					// Captures this row's own targetPathList, so only the paths queued for it are
					// marked loaded when its entry finishes.
					LoadQueue.Callback callback = ( _id ) => {
						this._loadedResourceList.AddRange( targetPathList );
					};

					this._loadQueue.AddToLast( id, targetPathList, null, callback );
				}

				// Added for queued rows too, so a later row never loads or queues a path an
				// earlier row has claimed.
				pathAllList.AddRange( targetPathList );
			}

			if( loadPathList.Count > 0 ) {
				yield return StartCoroutine(
					Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(
						loadPathList,
						null,
						true
					)
				);

				// Recorded only after the group load's coroutine has completed.
				this._loadedResourceList.AddRange( loadPathList );
			}

			// The queue starts only after the visible group is loaded, so the first screen of
			// plates never waits behind off-screen rows.
			this._loadQueue.StartLoad();

			// Runs as soon as the first group is done; queued rows may still be loading when the
			// plates are built.
			callBack.Call();
		}

		private void UnloadImages() {
			if( this._loadedResourceList.Count > 0 ) {
				// Releases only paths recorded as loaded; entries still waiting in the queue are
				// not in this list yet.
				Cute.Toolbox.ResourcesManager.RemoveAssetGroup( this._loadedResourceList );
				this._loadedResourceList.Clear();
			}
		}

		private IEnumerator ClearLoadQueue() {
			UIManager.GetInstance().createInSceneCenterLoading();

			this._loadQueue.Clear();
			// Polled once per frame until the queue reports that clearing is finished, with the
			// loading indicator shown meanwhile.
			while ( this._loadQueue.IsClearing ) {
				yield return null;
			}

			UIManager.GetInstance().closeInSceneCenterLoading( true, false );
		}

		private void InitializePlate( int index, GameObject plate ) {
			GuildUserListPlate userListPlate = plate.GetComponent<GuildUserListPlate>();
			GuildJoinRequestListTask.RequestUserInfo userInfo = this._requestUserList[ index ];
			SystemText sysText = Data.SystemText;

			// Passes the live loaded-path list, which can still grow as queued rows finish after
			// this plate is set up.
			userListPlate.SetUserInfo( userInfo.UserData, this._loadedResourceList );
			userListPlate.SetTimeLabel( sysText.Get( "Guild_Join_Request_0006", new string[] { userInfo.RequestTimeText } ) );

			userListPlate.SetLayout( GuildUserListPlate.PlateLayout.TWO_BUTTON );
			// The left button rejects and the right button accepts; both lambdas capture this
			// row's userInfo, and a recycled plate gets new lambdas when it is initialised for
			// another row.
			userListPlate.SetLeftButton( sysText.Get( "Guild_Join_Agree_0001" ), () => this.OnClickRejectBtn( userInfo ), false );
			userListPlate.SetRightButton( sysText.Get( "Guild_Join_Agree_0006" ), () => this.OnClickAcceptBtn( userInfo ), false );
		}

		private void OnClickRejectBtn( GuildJoinRequestListTask.RequestUserInfo userInfo ) {
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

			string titleText = Data.SystemText.Get( "Guild_Join_Agree_0002" );
			string descriptionText = Data.SystemText.Get( "Guild_Join_Agree_0003" );
			string btnText = Data.SystemText.Get( "Guild_Join_Agree_0004" );
			// The reject task runs only when the dialog's first button is pushed; cancelling
			// leaves the request untouched.
			this.ShowUserDataDialog( userInfo, titleText, descriptionText, btnText, () => this.RejectRequest( userInfo.UserData.ViewerId ) );
		}

		private void OnClickAcceptBtn( GuildJoinRequestListTask.RequestUserInfo userInfo ) {
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE );

			string titleText = Data.SystemText.Get( "Guild_Join_Agree_0007" );
			string descriptionText = Data.SystemText.Get( "Guild_Join_Agree_0008" );
			string btnText = Data.SystemText.Get( "Guild_Join_Agree_0009" );
			this.ShowUserDataDialog( userInfo, titleText, descriptionText, btnText, () => this.AcceptRequest( userInfo.UserData.ViewerId ) );
		}

		private void ShowUserDataDialog( GuildJoinRequestListTask.RequestUserInfo userInfo, string titleText, string descriptionText, string btnText, Action onClickBtn ) {
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetTitleLabel( titleText );
			dialog.SetSize( DialogBase.Size.S );
			dialog.SetButtonLayout( DialogBase.ButtonLayout.BlueBtn_CancelBtn );
			dialog.SetButtonText( btnText );
			dialog.onPushButton1 = onClickBtn;

			// A fresh copy of the prefab is made for every dialog and handed to the dialog through
			// SetObj.
			GameObject dialogObj = Instantiate( this._guildUserDataDialog );
			dialog.SetObj( dialogObj );

			GuildUserDataDialog guildDataDialog = dialogObj.GetComponent<GuildUserDataDialog>();
			guildDataDialog.SetUserData( userInfo.UserData );
			guildDataDialog.SetDiscriptionLabel( descriptionText );
		}

		private void RejectRequest( int viewerId ) {
			GuildJoinRequestRejectTask task = new GuildJoinRequestRejectTask();
			task.SetParameter( viewerId );
			// Failures are routed to OnErrorJoinRequestRejectTask, passed as the error callback
			// below, which shows ErrorDialog itself for any other error.
			task.SkipAllCuteResultCodeCheckErrorPopup();

			StartCoroutine( Cute.Toolbox.NetworkManager.Connect(
				task,
				this.OnSuccessJoinRequestRejectTask,
				null,
				this.OnErrorJoinRequestRejectTask
			) );
		}

		private void OnSuccessJoinRequestRejectTask( Cute.NetworkTask.ResultCode code ) {
			UIManager.GetInstance().CreateConfirmationDialog(
				Data.SystemText.Get( "Guild_Join_Agree_0005" )
			);

			// Refetches with no finish callback; the rejected user drops out of the list and the
			// pending count updates.
			this.GetRequestedList();
		}

		private void OnErrorJoinRequestRejectTask( int errorId ) {
			//エラーID：対象が見つからない
			if( errorId == 4470 ) {
				// Handled the same as success: the confirmation shows and the list is refetched,
				// so the stale row disappears.
				this.OnSuccessJoinRequestRejectTask( NetworkTask.ResultCode.Success );
			}
			else {
				ErrorDialog.Dialog.Create( errorId );
			}
		}

		private void AcceptRequest( int viewerId ) {
			GuildJoinRequestAcceptTask task = new GuildJoinRequestAcceptTask();
			task.SetParameter( viewerId );

			// Unlike RejectRequest, no error callback is given here; the list is refetched only
			// when accepting succeeds.
			StartCoroutine( Cute.Toolbox.NetworkManager.Connect( task, code => {
				UIManager.GetInstance().CreateConfirmationDialog(
					Data.SystemText.Get( "Guild_Join_Agree_0010" )
				);

				this.GetRequestedList();
			} ) );
		}
	}
}
