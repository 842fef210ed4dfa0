/*
 * Shows one friend row in a room invite list: after the base class fills in the player data, it
 * toggles the guild and friend markers to match that player.
 */
using UnityEngine;
using Wizard.UIFriend;

public class RoomInviteFriendColum : FriendDataBase
{
	[SerializeField]
	public UIButton ButtonObject;

	[SerializeField]
	private UISprite _guildIcon;

	[SerializeField]
	private UISprite _friendIcon;

	[SerializeField]
	private UILabel ButtonLabel;

	[SerializeField]
	public GameObject UnderLineObject;

	protected int EmblemId;

	protected int DegreeId;

	protected int RankId;

	public override void SetPlayerData(Friend.PlayerData inPlayerData, System.Collections.Generic.List<string> inLoadList)
	{
		base.SetPlayerData(inPlayerData, inLoadList);
		// Either marker may be left unassigned in the prefab; a null one is skipped.
		if (_guildIcon != null)
		{
			_guildIcon.gameObject.SetActive(inPlayerData.IsSameGuildMember);
		}
		if (_friendIcon != null)
		{
			_friendIcon.gameObject.SetActive(inPlayerData.isFriend);
		}
	}
}
