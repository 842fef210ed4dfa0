/*
 * Wraps a JSON array into a list of ItemAcquireHistory entries, one per element, in array order.
 */
using LitJson;
using Wizard.Scripts.Network.Data.TableData;
using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData
{
	public class ItemAcquireHistoryInfo
	{
		/// <summary>
		/// Leaves Histories null. Only the JSON constructor creates the list, which stays empty for
		/// an empty array.
		/// </summary>
		public ItemAcquireHistoryInfo()
		{
		}

		public ItemAcquireHistoryInfo(JsonData data)
		{
			Histories = new List<ItemAcquireHistory>();
			for(int i = 0; i < data.Count; ++i)
			{
				var his = new ItemAcquireHistory(data[i]);
				Histories.Add(his);
			}
		}

		public List<ItemAcquireHistory> Histories{ get; private set; }
	}
}
