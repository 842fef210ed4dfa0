/*
 * Fills one guild member's row in the member-management dialog and wires its three action buttons.
 * SetMemberInfo puts the member's emblem, rank, degree and country textures, name and role text
 * into the widgets. SetSubleaderNum shows a count against a maximum through a formatted system
 * text. Each button setup clears the button's onClick list before adding one delegate, so calling
 * a setup again replaces the handler instead of adding a second one.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard
{
    public class GuildManageMemberDialog : MonoBehaviour
    {
        [SerializeField]
        private UITexture _textureEmblem;

        [SerializeField]
        private UITexture _textureCountry;

        [SerializeField]
        private UITexture _textureRank;

        [SerializeField]
        private UITexture _textureDegree;

        [SerializeField]
        private UILabel _labelName;

        [SerializeField]
        private UILabel _labelRole;

        [SerializeField]
        private UIButton _btnRemoveMember;

        [SerializeField]
        private UILabel _labelSubleaderNum;

        [SerializeField]
        private UIButton _btnAppointLeader;

        [SerializeField]
        private UIButton _btnAppointSubLeader;

        [SerializeField]
        private UILabel _labelAppointSubLeaderBtn;

        // ギルドアカウント情報とメンバーの状態のセット
        public void SetMemberInfo(Scripts.Network.Data.TaskData.Guild.GuildMemberInfo memberInfo)
        {
            // User data first, then role; the two steps write to different widgets, so their order
            // does not change the result.
            SetUserData(memberInfo.UserData);
            SetMemberRole(memberInfo);
        }

        // サブリーダー人数のセット
        public void SetSubleaderNum(int num, int maxNum)
        {
            // Both numbers go into the Guild_0005 system text as strings, e.g. num 2 and maxNum 3
            // fill that template with "2" and "3".
            _labelSubleaderNum.text = Data.SystemText.Get("Guild_0005", num.ToString(), maxNum.ToString());
        }

        // キックボタンのセットアップ
        public void SetRemoveButton(Action onClickRemove)
        {
            // Clearing first keeps exactly one handler, so setting this up again for another
            // member replaces the earlier callback rather than firing both.
            _btnRemoveMember.onClick.Clear();
            _btnRemoveMember.onClick.Add(
                new EventDelegate(() =>
                {
                    onClickRemove.Call();
                })
            );
        }

        // ギルドリーダー譲渡ボタンのセットアップ
        public void SetAppointLeaderButton(Action onClickAppointLeader)
        {
            _btnAppointLeader.onClick.Clear();
            _btnAppointLeader.onClick.Add(
                new EventDelegate(() =>
                {
                    onClickAppointLeader.Call();
                })
            );
        }

        // サブリーダー追加/削除のセットアップ
        public void SetAppointSubLeaderButton(string labelText, bool isDisable, Action onClickAppointSubLeader)
        {
            _labelAppointSubLeaderBtn.text = labelText;
            // Greying does not touch the click handler: the delegate below is still registered
            // when isDisable is true, and the label text is set either way.
            UIManager.SetObjectToGrey(_btnAppointSubLeader.gameObject, isDisable);
            _btnAppointSubLeader.onClick.Clear();
            _btnAppointSubLeader.onClick.Add(
                new EventDelegate(() =>
                {
                    onClickAppointSubLeader.Call();
                })
            );
        }

        // ギルドアカウント情報のセット
        private void SetUserData(GuildUserInfo userData)
        {
            _textureEmblem.mainTexture = userData.GetUserEmblemTexture();
            _textureRank.mainTexture = userData.GetUserRankTexture();
            _textureDegree.mainTexture = userData.GetUserDegreeTexture();
            _textureCountry.mainTexture = userData.GetUserCountryTexture();

            _labelName.text = userData.Name;
        }

        // メンバーの状態のセット
        private void SetMemberRole(Scripts.Network.Data.TaskData.Guild.GuildMemberInfo memberInfo)
        {
            _labelRole.text = memberInfo.GetRoleText();
        }
    }
}
