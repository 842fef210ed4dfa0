/*
 * HeaderData subtype that carries only a room ID and a RoomConnectController rule value.
 */
using LitJson;
using Wizard.RoomMatch;

/// <summary>
/// フレンド対戦申込、承認
/// </summary>
public class InviteFriendBattle : HeaderData
{
	public InviteFriendBattle()
	{
	}

	public string RoomId { get; set; }

	public RoomConnectController.eRule Rule { get; set; }
}
