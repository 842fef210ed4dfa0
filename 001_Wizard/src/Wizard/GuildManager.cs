/*
 * Drives the guild screen: it fetches the player's guild state from the server, builds the side
 * menu of categories that state allows, and swaps category panels in the main area. Init builds
 * one lazily instantiated panel wrapper per category and then calls RefreshGuildInfo, which
 * fetches GuildInfo and opens chat for a joined player or guild search otherwise. Menu clicks and
 * UpdateCategoryMenu both go through ChangeCategory. ChangeCategory readies the old panel and
 * opens the new one off-screen; once the new panel reports it is open, it closes the old one and
 * records _currentCategory. GuildInfo must be loaded before any menu or notification method runs,
 * since each of them reads its status.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard
{
    public class GuildManager : MonoBehaviour
    {
        /// <summary>
        /// NONE is the starting value of _currentCategory and has no panel; GetCategoryView returns
        /// null for it.
        /// </summary>
        public enum eCATEGORY
        {
            CHAT, //チャット
            GUILD_INFO, //ギルド情報
            GUILD_MEMBER, //ギルドメンバー
            GUILD_SEARCH, //ギルド検索
            GUILD_ID_SEARCH, //ギルドID検索
            APPLY_RECEIVED, //申請受信
            APPLY_OUT, //申請中
            INVITE, //招待管理
            INVITE_RECEIVED, //ギルドへの招待
            NONE
        }

        // カテゴリー表示のビュー
        private class CategoryView
        {
            // X座標で見えない場所
            private static readonly Vector3 CATEGORY_VIEW_OUTER_POSITION = new Vector3(2000f, 0f, 0f);

            // 表示ビュー
            private GuildCategoryBase view;

            // プレハブ
            private GuildCategoryBase prefab;

            /// <summary>
            /// Stores the prefab only; no panel exists until the first Open, and after that the
            /// wrapper keeps and reuses that one instance.
            /// </summary>
            public CategoryView(GuildCategoryBase _prefab)
            {
                prefab = _prefab;
            }

            public void Open(GameObject rootObj, GuildManager guildManager, Action onOpenCallback)
            {
                if (view == null)
                {
                    // Instantiated once under rootObj and given the manager; later opens
                    // reactivate this same instance instead of creating another.
                    GameObject addView = NGUITools.AddChild(rootObj, prefab.gameObject);
                    view = addView.GetComponent<GuildCategoryBase>();
                    view.SetGuildManager(guildManager);
                }

                // X座標で見えない場所へ
                PutOutDisplay();
                view.gameObject.SetActive(true);

                // The panel is activated while parked at x 2000 so it can load out of sight; only
                // OpenCategory's completion callback moves it to the origin, and then the caller's
                // callback runs.
                view.OpenCategory(() =>
                {
                    // 表示して開いたCB
                    PullInDisplay();
                    onOpenCallback.Call();
                });
            }

            public void ReadyClose()
            {
                if (view == null)
                {
                    return;
                }

                // Only forwards the call; it neither hides nor moves the panel, so the panel stays
                // on screen until Close.
                view.ReadyCloseCategory();
            }

            public void Close()
            {
                if (view == null)
                {
                    return;
                }

                // X座標で見えない場所へ
                PutOutDisplay();

                // The panel is moved off-screen before CloseCategory and deactivation, so it is
                // out of view while it does its own closing work.
                view.CloseCategory();
                view.gameObject.SetActive(false);
            }

            // X座標で見えない場所へ
            private void PutOutDisplay()
            {
                if (view == null)
                {
                    return;
                }
                view.transform.localPosition = CATEGORY_VIEW_OUTER_POSITION;
            }

            // 表示可能位置へ
            private void PullInDisplay()
            {
                if (view == null)
                {
                    return;
                }

                view.transform.localPosition = Vector3.zero;
            }
        }

        [SerializeField]
        private GuildCategoryMenu _categoryMenu;

        [SerializeField]
        private GameObject _mainMenu;

        // カテゴリー表示パレハブ
        [SerializeField]
        private GuildChat _prefabGuildChat;

        [SerializeField]
        private GuildInfomation _prefabGuildInfomation;

        [SerializeField]
        private GuildMember _prefabGuildMember;

        [SerializeField]
        private GuildSearch _prefabGuildSearch;

        [SerializeField]
        private GuildIdSearch _prefabGuildIdSearch;

        [SerializeField]
        private GuildApply _prefabGuildApply;

        [SerializeField]
        private GuildRequested _prefabGuildRequested;

        [SerializeField]
        private GuildInvite _prefabGuildInvite;

        [SerializeField]
        private GuildReceiveInvitation _prefabGuildReceiveInvitation;

        // 入場用のカテゴリー表示
        private Dictionary<eCATEGORY, CategoryView> _tableCategoryView;

        // ギルド情報
        public Scripts.Network.Data.TaskData.Guild.GuildInfo GuildInfo { get; private set; }

        // 現在のカテゴリー
        private eCATEGORY _currentCategory = eCATEGORY.NONE;

        // ギルド情報を取得し、表示更新
        public void Init(Action callBack)
        {
            // カテゴリー毎にDictionary初期化
            _tableCategoryView = new Dictionary<eCATEGORY, CategoryView>();
            // One wrapper per category except NONE; APPLY_RECEIVED maps to the requested-list
            // prefab and APPLY_OUT to the apply prefab.
            _tableCategoryView.Add(eCATEGORY.CHAT, new CategoryView(_prefabGuildChat));
            _tableCategoryView.Add(eCATEGORY.GUILD_INFO, new CategoryView(_prefabGuildInfomation));
            _tableCategoryView.Add(eCATEGORY.GUILD_MEMBER, new CategoryView(_prefabGuildMember));
            _tableCategoryView.Add(eCATEGORY.GUILD_SEARCH, new CategoryView(_prefabGuildSearch));
            _tableCategoryView.Add(eCATEGORY.GUILD_ID_SEARCH, new CategoryView(_prefabGuildIdSearch));
            _tableCategoryView.Add(eCATEGORY.APPLY_RECEIVED, new CategoryView(_prefabGuildRequested));
            _tableCategoryView.Add(eCATEGORY.APPLY_OUT, new CategoryView(_prefabGuildApply));
            _tableCategoryView.Add(eCATEGORY.INVITE, new CategoryView(_prefabGuildInvite));
            _tableCategoryView.Add(eCATEGORY.INVITE_RECEIVED, new CategoryView(_prefabGuildReceiveInvitation));

            // On the first call _currentCategory is NONE and the default category is always in the
            // menu, so a panel opens and callBack fires once it has opened.
            RefreshGuildInfo(callBack);
        }

        // カテゴリーメニューを閉じる時の終了処理など
        public void Close()
        {
            // Closes only the current panel, running ReadyClose and then Close back to back; with
            // NONE nothing has opened yet, so this returns early.
            var categoryView = GetCategoryView(_currentCategory);
            if (categoryView == null)
            {
                return;
            }

            categoryView.ReadyClose();
            categoryView.Close();
        }

        // 外部から呼ばれる場合は、更新完了のコールバックを受け取る
        public void RefreshGuildInfo(Action onOpenFinCallBack = null)
        {
            UpdateGuildInfo(() =>
            {
                // The default target depends on the fresh status: JOINING opens CHAT and any other
                // status opens GUILD_SEARCH. If that category is already current, nothing reopens
                // and onOpenFinCallBack is not invoked.
                UpdateCategoryMenu((GuildInfo.GuildStatus == Scripts.Network.Data.TaskData.Guild.GuildInfo.eGUILD_STATUS.JOINING) ? eCATEGORY.CHAT : eCATEGORY.GUILD_SEARCH, onOpenFinCallBack);
            });
        }

        // ギルド情報の更新
        public void UpdateGuildInfo(Action callbackOnSuccess)
        {
            // 通信用タスク
            var task = new Scripts.Network.Data.TaskData.Guild.GuildInfoTask();
            StartCoroutine(Toolbox.NetworkManager.Connect(task, (code) =>
            {
                // GuildInfo is replaced only inside this completion handler, so readers see the
                // old value until the request's callback runs.
                GuildInfo = task.GuildInfoData;
                callbackOnSuccess.Call();
            }));
        }

        // カテゴリーメニューの表示更新
        public void UpdateCategoryMenu(eCATEGORY category, Action onOpenFinCallBack = null)
        {
            List<eCATEGORY> menuCatrgory = new List<eCATEGORY>();

            // Joined players get chat, info and members, plus invite management and received
            // applications depending on authority. Everyone else gets search, received
            // invitations, sent applications and ID search. Example: a SUB_LEADER whose guild
            // condition is not APPROVAL and who has 0 requests gets CHAT, GUILD_INFO,
            // GUILD_MEMBER, INVITE.
            if (GuildInfo.GuildStatus == Scripts.Network.Data.TaskData.Guild.GuildInfo.eGUILD_STATUS.JOINING)
            {
                menuCatrgory.Add(eCATEGORY.CHAT);
                menuCatrgory.Add(eCATEGORY.GUILD_INFO);
                menuCatrgory.Add(eCATEGORY.GUILD_MEMBER);

                if (IsOpenInviteMenu())
                {
                    menuCatrgory.Add(eCATEGORY.INVITE);
                }

                if (IsOpenApprovalMenu())
                {
                    menuCatrgory.Add(eCATEGORY.APPLY_RECEIVED);
                }
            }
            else
            {
                menuCatrgory.Add(eCATEGORY.GUILD_SEARCH);
                menuCatrgory.Add(eCATEGORY.INVITE_RECEIVED);
                menuCatrgory.Add(eCATEGORY.APPLY_OUT);
                menuCatrgory.Add(eCATEGORY.GUILD_ID_SEARCH);
            }

            // The list order here is the menu order, and the notification position below is an
            // index into this list.
            _categoryMenu.Init(menuCatrgory, OnSelectCategory);

            if (GuildInfo.GuildStatus == Scripts.Network.Data.TaskData.Guild.GuildInfo.eGUILD_STATUS.JOINING)
            {
                // The badge sits on the received-applications entry. When that entry was left out,
                // IndexOf yields -1, and in that same case UpdateApplyNotificationNum sets the
                // count to 0.
                _categoryMenu.SetNotificationPosition(menuCatrgory.IndexOf(eCATEGORY.APPLY_RECEIVED));
                UpdateApplyNotificationNum(GuildInfo.JoinRequestCount);
            }
            else
            {
                _categoryMenu.SetNotificationPosition(menuCatrgory.IndexOf(eCATEGORY.INVITE_RECEIVED));
                UpdateInvitedNotificationNum(GuildInfo.InvitedCount);
            }

            // メニューに存在しないカテゴリーの場合は、初期カテゴリーに変更
            if (menuCatrgory.IndexOf(category) < 0)
            {
                // Example: a joined player asking for GUILD_SEARCH, which is not in their list, is
                // sent to CHAT instead.
                category = (GuildInfo.GuildStatus == Scripts.Network.Data.TaskData.Guild.GuildInfo.eGUILD_STATUS.JOINING) ? eCATEGORY.CHAT : eCATEGORY.GUILD_SEARCH;
            }

            // 現在のカテゴリーと同じでなければ、変更
            if (category != _currentCategory)
            {
                // Skipped when the target is already shown, so a refresh that keeps the same
                // category neither reopens it nor moves the cursor.
                ChangeCategory(category, onOpenFinCallBack);
                _categoryMenu.SetMenuCursorPosition(category);
            }
        }

        // チャットカテゴリーに戻る
        public void UpdateCategoryMenuDefault(Action onOpenFinCallBack = null)
        {
            if (GuildInfo.GuildStatus == Scripts.Network.Data.TaskData.Guild.GuildInfo.eGUILD_STATUS.JOINING)
            {
                UpdateCategoryMenu(eCATEGORY.CHAT, onOpenFinCallBack);
            }
            else
            {
                UpdateCategoryMenu(eCATEGORY.GUILD_SEARCH, onOpenFinCallBack);
            }
        }

        // 受信した参加申請の通知数更新
        public void UpdateApplyNotificationNum(int applyNum)
        {
            // Application counts show only for joined members who have the approval menu; every
            // other case forces 0.
            if (GuildInfo.GuildStatus != Scripts.Network.Data.TaskData.Guild.GuildInfo.eGUILD_STATUS.JOINING)
            {
                _categoryMenu.SetNotificationNum(0);
                return;
            }

            if (IsOpenApprovalMenu())
            {
                _categoryMenu.SetNotificationNum(applyNum);
            }
            else
            {
                _categoryMenu.SetNotificationNum(0);
            }
        }

        // 受信した招待の通知数更新
        public void UpdateInvitedNotificationNum(int invitedNum)
        {
            // The reverse of the application badge: invitations are counted only while the player
            // is not in a guild.
            if (GuildInfo.GuildStatus == Scripts.Network.Data.TaskData.Guild.GuildInfo.eGUILD_STATUS.JOINING)
            {
                _categoryMenu.SetNotificationNum(0);
                return;
            }

            _categoryMenu.SetNotificationNum(invitedNum);
        }

        // カテゴリー変更視
        private void OnSelectCategory(eCATEGORY category)
        {
            // Reselecting the current category is ignored, so a panel that is already shown is not
            // reopened.
            if (_currentCategory == category)
            {
                return;
            }

            ChangeCategory(category);
        }

        // カテゴリー変更
        private void ChangeCategory(eCATEGORY category, Action onOpenFinCallBack = null)
        {
            // The previous view is captured before opening, so the closure closes that view even
            // though _currentCategory is overwritten inside it.
            var currentView = GetCategoryView(_currentCategory);
            if (currentView != null)
            {
                // カテゴリーメニューを閉じる前に行いたい始末処理
                currentView.ReadyClose();
            }

            // The old panel stays visible while the new one opens off-screen. The swap, the
            // current-category update, the first-visit tips and the callback all wait until the
            // open finishes.
            GetCategoryView(category).Open(_mainMenu, this, () =>
            {
                // カテゴリー閉じる処理
                if (currentView != null)
                {
                    currentView.Close();
                }
                _currentCategory = category;
                
                //ギルド初回のチップスはオープン後実行する
                CheckFirstGuildTips(category);
                
                // オープンしたので処理完了のコールバック
                onOpenFinCallBack.Call();
            });
        }

        // カテゴリー表示のビューを取得
        private CategoryView GetCategoryView(eCATEGORY category)
        {
            if (category == eCATEGORY.NONE)
            {
                return null;
            }
            
            CategoryView view = null;
            _tableCategoryView.TryGetValue(category, out view);

            return view;
        }

        // 各カテゴリーの初回のチップスを開く処理
        private void CheckFirstGuildTips(eCATEGORY category)
        {
            // Only the two default landing categories trigger tips, CHAT for joined players and
            // GUILD_SEARCH otherwise; other categories do nothing.
            switch (category)
            {
                case eCATEGORY.CHAT:
                    UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.GuildJoining);
                    break;
                case eCATEGORY.GUILD_SEARCH:
                    UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.GuildNotJoining);
                    break;
            }
        }

        // 権利持ち判定
        private bool HasAuthorityInviteAndApproval() {
            // Leader and sub-leader get the same rights here; any other role gets neither menu.
            return (GuildInfo.OwnRole == Scripts.Network.Data.TaskData.Guild.GuildMemberInfo.RoleType.LEADER)
                   ||
                   (GuildInfo.OwnRole == Scripts.Network.Data.TaskData.Guild.GuildMemberInfo.RoleType.SUB_LEADER);
        }

        // 招待管理メニューを開くか
        private bool IsOpenInviteMenu()
        {
            return HasAuthorityInviteAndApproval();
        }

        // 申請管理メニューを開くか
        private bool IsOpenApprovalMenu()
        {
            if (!HasAuthorityInviteAndApproval())
            {
                return false;
            }

            // With authority, the menu shows when the guild requires approval, or when requests
            // are still pending under another condition, e.g. a condition other than APPROVAL with
            // JoinRequestCount 2 keeps it visible.
            return (GuildInfo.DetailInfo.JoinCondition == Scripts.Network.Data.TaskData.Guild.GuildDetailInfo.JoinConditionType.APPROVAL || GuildInfo.JoinRequestCount > 0);
        }
    }
}
