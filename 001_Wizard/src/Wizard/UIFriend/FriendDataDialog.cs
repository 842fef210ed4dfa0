/*
 * Dialog form of the player display: adds explanatory text looked up by the given text key and
 * sets the name again after the base call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.UIFriend
{
	public class FriendDataDialog : FriendDataBase
	{
		[SerializeField] protected UILabel ExplanatoryText;

		public void SetPlayerData(
			List<string> in_LoadList,
			Friend.PlayerData in_PlayerData,
			string in_StrExplantory)
		{
			base.SetPlayerData(in_PlayerData, in_LoadList);

			FriendName.text = in_PlayerData.Name;
			ExplanatoryText.SetWrapText(Data.SystemText.Get(in_StrExplantory));
		}
	}
}
