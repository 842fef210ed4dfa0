/*
 * Shows the beginner and friend mission lists on one screen and lets the player send or cancel
 * friend requests from mission rows. On open, Init fetches both mission sets with
 * BeginnerMissionInfoTask. It then sizes the layout and tab buttons by whether beginner data came
 * back, clones four item plates into the wrap content, and renders a tab through SetMissionView.
 * _currentType, _beginnerMissionData and _friendMissionData are shared by the tab handlers, the
 * wrap-content item callback and the friend-request flows. Each completed apply or cancel
 * refetches the mission info and re-renders the current tab, so the rows show the new friend
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard.UIFriend;

namespace Wizard {
    using static Cute.Toolbox;
    
    public class BeginnerMission : UIBase {
        /// <summary>
        /// Extra height in pixels added to the list background, head offset and scroll bar
        /// backgrounds when the tab buttons are hidden; the *_BEGINNER sizes below are the values
        /// used with tabs shown.
        /// </summary>
        private const int NOT_BEGINNER_DIFF_SIZE = 54;
        private const int MAIN_BG_HEIGHT_BEGINNER = 400;
        private const int HEAD_POS_Y_BEGINNER = 0;
        private const int SCROLL_BAR_BG_HEIGHT_BEGINNER = 312;
        private const int SCROLL_BAR_FG_HEIGHT_BEGINNER = 316;
        /// <summary>
        /// Tab currently rendered, read by OnInitializeItem and the refresh callbacks. It holds
        /// BeginnerMission, the enum's zero value, until SetMissionView first runs.
        /// </summary>
        private MissionType _currentType;
        public enum MissionType {
            BeginnerMission,
            FriendMission
        }
        [SerializeField] private UISprite _spriteMissionListBG;
        [SerializeField] private GameObject _objMissionListHead;
        [SerializeField] private UILabel _labelMissionPeriod;
        [SerializeField] private UILabel _labelMissionDescription;
        [SerializeField] private UILabel _labelClearedNum;
        [SerializeField] private UIButton _tabButtonBeginner;
        [SerializeField] private UIButton _tabButtonFriend;
        [SerializeField] private UIScrollView _scrollView;
        [SerializeField] private UIWrapMuchContent _wrapContent;
        [SerializeField] private WrapContentsScrollBarSize _wrapContentScrollBarSize;
        [SerializeField] private BeginnerMissionItemPlate _missionObjOriginal;
        [SerializeField] private ResourceHandler _resourceHandler;
        [SerializeField] private FriendDataDialog _dialogFriendData;

        /// <summary>
        /// Both fields are filled by UpdateBeginnerMissionInfo. A null beginner set is what
        /// switches the screen into the friend-only layout without tabs.
        /// </summary>
        private BeginnerMissionData _beginnerMissionData;
        private BeginnerMissionData _friendMissionData;

        public override void onFirstStart() {
            IsShowFooterMenu = true;
            base.onFirstStart();
        }

        protected override void onOpen() {
            base.onOpen();

            var titleText = Data.SystemText.Get("Mission_0066");
            var topBarObj = UIManager.GetInstance().CreateTopBar(gameObject, titleText, UIManager.ViewScene.MyPage).gameObject;
            topBarObj.layer = LayerMask.NameToLayer("MyPage");

            // OnReadyViewScene is signalled only after the mission data has loaded and the first
            // tab is drawn, through Init's onFinish.
            Init(() => {
                UIManager.GetInstance().OnReadyViewScene(true);
            });
        }

        public override bool IsUseCommonBackground() {
            return true;
        }

        protected override void onClose() {
            // Releases the assets loaded through the shared handler, which every item plate
            // received in CreateMissionObjects, before the base close logic runs.
            _resourceHandler.UnloadAll();
            base.onClose();
        }

        private void Init(Action onFinish) {
            
            // The order matters: layout and tabs depend on whether beginner data arrived, plates
            // must exist before SetMissionView resets the wrap content, and onFinish runs last.
            StartCoroutine(UpdateBeginnerMissionInfo(() => {
                var isBeginner = _beginnerMissionData != null;
                SetLayoutBeginner(isBeginner);

                CreateMissionObjects();

                // With no beginner data the friend tab is shown directly, since the tab buttons
                // are hidden in that layout.
                var missionType = isBeginner ? MissionType.BeginnerMission : MissionType.FriendMission;
                SetMissionView(missionType);

                EventExtension.Call(onFinish);
            }));
        }
        
        /// <summary>
        /// Fetches both mission sets and the shared period, then calls onFinish. The coroutine
        /// polls a flag that only the Connect callback sets, so nothing below runs until that
        /// callback fires; the data fields and period label are then replaced from the task.
        /// </summary>
        private IEnumerator UpdateBeginnerMissionInfo(Action onFinish = null) {
            var isSuccess = false;

            var task = new BeginnerMissionInfoTask();
            StartCoroutine(NetworkManager.Connect(task, (e) => {
                isSuccess = true;
            }));
            while (!isSuccess) yield return null;
            
            _beginnerMissionData = task.BeginnerMissionInfo;
            _friendMissionData = task.FriendMissionInfo;

            var beginTime = ConvertTime.ToLocal(task.BeginTime, ConvertTime.FORMAT.TIME_DATE_LONG);
            var endTime = ConvertTime.ToLocal(task.EndTime, ConvertTime.FORMAT.TIME_DATE_LONG);

            // The period text is Mission_0069 with the local begin and end times filled in as its
            // two arguments.
            _labelMissionPeriod.text = Data.SystemText.Get("Mission_0069", new []{ beginTime, endTime });

            EventExtension.Call(onFinish);
        }

        private void SetLayoutBeginner(bool isBeginner) {
            // Example: a beginner gets offset 0, so background 400, head at y 0, bar back 312 and
            // front 316; otherwise offset 54 gives 454, y 54, 366 and 370.
            var diffPosY = isBeginner ? 0 : NOT_BEGINNER_DIFF_SIZE;
            _spriteMissionListBG.height = MAIN_BG_HEIGHT_BEGINNER + diffPosY;
            _objMissionListHead.transform.localPosition = Vector3.up * diffPosY;
            _scrollView.verticalScrollBar.backgroundWidget.height = SCROLL_BAR_BG_HEIGHT_BEGINNER + diffPosY;
            _scrollView.verticalScrollBar.foregroundWidget.height = SCROLL_BAR_FG_HEIGHT_BEGINNER + diffPosY;

            SetTabButton(isBeginner);
        }

        private void SetTabButton(bool isBeginner) {
            // Both tabs share one visibility: shown together for a beginner, hidden together
            // otherwise, in which case no click handlers are bound.
            _tabButtonBeginner.gameObject.SetActive(isBeginner);
            _tabButtonFriend.gameObject.SetActive(isBeginner);
            
            if (!isBeginner) {
                return;
            }

            {
                var onClick = _tabButtonBeginner.onClick;
                // Clearing first keeps a single handler on each tab even if this method runs more
                // than once.
                onClick.Clear();
                onClick.Add(new EventDelegate(() => {
                    OnClickTabButton(MissionType.BeginnerMission);
                }));
            }

            {
                var onClick = _tabButtonFriend.onClick;
                onClick.Clear();
                onClick.Add(new EventDelegate(() => {
                    OnClickTabButton(MissionType.FriendMission);
                }));
            }
        }
        
        /// <summary>
        /// Clones four plates from the template as wrap-content children. The wrap content reuses
        /// these plates for the rows, calling OnInitializeItem to bind each one to a list index.
        /// Each plate gets the shared resource handler and the friend apply and cancel callbacks.
        /// </summary>
        private void CreateMissionObjects() {
            const int BEGINNER_MISSION_NUM = 4;
            for (var index = 0; index < BEGINNER_MISSION_NUM; index++) {
                var newObj = NGUITools.AddChild(_wrapContent.gameObject, _missionObjOriginal.gameObject);
                var achievementWindow = newObj.GetComponent<BeginnerMissionItemPlate>();
                achievementWindow.Init(_resourceHandler, OnClickFriendApply, OnClickFriendApplyCancel);
                // Plates start hidden; OnInitializeItem activates only those mapped to a valid
                // list index.
                newObj.SetActive(false);
            }
            // The template itself is hidden so only the clones appear.
            _missionObjOriginal.gameObject.SetActive(false);
        }

        #region EventHandle
        private void OnClickTabButton(MissionType type) {
            // Clicking the tab already shown does nothing: no sound and no list reset.
            if (_currentType == type) {
                return;
            }
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
            SetMissionView(type);
        }

        /// <summary>
        /// Asks for a viewer ID; SearchButtonClickCallback then looks the user up and offers to
        /// send the request.
        /// </summary>
        private void OnClickFriendApply() {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            var title = Data.SystemText.Get("OtherFriend_0006");
            var rightBtnText = Data.SystemText.Get("OtherFriend_0028");

            DialogInputViewerId.Create(title, rightBtnText, (viewerId) => {
                StartCoroutine(SearchButtonClickCallback(viewerId));
            });
        }

        /// <summary>
        /// Searches by viewer ID and waits for the Connect callback flag. It then copies the found
        /// user from Data.SearchUserInfo into a PlayerData for the confirmation dialog.
        /// </summary>
        private IEnumerator SearchButtonClickCallback(int viewerId) {
            var isSuccess = false;

            var task = new FriendUserSearchTask();
            task.SetParameter(viewerId);
            StartCoroutine(NetworkManager.Connect(task, (e) => {
                isSuccess = true;
            }));
            while (!isSuccess) yield return null;

            var playerData = new Friend.PlayerData();
            playerData.Copy(Data.SearchUserInfo.data.user);

            // Runs only when the dialog's blue button is pressed. The apply request uses the found
            // user's viewer ID, and FriendApplySuccess handles its result.
            System.Action onFinish = () => {
                var sendFriendApplyTask = new BeginnerMissionSendFriendApplyTask();
                sendFriendApplyTask.SetParameter(playerData.ViewerId);
                StartCoroutine(NetworkManager.Connect(sendFriendApplyTask, FriendApplySuccess));
            };

            CreateDialogPlayerView(playerData, onFinish, "OtherFriend_0031", "OtherFriend_0019", "OtherFriend_0032", "Common_0005");
        }

        /// <summary>
        /// Shows the request-sent dialog, then refetches mission info and re-renders the current
        /// tab so the rows reflect the new request.
        /// </summary>
        private void FriendApplySuccess(NetworkTask.ResultCode result) {
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_012_Title"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.SetText(Data.SystemText.Get("OtherFriend_0049"));
            
            StartCoroutine(UpdateBeginnerMissionInfo(() => {
                SetMissionView(_currentType);
            }));
        }

        /// <summary>
        /// Confirms cancelling a pending request from a beginner mission row. The ApplyId copied
        /// onto playerData identifies the request given to FriendApplyCancelTask.
        /// </summary>
        private void OnClickFriendApplyCancel(BeginnerMissionData.FriendData friendData) {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            var playerData = new Friend.PlayerData();
            playerData.Copy(friendData.UserFriendData);
            playerData.ApplyId = friendData.ApplyId;

            Action onFinish = () => {
                // Captured before the call so the error path can look this user up in the
                // refreshed friend list.
                var removeViewerId = friendData.UserFriendData.viewerId;
                
                var task = new FriendApplyCancelTask();
                task.SetParameter(playerData.ApplyId);
                // Default error popups are skipped so the error callback below decides what to
                // show.
                task.SkipAllCuteResultCodeCheckErrorPopup();

                StartCoroutine(NetworkManager.Connect(task, FriendApplyCancelSuccess, null, (code) => {
                    // Result code 1559 goes to FriendApplyCancelErrorUnknownApply instead of the
                    // generic error dialog.
                    if (code == 1559) {
                        StartCoroutine(FriendApplyCancelErrorUnknownApply(removeViewerId));
                    } else {
                        // ここで処理する必要のないエラーは全てエラーダイアログを表示する
                        ErrorDialog.Dialog.Create(code);
                    }
                }));
            };
            
            CreateDialogPlayerView(playerData, onFinish, "OtherFriend_0031", "OtherFriend_0016", "Dia_Friend_007_Button", "Common_0005");
        }

        /**
         * 申請取り消し処理の中で、サーバー側の結果が"未申請"に起因するエラーであった場合の挙動
         * どっちにしても申請は成功していないので同様の挙動だが
         * 例）フレンド一覧にいてフレンド申請ボタンを押して通信に時間がかかってる間に
         *     フレンドが申請を承認してフレンド一覧に載って
         *     相手側のMYページが更新された状態で自分側が申請取り消しのつもりが申請の取り消しになってしまう現象が確認された
         * いろいろ考えたけど、今ダイアログで出してるエラーメッセージの内容に近い状況ならエラー扱いにせずここの処理にすることにした
         */
        private IEnumerator FriendApplyCancelErrorUnknownApply(int removeViewerId) {
            // Refetches the friend list and waits for its callback, then checks whether the viewer
            // from the cancelled request is now in Data.FriendInfo.
            var isSuccess = false;

            var task = new FriendInfoTask();
            task.SetParameter();
            StartCoroutine(NetworkManager.Connect(task, (code) => {
                isSuccess = true;
            }));
            while (!isSuccess) yield return null;
            
            var isFriend = Data.FriendInfo.data.friendList.Any(x => x.viewerId == removeViewerId);
            // Already a friend: explain with the Dia_Friend_013 dialog and refresh the missions.
            // Not a friend: show the same result as a successful cancel, which also refreshes.
            if (isFriend) {
                var dialog = UIManager.GetInstance().CreateDialogClose();
                dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_013_Title"));
                dialog.SetText(Data.SystemText.Get("OtherFriend_0056"));
                dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                
                StartCoroutine(UpdateBeginnerMissionInfo(() => {
                    SetMissionView(_currentType);
                }));
            } else {
                FriendApplyCancelSuccess(NetworkTask.ResultCode.Success);
            }
        }

        /// <summary>
        /// Shows the cancel-complete dialog and refreshes the mission data and current tab. The
        /// 1559 path also reuses it when the user is not a friend.
        /// </summary>
        private void FriendApplyCancelSuccess(NetworkTask.ResultCode result) {
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_008_Title"));
            dialog.SetText(Data.SystemText.Get("OtherFriend_0050"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            
            StartCoroutine(UpdateBeginnerMissionInfo(() => {
                SetMissionView(_currentType);
            }));
        }

        /// <summary>
        /// Builds a blue/gray confirmation dialog for a player: blue runs onPushBlueBtn and gray
        /// just closes. The player panel is attached only after LoadAssetPlayerInfo finishes, and
        /// its OnClose then removes that asset group, so the icons stay loaded while the dialog is
        /// open.
        /// </summary>
        private void CreateDialogPlayerView(Friend.PlayerData playerData, Action onPushBlueBtn, string titleTextID, string mainTextID, string blueBtnTextID, string grayBtnTextID) {
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(Data.SystemText.Get(titleTextID));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
            dialog.SetButtonText(Data.SystemText.Get(blueBtnTextID), Data.SystemText.Get(grayBtnTextID));
            dialog.onPushButton1 = onPushBlueBtn;
            dialog.onPushButton2 = () => {dialog.Close();};

            LoadAssetPlayerInfo(playerData, (loadedAssetList) => {
                var dialogFriendData = Instantiate(_dialogFriendData);
                dialog.SetObj(dialogFriendData.gameObject);
                dialogFriendData.GetComponent<FriendDataDialog>().SetPlayerData(loadedAssetList, playerData, mainTextID);

                dialog.OnClose = () => {
                    Cute.Toolbox.ResourcesManager.RemoveAssetGroup(loadedAssetList);
                };
            });
        }

        /// <summary>
        /// Loads the emblem, degree, rank and, if set, country icons as one group behind a centre
        /// loading indicator. It then passes the same path list to onFinishLoad so the caller can
        /// remove that group later.
        /// </summary>
        private void LoadAssetPlayerInfo(Friend.PlayerData playerData, Action<List<string>> onFinishLoad) {
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
            var loadAssetList = new List<string>();
            var emblemAssetPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(playerData.EmblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_S);
            loadAssetList.Add(emblemAssetPath);
            var degreeAssetPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(playerData.DegreeId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Degree_S);
            loadAssetList.Add(degreeAssetPath);
            // Rank is zero-padded to two digits; for example, rank 5 becomes "05".
            var rankAssetPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(playerData.Rank.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_S);
            loadAssetList.Add(rankAssetPath);
            if (!string.IsNullOrEmpty(playerData.Country)) {
                var countryAssetPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(playerData.Country, Cute.ResourcesManager.AssetLoadPathType.Country_S);
                loadAssetList.Add(countryAssetPath);
            }
            StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(loadAssetList, () => {
                UIManager.GetInstance().closeInSceneCenterLoading(true, false);
                onFinishLoad?.Invoke(loadAssetList);
            }, true));
        }

        /// <summary>
        /// The selected tab uses its pressed sprite as normal and the other tab its disabled
        /// sprite. The chosen name is also written to the UISprite so the change shows at once.
        /// </summary>
        private void ChangeTabButtonSprite(UIButton button, bool isPressed) {
            button.normalSprite = isPressed ? button.pressedSprite : button.disabledSprite;
            button.GetComponent<UISprite>().spriteName = button.normalSprite;
        }
        #endregion

        #region MissionDataUpdate

        /// <summary>
        /// Precondition: the data set for the chosen tab is loaded, since it is dereferenced
        /// directly.
        /// </summary>
        private List<BeginnerMissionData.MissionData> GetMissionList(MissionType type) {
            return type == MissionType.BeginnerMission ? _beginnerMissionData.MissionList : _friendMissionData.MissionList;
        }

        private void ChangeMissionList(MissionType type) {
            var missionList = GetMissionList(type);
            // A null list leaves the wrap content and scroll view as they were.
            if (missionList == null) {
                return;
            }

            // Wrap indices run from -(Count-1) to 0. A list of 3 gives minIndex -2 and maxIndex 0,
            // and OnInitializeItem negates these back to list positions 2 down to 0.
            _wrapContent.minIndex = -(missionList.Count - 1);
            _wrapContent.maxIndex = 0;
            _wrapContent.onInitializeItem = OnInitializeItem;

            // Stopping momentum and the spring before the reset keeps motion from the previous
            // list from carrying into the new one.
            _scrollView.currentMomentum = Vector3.zero;
            _scrollView.DisableSpring();
            ResetScrollView();
        }

        /// <summary>
        /// Puts the view back at its start, re-lays the plates for the current index range, and
        /// refreshes the scroll bar size and position.
        /// </summary>
        private void ResetScrollView() {
            _scrollView.ResetPosition();
            _wrapContent.SortBasedOnScrollMovement();
            _wrapContentScrollBarSize.ContentUpdate();
            _scrollView.UpdateScrollbars();
        }

        private void OnInitializeItem(GameObject obj, int wrapIndex, int realIndex) {
            // Example: realIndex -1 maps to index 1. An index outside the list, as happens when
            // there are fewer rows than plates, hides the plate.
            var index = -realIndex;
            var missionList = GetMissionList(_currentType);
            
            if (index >= missionList.Count || index < 0) {
                obj.SetActive(false);
                return;
            }

            obj.SetActive(true);
            obj.GetComponent<BeginnerMissionItemPlate>().SetData(_currentType, missionList[index]);
        }

        private void SetMissionView(MissionType type) {
            // _currentType is set first because OnInitializeItem reads it while ChangeMissionList
            // re-lays the plates.
            _currentType = type;
            var isBeginner = type == MissionType.BeginnerMission;
            var missionData = isBeginner ? _beginnerMissionData : _friendMissionData;
            
            ChangeTabButtonSprite(_tabButtonBeginner, isBeginner);
            ChangeTabButtonSprite(_tabButtonFriend, !isBeginner);

            _labelMissionDescription.text = missionData.Description;
            // Example: 2 cleared of 5 missions fills Mission_0070 with "2" and "5".
            string clearedNum = missionData.ClearedMissionNum.ToString();
            string missionNum = missionData.MissionList.Count.ToString();
            _labelClearedNum.text = Data.SystemText.Get("Mission_0070", new[] {clearedNum, missionNum});

            ChangeMissionList(type);
        }

        #endregion
    }
}
