/*
 * Exposes the inspector-assigned friend-add and guild-invite buttons of a room invite dialog as
 * read-only properties for other code to hook up.
 */
namespace Wizard
{
    using UnityEngine;

    public class RoomInviteGuildAndFriendDialog : MonoBehaviour
    {
        [SerializeField]
        private UIButton _friendAddButton;
        [SerializeField]
        private UIButton _guildInviteButton;

        public UIButton FriendAddButton =>
            this._friendAddButton;

        public UIButton GuildInviteButton =>
            this._guildInviteButton;
    }
}
