/*
 * Drives the friend screen's category tabs. Each button callback records the chosen category on
 * the shared Friend component, moves the cursor onto the pressed button and recolours the tab
 * labels. It then shows that category's player list, fetching it from the server only when
 * isGetServerData reports it is not loaded yet, and otherwise calling the matching Friend setter
 * directly. FriendCategoryMenuInit picks the starting tab from the pending-request count, and
 * WaitApplyNumberUpdate keeps that count's badge current.
 */
using Cute;
using UnityEngine;

namespace Wizard.UIFriend
{
    using static Cute.Toolbox;
    public class FriendCategoryMenu : MonoBehaviour
    {
        [SerializeField]
        private Friend FriendScript;

        [SerializeField]
        protected GameObject MenuCursor;

        [SerializeField]
        protected GameObject InitButton;

        [SerializeField]
        protected GameObject[] ButtonObject = new GameObject[System.Enum.GetValues(typeof(Friend.CATEGORY)).Length];

        [SerializeField]
        private UISprite PopSprite;

        [SerializeField]
        private UILabel PopLabel;

        private const int POP_SPRITE_WIDTH = 29;
        private const int POP_SPRITE_WIDTH_OFFSET = 20;
        /// <summary>
        /// Pending counts above this cap are shown as "99+" on the badge.
        /// </summary>
        private const int WAIT_POP_MAX = 99;

        public void FriendCategoryMenuInit()
        {
            // 承認待ち件数を最新の状態にする
            WaitApplyNumberUpdate();

            // 初期表示押下部 (承認待ち件数が0件ならフレンドリスト、1件以上なら承認待ちリスト)
            if (FriendScript.WaitApplyNumber != 0)
            {
                // ChoiceCategory is set before any fetch starts, so the cursor placement and
                // SetButtonColor at the end of this method already see the new tab even while the
                // request is still running.
                FriendScript.ChoiceCategory = Friend.CATEGORY.APPLY_RECEIVED;
                if (FriendScript.isGetServerData(Friend.CATEGORY.APPLY_RECEIVED) == false)
                {
                    var apply = new ReceiveFriendApplyInfoTask();
                    apply.SetParameter();
                    // The completion lambda ignores the result code. It stores the mission
                    // schedule the task returned before building the received-request list.
                    StartCoroutine(NetworkManager.Connect(apply, code =>
                        {
                            FriendScript.SetMissionPeriod(apply.MissionSchedule);
                            FriendScript.SetApplyRecivedPlayerList();
                        }));
                }
                else
                {
                    FriendScript.SetApplyRecivedPlayerList();
                }
            }
            else
            {
                FriendScript.ChoiceCategory = Friend.CATEGORY.FRIEND;
                if (FriendScript.isGetServerData(Friend.CATEGORY.FRIEND) == false)
                {
                    var task = new FriendInfoTask();
                    task.SetParameter();
                    StartCoroutine(NetworkManager.Connect(task, FriendScript.SetFriendPlayerList));
                }
                else
                {
                    // The data is already loaded, so the setter is called directly with Success,
                    // just as a finished request would call it.
                    FriendScript.SetFriendPlayerList(NetworkTask.ResultCode.Success);
                }
            }

            // Picks the button by category index rather than by UIButton.current, because no
            // button was pressed here. The zero local position centres the cursor on its new
            // parent.
            MenuCursor.transform.parent = ButtonObject[(int)FriendScript.ChoiceCategory].transform;
            MenuCursor.transform.localPosition = Vector3.zero;

            SetButtonColor();
        }

        /// <summary>
        /// フレンドリストボタンコールバック
        /// </summary>
        public void FriendButtonCallBack()
        {
            // This must come before ClickCommon, because SetButtonColor reads ChoiceCategory to
            // decide which label stays bright.
            FriendScript.ChoiceCategory = Friend.CATEGORY.FRIEND;
            ClickCommon();
            if (FriendScript.isGetServerData(Friend.CATEGORY.FRIEND) == false)
            {
                var task = new FriendInfoTask();
                task.SetParameter();
                StartCoroutine(NetworkManager.Connect(task, FriendScript.SetFriendPlayerList));
            }
            else
            {
                FriendScript.SetFriendPlayerList(NetworkTask.ResultCode.Success);
            }
        }

        /// <summary>
        /// 申請中ボタンコールバック
        /// </summary>
        public void ApplyButtonCallBack()
        {
            FriendScript.ChoiceCategory = Friend.CATEGORY.APPLY_OUT;
            ClickCommon();

            if (FriendScript.isGetServerData(Friend.CATEGORY.APPLY_OUT) == false)
            {
                var task = new SendFriendApplyInfoTask();
                task.SetParameter();
                // The lambda captures task so that it can read MissionSchedule once the connection
                // finishes. The result code is not checked before the list is rebuilt.
                StartCoroutine(NetworkManager.Connect(task, code =>
                    {
                        FriendScript.SetMissionPeriod(task.MissionSchedule);
                        FriendScript.SetApplyPlayerList();
                    }));
            }
            else
            {
                FriendScript.SetApplyPlayerList();
            }
        }

        /// <summary>
        /// 承認待ちボタンコールバック
        /// </summary>
        public void ApplyReceivedButtonCallBack()
        {
            FriendScript.ChoiceCategory = Friend.CATEGORY.APPLY_RECEIVED;
            ClickCommon();

            if (FriendScript.isGetServerData(Friend.CATEGORY.APPLY_RECEIVED) == false)
            {
                var task = new ReceiveFriendApplyInfoTask();
                task.SetParameter();
                StartCoroutine(NetworkManager.Connect(task, code =>
                    {
                        FriendScript.SetMissionPeriod(task.MissionSchedule);
                        FriendScript.SetApplyRecivedPlayerList();
                    }));
            }
            else
            {
                FriendScript.SetApplyRecivedPlayerList();
            }
        }

        /// <summary>
        /// 戦闘ボタンコールバック
        /// </summary>
        public void BattleButtonCallBack()
        {
            FriendScript.ChoiceCategory = Friend.CATEGORY.BATTLE_PLAYER;
            ClickCommon();

            if (FriendScript.isGetServerData(Friend.CATEGORY.BATTLE_PLAYER) == false)
            {
                var task = new PlayedTogetherInfoTask();
                task.SetParameter();
                StartCoroutine(NetworkManager.Connect(task, FriendScript.SetBattlePlayerList));
            }
            else
            {
                FriendScript.SetBattlePlayerList(NetworkTask.ResultCode.Success);
            }
        }

        /// <summary>
        /// プレイヤー検索ボタンコールバック
        /// </summary>
        public void SearchButtonCallBack()
        {
            FriendScript.ChoiceCategory = Friend.CATEGORY.SEARCH;
            // Search loads nothing from the server. It only refreshes the search objects before
            // the shared click handling.
            FriendScript.SearchObjectUpdate();
            ClickCommon();
        }

        /// <summary>
        /// Plays the decide sound and reparents the cursor onto UIButton.current. This only works
        /// inside a button click callback, where that property refers to the pressed button.
        /// </summary>
        protected void ClickCommon()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            MenuCursor.transform.parent = UIButton.current.transform;
            MenuCursor.transform.localPosition = Vector3.zero;

            SetButtonColor();
        }

        public void SetButtonColor()
        {
            // Every label under the selected category's button gets the normal colour, and every
            // label under the other buttons gets the dimmed B0B0B0 colour.
            for (int i = 0; i < ButtonObject.Length; i++)
            {
                var buttonLabel = ButtonObject[i].GetComponentsInChildren<UILabel>();
                if (i == (int)FriendScript.ChoiceCategory)
                {
                    foreach (var label in buttonLabel)
                    {
                        label.color = LabelDefine.TEXT_COLOR_NORMAL;
                    }
                }
                else
                {
                    foreach (var label in buttonLabel)
                    {
                        label.color = LabelDefine.TEXT_COLOR_B0B0B0;
                    }
                }
            }

            // Runs after the loop, so the badge label ends up in the normal colour even if the
            // loop dimmed it as a child of an unselected button.
            PopLabel.color = LabelDefine.TEXT_COLOR_NORMAL;
        }

        public void WaitApplyNumberUpdate()
        {
            // With zero pending requests the badge sprite and label are hidden. Any other value,
            // including a negative one, is shown.
            if (FriendScript.WaitApplyNumber == 0)
            {
                PopSprite.gameObject.SetActive(false);
                PopLabel.gameObject.SetActive(false);
            }
            else
            {
                PopSprite.gameObject.SetActive(true);
                PopLabel.gameObject.SetActive(true);
                var waitApply = FriendScript.WaitApplyNumber;
                string num;
                // For example, 150 pending gives "99+", and 42 gives "42".
                if (waitApply > WAIT_POP_MAX)
                {
                    num = WAIT_POP_MAX + "+";
                }
                else
                {
                    num = waitApply + "";
                }

                PopLabel.text = num;
            }
        }
    }
}
