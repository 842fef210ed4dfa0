/*
 * Pairs a group name with card tuples, where first is the card id used to find the loaded card and
 * second is the count shown on it.
 */
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// CardGroupDialog で表示するグループ情報
	/// </summary>
	public class CardGroupDialogCardGroup
	{
		public CardGroupDialogCardGroup(string groupName, List<Tuple<int, int>> cardInfoList)
		{
			this.GroupName = groupName;
			this.CardInfoList = cardInfoList;
		}

		public string GroupName { get; }
		public List<Tuple<int, int>> CardInfoList { get; }
	}
}
