/*
 * Shows the status of the player's outgoing guild join request. Opening the category asks the
 * shared GuildManager to refresh its guild info, and UpdateDisply then branches on the status.
 * While a request is pending it loads the guild's emblem and builds one plate with a cancel
 * button; otherwise it shows only the not-applied label. The cancel button leads through a
 * confirmation dialog to a cancel request, and both success and the tolerated error code re-run
 * the refresh. Emblem paths kept in _loadedResourceList are released before every reload and when
 * the category closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Guild;
using ResourcesManager = Cute.ResourcesManager;

namespace Wizard
{
	using static Cute.Toolbox;
	/// <summary>
	/// 申請状況メニュー
	/// </summary>
	public class GuildApply : GuildCategoryBase
	{
		/// <summary>
		/// 申請したギルドの表示
		/// 申請中のギルドがない場合、非表示
		/// </summary>
		[SerializeField] private GameObject _rootGuildPlate;

		/// <summary>
		/// ギルドプレートのプレハブ
		/// </summary>
		[SerializeField] private GameObject _prefabGuildPlateOriginal;

		/// <summary>
		/// 中請していないときの表示
		/// </summary>
		[SerializeField] private UILabel _labelNotApply;

		/// <summary>
		/// Asset paths currently loaded for the plate, released as one group by UnloadImages; after
		/// each LoadImages it holds just the one emblem path.
		/// </summary>
		private List<string> _loadedResourceList = new List<string>();
		
		/// <summary>
		/// ギルド加入申請メニューを開く
		/// </summary>
		/// <param name="onOpenFinCallBack"></param>
		public override void OpenCategory(Action onOpenFinCallBack)
		{
			// The finish callback runs only after the server refresh and, when a request is
			// pending, after the emblem has loaded and the plate is built.
			UpdateApplyGuild(onOpenFinCallBack);
		}
		
		/// <summary>
		/// カテゴリを閉じる前の前処理を呼び出します
		/// </summary>
		public override void ReadyCloseCategory()
		{
		}

		/// <summary>
		/// メニューを閉じる
		/// </summary>
		public override void CloseCategory()
		{
			// Release the emblem assets before destroying the object so the group is not left
			// loaded.
			UnloadImages();
			Destroy(gameObject);
		}

		private void UpdateApplyGuild(Action onFinish = null)
		{
			// 申請しているギルド情報を取得する
			_guildManager.UpdateGuildInfo(() =>
			{
				UpdateDisply(onFinish);
			});
		}

        /// <summary>
        /// 申請状況の表示を更新する
        /// </summary>
        private void UpdateDisply(Action onFinish = null)
		{
			// ギルド加入申請状態
			if (_guildManager.GuildInfo.GuildStatus == GuildInfo.eGUILD_STATUS.APPLYING)
			{
				// The loading overlay stays up for the whole emblem coroutine and is closed inside
				// its callback.
				UIManager.GetInstance().createInSceneCenterLoading(false);
				StartCoroutine(LoadImages(() =>
				{
					// 表示
					_rootGuildPlate.gameObject.SetActive(true);
					_labelNotApply.gameObject.SetActive(false);
					var joinPlate = NGUITools.AddChild(_rootGuildPlate, _prefabGuildPlateOriginal).GetComponent<GuildListPlate>();
					joinPlate.SetLayout(GuildListPlate.PlateLayout.ONE_BUTTON);
					// ギルドの情報を表示
					joinPlate.SetGuildInfoText (_guildManager.GuildInfo.DetailInfo, _guildManager.GuildInfo.Common);
					joinPlate.SetRightButton(Data.SystemText.Get("Guild_Join_Request_0002"), OnClickCancelBtn, false);
					joinPlate.gameObject.SetActive(true);
					
					UIManager.GetInstance().closeInSceneCenterLoading(true);
					onFinish.Call();
				}));
			}
			else
			{
				// 非申請状態
				_rootGuildPlate.gameObject.SetActive(false);
				_labelNotApply.gameObject.SetActive(true);
				onFinish.Call();
			}
		}

		/// <summary>
		/// 参加 / 再リクエストボタン（ギルドが申請状態の時用）
		/// </summary>
		private void OnClickCancelBtn()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			var dialog = UIManager.GetInstance().CreateDialogClose(false);
			dialog.SetTitleLabel(Data.SystemText.Get("Guild_Find_List_0020"));
			dialog.SetText(Data.SystemText.Get("Guild_Join_Request_0003", _guildManager.GuildInfo.DetailInfo.GuildName), false);
			dialog.SetSize(DialogBase.Size.S);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(Data.SystemText.Get("Guild_Join_Request_0004"));
			dialog.onPushButton1 = () => {
				// Only the first button gets a handler, so only confirming sends the cancel
				// request.
				CancelJoinRequest();
			};
		}

		/// <summary>
		/// 参加申請をキャンセル
		/// </summary>
		private void CancelJoinRequest()
		{
			var task = new GuildJoinRequestCancelTask();
			// エラーでも定型処理はしない。
			task.SkipAllCuteResultCodeCheckErrorPopup();
        	// Success goes to OnSuccessJoinRequestCancelTask and errors to
        	// OnErrorJoinRequestCancelTask.
        	StartCoroutine(NetworkManager.Connect(task, OnSuccessJoinRequestCancelTask, null, OnErrorJoinRequestCancelTask, true, false, true));
		}

        /// <summary>
        /// キャンセル成功
        /// </summary>
        /// <param name="code"></param>
		private void OnSuccessJoinRequestCancelTask(NetworkTask.ResultCode code)
		{
			UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_Join_Request_0005"));
			// Called with no finish callback, so the refreshed display runs with onFinish null.
			UpdateApplyGuild();
		}

		/// <summary>
		/// キャンセルエラー
		/// </summary>
		private void OnErrorJoinRequestCancelTask(int errorId)
		{
			// 「該当の申請情報がありません。」(申請取り消し時と同エラー)だったら
			// 申請表示画面を開くたびにキャンセルが成功している場合などで起こるので、成功扱いにする
			if (errorId == 4469)
			{
				// Handled exactly like a real success: the message is shown and the status is
				// fetched again, so the display follows the server's current state.
				OnSuccessJoinRequestCancelTask(NetworkTask.ResultCode.Success);
			}
			else
			{
				ErrorDialog.Dialog.Create(errorId);
			}
		}

		private IEnumerator LoadImages(Action callBack = null)
		{
			// Release whatever the previous call loaded first, so repeated refreshes do not pile
			// up asset paths.
			UnloadImages();
			
			// ギルドエンブレムの取得
			var data = _guildManager.GuildInfo.DetailInfo;
			var path = ResourcesManager.GetAssetTypePath(
					data.GuildEmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_S);
			_loadedResourceList.Add(path);

			// Waits for the emblem to finish loading before the callback builds the plate that
			// uses it.
			yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(_loadedResourceList));
			
			callBack.Call();
		}

        /// <summary>
        /// リソース解放
        /// </summary>
        private void UnloadImages()
		{
			if (_loadedResourceList.Count > 0)
			{
				ResourcesManager.RemoveAssetGroup(_loadedResourceList);
				_loadedResourceList.Clear();
			}
		}
    }
}
