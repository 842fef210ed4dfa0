/*
 * Shows another player's profile inside a room with a button to send them a friend request, and
 * reports how that request turns out. Init stores the player data and a shared list of loaded
 * asset paths, then builds the profile dialog. Pressing the right-hand button sends the request
 * over the network. The success and failure callbacks each open a follow-up dialog unless
 * DialogStop was called first. DialogDestroy closes whichever dialog _dialog currently refers to.
 */
using Cute;
using static Wizard.Data;
using static Wizard.UIFriend.Friend;
using System;
using System.Collections.Generic;
using static Cute.Toolbox;
using UnityEngine;
using Wizard.ErrorDialog;
using Wizard.RoomMatch;

namespace Wizard.UIFriend
{
    public class RoomFriendTask : MonoBehaviour
    {
        [SerializeField]
        protected GameObject _dialogSetObject;
        protected PlayerData _playerData;       //プレイヤーのデータ
        /// <summary>
        /// Shared list of asset paths: this dialog's icon paths are added to it when their loading
        /// finishes, and the same list is handed to FriendDataDialog.
        /// </summary>
        protected List<string> _loadList;

        protected DialogBase _dialog;
        /// <summary>
        /// When true, the network callbacks do not create result dialogs; only Init sets it back to
        /// false.
        /// </summary>
        protected bool _dialogStopFlg;

        public void Init(PlayerData in_PlayerData, List<string> in_LoadList)
        {
            _playerData = in_PlayerData;
            _loadList = in_LoadList;

            //申請
            PlayerDialog(_playerData, null, _FriendApplyTask, "OtherFriend_0031", "Common_0005", "OtherFriend_0032", "OtherFriend_0019");

            _dialogStopFlg = false;
        }

        private void PlayerDialog(PlayerData PlayerData, Action LeftButtonCallBack, Action RightButtonCallBack,
            string TitleId, string LeftButtonId, string RightButtonId, string TextId)
        {
            _dialog = UIManager.GetInstance().CreateDialogClose(false);
            _dialog.SetTitleLabel(Data.SystemText.Get(TitleId));
            _dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);   //ボタンの設定.
            // The right label is passed first, matching onPushButton1 below; Init passes null as
            // the left callback, so only the right button has an action.
            _dialog.SetButtonText(Data.SystemText.Get(RightButtonId), Data.SystemText.Get(LeftButtonId));
            _dialog.onPushButton1 = RightButtonCallBack;
            _dialog.onPushButton2 = LeftButtonCallBack;
            GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;
            _dialog.OnCloseStart = () =>
            {
                RoomBase.GetInstance().UpdateBackKeyEnable();
            };

            GameObject Obj = GameObject.Instantiate(_dialogSetObject);

            _dialog.SetObj(Obj);     //コンテンツのセット.

            List<string> ResourceList = new List<string>();

            //エンブレム、学位、ランク、国旗
            ResourceList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(PlayerData.EmblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_S));
            ResourceList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(PlayerData.DegreeId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Degree_S));
            // The rank is zero-padded to two digits, so rank 7 becomes "07".
            ResourceList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(PlayerData.Rank.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_S));
            // The country icon is requested only when a country is set, so the list holds three or
            // four paths.
            if (!String.IsNullOrEmpty(PlayerData.Country))
            {
                ResourceList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(PlayerData.Country, Cute.ResourcesManager.AssetLoadPathType.Country_S));
            }
            // Loading runs as a coroutine and the paths are added only when it completes, so
            // SetPlayerData below may receive the list before this player's icons are in it.
            StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(ResourceList, () =>
            {
                _loadList.AddRange(ResourceList);
            }, true));

            PlayerData.Name = VideoHostingUtil.GetUserNameHidden(PlayerData.Name);  //名前を設定(NGワード検索)
            FriendDataDialog PlayerDataDialog = Obj.GetComponent<FriendDataDialog>();
            PlayerDataDialog.SetPlayerData(_loadList, PlayerData, TextId);
        }

        public void DialogDestroy()
        {
            if (_dialog != null)
            {
                _dialog.Close();
                // Cleared so that a repeated call does nothing.
                _dialog = null;
            }
        }

        public void DialogStop()
        {
            _dialogStopFlg = true;
        }


        private void _FriendApplyTask()
        {

            FriendApplySendTask apply_task = new FriendApplySendTask();
            apply_task.SetParameter(_playerData.ViewerId);
            apply_task.SkipAllCuteResultCodeCheckErrorPopup();
            // Only success and failure handlers are given; the third argument is null.
            StartCoroutine(Cute.Toolbox.NetworkManager.Connect(apply_task, _FriendApplySuccess, null, _FriendApplyFailure));
        }
        private void _FriendApplySuccess(NetworkTask.ResultCode in_ResultCode)
        {
            if (!_dialogStopFlg)
            {
                // This replaces the _dialog reference, so a later DialogDestroy closes this result
                // dialog instead of the profile dialog.
                _dialog = UIManager.GetInstance().CreateDialogClose(false);
                _dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_012_Title"));
                _dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn); //ボタンの設定.
                _dialog.SetText(Data.SystemText.Get("OtherFriend_0049"));     //テキスト情報セット.
                _dialog.SetPanelDepth(1000);
            }
        }
        private void _FriendApplyFailure(int in_ErrorNo)
        {
            if (!_dialogStopFlg)
            {
                // The error dialog is chosen by the error number and is also stored in _dialog, so
                // DialogDestroy can close it.
                _dialog = Wizard.ErrorDialog.Dialog.Create(in_ErrorNo);
            }
        }

    }
}
