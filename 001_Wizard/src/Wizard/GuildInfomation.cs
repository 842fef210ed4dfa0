/*
 * Shows the guild profile panel: emblem, name, member count, activity, join condition, masked ID
 * and description, all read from `_guildManager.GuildInfo`. Opening wires the buttons, refreshes
 * guild data, loads the emblem texture, fills the labels and, for a leader only, fetches the
 * allowed emblem list and builds the emblem picker before the open callback runs. The leader edit
 * flows (emblem, settings, description) each send a network task and then refresh the shown data.
 * `_loadedEmblemResourceList` tracks the emblem asset loaded here, so it can be released when the
 * emblem changes or the panel closes.
 */
namespace Wizard
{
    using System;
    using System.Linq;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using Cute;
    using Wizard.Scripts.Network.Data.TaskData.Guild;
    using static Data;

    public class GuildInfomation : GuildCategoryBase
    {
        [SerializeField]
        private UITexture _textureEmblem = null;
        [SerializeField]
        private UILabel _labelGuildName = null;
        [SerializeField]
        private UILabel _labelMemberNum = null;
        [SerializeField]
        private UILabel _labelActivity = null;
        [SerializeField]
        private UILabel _labelJoinCondition = null;
        [SerializeField]
        private UILabel _labelGuildId = null;
        [SerializeField]
        private UIButton _btnGuildIdCopy = null;
        [SerializeField]
        private UIButton _btnSelectEmblem = null;
        [SerializeField]
        private UIButton _btnSettingGuild = null;
        [SerializeField]
        private UILabel _labelDescription = null;
        [SerializeField]
        private UIButton _btnEditDiscription = null;
        [SerializeField]
        private GameObject _editDiscriptionDialogPrefab = null;
        [SerializeField]
        private FilteringImageSelection _emblemSelectionPrefab = null;

        /// <summary>
        /// Paths loaded by LoadEmblemImage, kept so RemoveAssetGroup can release them; after each
        /// load it holds only the current emblem's path.
        /// </summary>
        private List<string> _loadedEmblemResourceList = new List<string>();
        /// <summary>
        /// Built only on the leader path of OpenCategory; it stays null for other roles, which
        /// CloseCategory checks.
        /// </summary>
        private FilteringImageSelection _emblemSelection;
        /// <summary>
        /// True while an emblem update request is in flight, so closing the picker does not snap
        /// its selection back to the old emblem first.
        /// </summary>
        private bool _isChangingEmblem;

        public override void OpenCategory(Action onOpenFinCallBack)
        {
            InitButton();

            // A non-leader never needs the picker, so its callback fires as soon as the info is
            // shown.
            UpdateGuildInfomation(() =>
            {
                if (_guildManager.GuildInfo.OwnRole == GuildMemberInfo.RoleType.LEADER)
                {
                    InitSelectEmblemDialog(onOpenFinCallBack);
                }
                else
                {
                    onOpenFinCallBack.Call();
                }
            });
        }

        public override void ReadyCloseCategory()
        {
        }

        public override void CloseCategory()
        {
            UnloadEmblemImage();

            if (_emblemSelection != null)
            {
                // Runs on the UIManager because this object is destroyed just below, and Unity
                // stops coroutines owned by a destroyed MonoBehaviour.
                UIManager.GetInstance().StartCoroutine(ResetImageSelection());
            }

            Destroy(gameObject);
        }

        private void InitButton()
        {
            // Each Clear before Add keeps reopened panels from stacking duplicate handlers on the
            // same button.
            _btnGuildIdCopy.onClick.Clear();
            _btnGuildIdCopy.onClick.Add(new EventDelegate(() =>
            {
                OnClickCopyGuildIddBtn();
            }));

            _btnSelectEmblem.onClick.Clear();
            _btnSelectEmblem.onClick.Add(new EventDelegate(() =>
            {
                OnClickSelectEmblemBtn();
            }));

            _btnSettingGuild.onClick.Clear();
            _btnSettingGuild.onClick.Add(new EventDelegate(() =>
            {
                OnClickSettingGuildBtn();
            }));

            _btnEditDiscription.onClick.Clear();
            _btnEditDiscription.onClick.Add(new EventDelegate(() =>
            {
                OnClickEditDiscriptionBtn();
            }));
        }

        private void InitSelectEmblemDialog(Action onFinish = null)
        {
            var task = new GuildEmblemListTask();
            // The picker is created and filled inside the response handler, because the allowed
            // IDs come from `task.GuildEmblemIdList`.
            StartCoroutine(Toolbox.NetworkManager.Connect(task, (code) =>
            {
                CreateEmblemSelection();
                InitEmblemSelection(task.GuildEmblemIdList);
                onFinish.Call();
            }, null, null, true, false, true));
        }

        private void CreateEmblemSelection()
        {
            _emblemSelection = NGUITools.AddChild(gameObject, _emblemSelectionPrefab.gameObject).GetComponent<FilteringImageSelection>();
            _emblemSelection.gameObject.SetActive(false);
        }

        private void InitEmblemSelection(List<long> guildEmblemIdList)
        {
            var resourcesManager = Toolbox.ResourcesManager;

            // Keeps only master emblems whose ID the server returned; e.g. server IDs [3, 7]
            // against master emblems 1, 3 and 7 give two items.
            var emblemList = Data.Master.EmblemMgr.GetList().Where((emblem) =>
            {
                return guildEmblemIdList.Contains(emblem._id);
            }).ToList();

            // Series are added in ascending category Id order, whatever order the dictionary holds
            // them in.
            var categoryList = Data.Master.EmblemCategoryIdDic.Values.OrderBy((category) => category.Id).ToList();

            _emblemSelection.Initialize(emblemList.Count, categoryList.Count);

            for (int i = 0, max = categoryList.Count; i < max; i++)
            {
                var category = categoryList[i];
                _emblemSelection.AddSeries(category.Id, category.Name);
            }

            for (int i = 0, max = emblemList.Count; i < max; i++)
            {
                var emblem = emblemList[i];
                // Keys are the emblem ID as a string, which OnClickChangeEmblemBtn parses back
                // with long.Parse and compares with the current emblem ID.
                var key = emblem._id.ToString();
                // `emblem` is declared inside the loop body, so each IsNew and UnsetNew lambda
                // captures its own emblem, not the last one.
                _emblemSelection.AddItem(
                    key,
                    emblem._categoryId,
                    true,
                    resourcesManager.GetAssetTypePath(key, ResourcesManager.AssetLoadPathType.Emblem_M, false),
                    resourcesManager.GetAssetTypePath(key, ResourcesManager.AssetLoadPathType.Emblem_M, true),
                    false,
                    emblem._name,
                    null,
                    () => { return emblem.IsNew; },
                    () => { Data.Master.EmblemMgr.UnsetNew(emblem._id); });
            }

            // Preselects the guild's current emblem so the picker opens on it.
            _emblemSelection.SelectItemWithKey(_guildManager.GuildInfo.DetailInfo.GuildEmblemId.ToString());
        }

        private IEnumerator ResetImageSelection()
        {
            UIManager.GetInstance().StartCoroutine(_emblemSelection.Reset());
            // Waits frame by frame until the selection reports its reset finished.
            while (_emblemSelection.IsDuringReset)
            {
                yield return null;
            }
        }

        private void UpdateGuildInfomation(Action onFinish = null)
        {
            _guildManager.UpdateGuildInfo(() =>
            {
                // Any status but JOINING shows error 4467 and returns before loading, so onFinish
                // is not called and OpenCategory's callback does not run.
                if (_guildManager.GuildInfo.GuildStatus != GuildInfo.eGUILD_STATUS.JOINING)
                {
                    ErrorDialog.Dialog.Create(4467);
                    return;
                }

                // The loading overlay stays up until the emblem has loaded and all labels and
                // buttons are set.
                UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
                StartCoroutine(LoadEmblemImage(() =>
                {
                    SetGuildInfomation();
                    SetGuildDescription();
                    SetButtonActive();
                    UIManager.GetInstance().closeInSceneCenterLoading();

                    onFinish.Call();
                }));
            });
        }

        private IEnumerator LoadEmblemImage(Action callBack = null)
        {
            var resourceList = new List<string>();

            var path = Toolbox.ResourcesManager.GetAssetTypePath(
                _guildManager.GuildInfo.DetailInfo.GuildEmblemId.ToString(),
                ResourcesManager.AssetLoadPathType.Emblem_M,
                false);
            // A path already in the list is not reloaded, so an unchanged emblem goes straight to
            // the callback.
            if (!_loadedEmblemResourceList.Contains(path))
            {
                resourceList.Add(path);
            }

            if (resourceList.Count > 0)
            {
                yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(resourceList, null, true));

                // The old emblem is unloaded only after the new one finishes loading. For example,
                // with emblem 5 loaded and 8 requested, 8 is loaded, 5 is removed, and the list
                // becomes [8].
                UnloadEmblemImage();

                _loadedEmblemResourceList.AddRange(resourceList);
            }

            callBack.Call();
        }

        private void UnloadEmblemImage()
        {
            if (_loadedEmblemResourceList.Count > 0)
            {
                Toolbox.ResourcesManager.RemoveAssetGroup(_loadedEmblemResourceList);
                _loadedEmblemResourceList.Clear();
            }
        }

        private void SetGuildInfomation()
        {
            var detailInfo = _guildManager.GuildInfo.DetailInfo;

            var path = Toolbox.ResourcesManager.GetAssetTypePath(
                detailInfo.GuildEmblemId.ToString(),
                ResourcesManager.AssetLoadPathType.Emblem_M,
                true);
            // The texture is taken from the path built with the `true` flag, while LoadEmblemImage
            // loads the path built with `false`.
            _textureEmblem.mainTexture = Toolbox.ResourcesManager.LoadObject(path, true) as Texture;
            _labelGuildName.text = detailInfo.GuildName;
            // Fills the "Guild_0005" text with current and maximum member counts as its two
            // arguments.
            _labelMemberNum.text = Data.SystemText.Get("Guild_0005", new string[] { detailInfo.MemberNum.ToString(), _guildManager.GuildInfo.Common.MaxMemberNum.ToString() });
            _labelActivity.text = detailInfo.GetActivityText();
            _labelJoinCondition.text = detailInfo.GetJoinConditionText();

            // "{0:#,0}" groups digits with the culture's separator; with commas, 123456789 becomes
            // "123,456,789", then "123 456 789", before GetUserIDHidden is applied.
            _labelGuildId.text = VideoHostingUtil.GetUserIDHidden(String.Format("{0:#,0}", _guildManager.GuildInfo.DetailInfo.GuildId).Replace(",", " "));
        }

        private void SetGuildDescription()
        {
            var detailInfo = _guildManager.GuildInfo.DetailInfo;
            _labelDescription.text = detailInfo.Description;

        }

        private void SetButtonActive()
        {
            // The copy button shows for every role; the emblem, settings and description buttons
            // show only for the leader.
            if (_guildManager.GuildInfo.OwnRole == GuildMemberInfo.RoleType.LEADER)
            {
                _btnGuildIdCopy.gameObject.SetActive(true);
                _btnSelectEmblem.gameObject.SetActive(true);
                _btnSettingGuild.gameObject.SetActive(true);
                _btnEditDiscription.gameObject.SetActive(true);
            }
            else
            {
                _btnGuildIdCopy.gameObject.SetActive(true);
                _btnSelectEmblem.gameObject.SetActive(false);
                _btnSettingGuild.gameObject.SetActive(false);
                _btnEditDiscription.gameObject.SetActive(false);
            }
        }

        private void OnClickCopyGuildIddBtn()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // Copies the raw ID digits, not the grouped and masked text shown in the label.
            NativePluginWrapper.SetStringToClipboard(_guildManager.GuildInfo.DetailInfo.GuildId.ToString());
            UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_Profile_0002"));
        }

        private void OnClickSelectEmblemBtn()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            ShowSelectEmblemDialog();
        }

        private void ShowSelectEmblemDialog()
        {
            // Cleared on each open so a flag left from an earlier dialog cannot block the reset on
            // close.
            _isChangingEmblem = false;

            var dialog = DialogBase.CreateFilteringImageSelectionDialog(
                _emblemSelection,
                "Profile_0004",
                DialogBase.Size.XL);
            dialog.onPushButton1 += () =>
            {
                OnClickChangeEmblemBtn();
            };
            dialog.OnClose += () =>
            {
                // Skipped while a change is pending; the success and error paths reselect the
                // current emblem themselves once the request ends.
                if (!_isChangingEmblem)
                {
                    OnCloseSelectEmblemDialog();
                }
            };
        }

        private void OnClickChangeEmblemBtn()
        {
            var selectedKey = _emblemSelection.GetSelectedItemKey();
            // No request is sent when nothing is selected or the selection equals the guild's
            // current emblem.
            if (!string.IsNullOrEmpty(selectedKey))
            {
                if (_guildManager.GuildInfo.DetailInfo.GuildEmblemId.ToString() != selectedKey)
                {
                    _isChangingEmblem = true;
                    var task = new GuildEmblemUpdateTask();
                    task.SetParameter(long.Parse(selectedKey));
                    StartCoroutine(Toolbox.NetworkManager.Connect(task, (code) =>
                    {
                        // The server's returned detail info replaces the cached one before the
                        // emblem is redrawn.
                        OnSccessEmblemUpdateTask(task.DetailInfo);
                    }, null, OnErrorEmblemUpdateTask, true, false, true));
                }
            }
        }

        private void OnSccessEmblemUpdateTask(GuildDetailInfo detailInfo)
        {
            _guildManager.GuildInfo.SetGuildDetailInfo(detailInfo);
            UpdateGuildEmblem();
        }

        private void OnErrorEmblemUpdateTask(int code)
        {
            // On failure the flag is cleared and the picker reverts to the still-current emblem.
            _isChangingEmblem = false;
            OnCloseSelectEmblemDialog();
        }

        private void UpdateGuildEmblem()
        {
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
            // Reuses LoadEmblemImage, so the previous emblem asset is released once the new one
            // has loaded.
            StartCoroutine(LoadEmblemImage(() =>
            {
                SetGuildInfomation();
                // The flag is cleared before the reselect, which reads the now-updated
                // `GuildEmblemId`.
                _isChangingEmblem = false;
                OnCloseSelectEmblemDialog();
                UIManager.GetInstance().closeInSceneCenterLoading();
            }));
        }

        private void OnCloseSelectEmblemDialog()
        {
            _emblemSelection.SelectItemWithKey(_guildManager.GuildInfo.DetailInfo.GuildEmblemId.ToString());
        }

        private void OnClickSettingGuildBtn()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // Passes the current detail info to the settings dialog along with callbacks for a
            // successful update or disband.
            GuildSettingDialog.Create_GuildSetting(OnSuccessUpdateTask, OnSuccessBreakupTask, _guildManager.GuildInfo.DetailInfo);
        }

        private void OnSuccessUpdateTask(GuildDetailInfo detailInfo)
        {
            UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_Profile_0005"));
            // The returned info is stored before the labels are redrawn and the GUILD_INFO
            // category menu is updated.
            _guildManager.GuildInfo.SetGuildDetailInfo(detailInfo);
            SetGuildInfomation();
            _guildManager.UpdateCategoryMenu(GuildManager.eCATEGORY.GUILD_INFO);
        }

        private void OnSuccessBreakupTask(NetworkTask.ResultCode code)
        {
            var dialog = UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_Member_0021"));
            // Guild data is refreshed only after the player closes the disband notice.
            dialog.OnClose += () =>
            {
                _guildManager.RefreshGuildInfo(null);
            };
        }

        private void OnClickEditDiscriptionBtn()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            ShowEditDiscriptionDialog();
        }

        private void ShowEditDiscriptionDialog()
        {
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.S);
            dialog.SetTitleLabel(Data.SystemText.Get("Guild_Profile_0007"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);

            var discription = Instantiate(_editDiscriptionDialogPrefab);
            dialog.SetObj(discription);
            var inputDescription = discription.GetComponent<GuildInputDescriptionDialog>();
            // Prefills the input with the current description.
            inputDescription.InputValue = _guildManager.GuildInfo.DetailInfo.Description;

            // Assigned with `=`, replacing any earlier handler, unlike the `+=` used for the
            // emblem dialog.
            dialog.onPushButton1 = () =>
            {
                UpdateDescription(inputDescription.InputValue);
            };
        }

        private void UpdateDescription(string descriptionText)
        {
            var task = new GuildUpdateDescriptionTask();
            task.SetParameter(descriptionText);

            // Only a success handler is given; no error handler is passed.
            StartCoroutine(Toolbox.NetworkManager.Connect(task, OnSccessUpdateDescriptionTask, null, null, true, false, true));

        }

        private void OnSccessUpdateDescriptionTask(NetworkTask.ResultCode code)
        {
            UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_Profile_0010"));
            // Reloads guild data to show the new description; no finish callback is needed here.
            UpdateGuildInfomation();
        }
    }
}
