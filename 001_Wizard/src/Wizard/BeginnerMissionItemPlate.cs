/*
 * Renders one row of the mission list: a lazily created achievement window for the mission, plus a
 * friend action area. BeginnerMission calls Init once with the shared resource handler and the
 * apply and cancel callbacks. It then calls SetData each time the wrap content binds the plate to
 * a mission. The friend area depends on tab and friend state: on the beginner tab a non-friend
 * gets an apply button, a pending request a cancel button with the name, and a friend just the
 * name; the friend tab never shows the button.
 */
using System;
using Cute;
using UnityEngine;
using Wizard.UIFriend;

namespace Wizard {

    public class BeginnerMissionItemPlate : UIBase {
        [SerializeField] private AchievementWindowBase _missionObjOriginal;
        private AchievementWindowBase _missionObj;

        [SerializeField] private UIButton _btnFriendAction;
        [SerializeField] private UILabel _labelFriendAction;
        [SerializeField] private UILabel _labelFriendName;
        [SerializeField] private UILabel _labelClear;

        private Action _onClickFriendApply;
        private Action<BeginnerMissionData.FriendData> _onClickFriendCancel;

        private ResourceHandler _resourceHandler;

        public void Init(ResourceHandler resourceHandler, Action onClickFriendApply, Action<BeginnerMissionData.FriendData> onClickFriendCancel) {
            _resourceHandler = resourceHandler;
            _onClickFriendApply = onClickFriendApply;
            _onClickFriendCancel = onClickFriendCancel;
        }
        
        public void SetData(BeginnerMission.MissionType missionType, BeginnerMissionData.MissionData mission) {
            // The achievement window is cloned once per plate and reused on later SetData calls as
            // the plate is recycled.
            if (_missionObj == null) {
                var newObj = NGUITools.AddChild(gameObject, _missionObjOriginal.gameObject);
                newObj.SetActive(true);
                _missionObj = newObj.GetComponent<AchievementWindowBase>();
            }
            _missionObj.SetMission(mission.UserMission, _resourceHandler);
            // The window's own period label is hidden; the screen shows one shared period label
            // instead.
            _missionObj._labelMissionPeriod.gameObject.SetActive(false);
            // The progress gauge shows only for missions without friend data.
            _missionObj.SetActiveGaugeUI(mission.FriendData == null);


            SetFriendDataUI(missionType, mission.FriendData);

            _labelClear.gameObject.SetActive(mission.IsClear);
        }

        private void SetFriendDataUI(BeginnerMission.MissionType missionType, BeginnerMissionData.FriendData friendData) {
            if (friendData == null) {
                _btnFriendAction.gameObject.SetActive(false);
                _labelFriendName.gameObject.SetActive(false);
                return;
            }

            switch (missionType) {
                case BeginnerMission.MissionType.BeginnerMission:
                    SetFriendUIBeginnerMission(friendData);
                    break;
                case BeginnerMission.MissionType.FriendMission:
                    SetFriendUIFriendMission(friendData);
                    break;
                default:
                    _btnFriendAction.gameObject.SetActive(false);
                    _labelFriendName.gameObject.SetActive(false);
                    break;
            }
        }

        private void SetFriendUIBeginnerMission(BeginnerMissionData.FriendData friendData) {
            // Old handlers are cleared because the plate is reused for different missions.
            // Otherwise one click could fire callbacks bound to earlier rows.
            _btnFriendAction.onClick.Clear();

            switch (friendData.FriendState) {
                case BeginnerMissionData.FriendData.State.NotFriend:
                    _btnFriendAction.gameObject.SetActive(true);
                    _btnFriendAction.onClick.Add(new EventDelegate(() => {
                        _onClickFriendApply();
                    }));
                    _labelFriendAction.text = Data.SystemText.Get("OtherFriend_0032");
                    _labelFriendName.gameObject.SetActive(false);
                    break;
                case BeginnerMissionData.FriendData.State.ApplyeFriend:
                    _btnFriendAction.gameObject.SetActive(true);
                    _btnFriendAction.onClick.Add(new EventDelegate(() => {
                        // The captured friendData gives the cancel handler this row's ApplyId and
                        // viewer.
                        _onClickFriendCancel(friendData);
                    }));
                    _labelFriendAction.text = Data.SystemText.Get("OtherFriend_0038");
                    _labelFriendName.gameObject.SetActive(true);
                    _labelFriendName.text = Data.SystemText.Get("OtherFriend_0065", new[] { friendData.UserFriendData.name });
                    break;
                case BeginnerMissionData.FriendData.State.Friend:
                    _btnFriendAction.gameObject.SetActive(false);
                    _labelFriendName.gameObject.SetActive(true);
                    _labelFriendName.text = Data.SystemText.Get("OtherFriend_0066", new[] { friendData.UserFriendData.name });
                    break;
                default:
                    _btnFriendAction.gameObject.SetActive(false);
                    _labelFriendName.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Friend-tab rows are display only: the name label appears just for an established friend.
        /// </summary>
        private void SetFriendUIFriendMission(BeginnerMissionData.FriendData friendData) {
            _btnFriendAction.gameObject.SetActive(false);

            if (friendData.FriendState == BeginnerMissionData.FriendData.State.Friend) {
                _labelFriendName.gameObject.SetActive(true);
                _labelFriendName.text = Data.SystemText.Get("OtherFriend_0066", new[] { friendData.UserFriendData.name });
            }
            else {
                _labelFriendName.gameObject.SetActive(false);
            }
        }
    }
}
