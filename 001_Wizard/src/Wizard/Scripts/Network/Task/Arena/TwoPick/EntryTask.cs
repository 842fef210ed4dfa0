/*
 * Enters a two-pick run. SetParameter sends the consume item type. SetResponseParams, an override
 * of the base hook, builds new TwoPickEntry and TwoPickInfo objects from the response data.
 */
using System; using System.IO; using System.Text; using System.Collections; using System.Collections.Generic; using System.Text.RegularExpressions; using System.Reflection;
using UnityEngine;
using LitJson;

using Wizard;
using Wizard.Scripts.Network.Data.TaskData.Arena;
using Wizard.Scripts.Network.Task.Arena;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
	public class EntryTask : ArenaEntryTaskBase
	{
		public EntryTask()
		{
			type = ApiType.Type.ArenaTwoPickEntry;
		}

		public override void SetParameter(int consumeItemType)
		{
			var param = new ArenaTwoPickPrepareTaskParam();
			param.consume_item_type = consumeItemType;
			Params = param;
		}

		protected override void SetResponseParams(JsonData data)
		{
			// Both objects are built from the same JSON, so they describe the same entry.
			Wizard.Data.TwoPickEntry = new Entry(data);
			Wizard.Data.TwoPickInfo = new TwoPickInfo(data);
		}
		
		public class ArenaTwoPickPrepareTaskParam : BaseParam
		{
			public int consume_item_type;
		}
	}
}
