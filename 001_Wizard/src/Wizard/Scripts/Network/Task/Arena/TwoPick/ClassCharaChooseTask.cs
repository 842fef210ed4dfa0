/*
 * Sends the class chosen for a two-pick run. On success it writes the returned class info, deck
 * info and candidate card list into the existing TwoPickInfo.
 */
using System; using System.IO; using System.Text; using System.Collections; using System.Collections.Generic; using System.Text.RegularExpressions; using System.Reflection;
using UnityEngine;
using LitJson;

using Wizard;
using Wizard.Scripts.Network.Data.TaskData.Arena;
using Wizard.Scripts.Network.Task.Arena;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
	public class ClassCharaChooseTask : BaseTask
	{
		public ClassCharaChooseTask()
		{
			type = ApiType.Type.ArenaTwoPickClassCharaChoose;
		}

		public void SetParameter(int class_id)
		{
			var param = new ArenaTwoPickClassCharaChooseTaskParam();
			// class_id is the only request field.
			param.class_id = class_id;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != 1)
			{
				return result;
			}

			JsonData data = ResponseData["data"];

			// TwoPickInfo is updated in place, so it must already exist, for example from TopTask
			// or EntryTask.
			Wizard.Data.TwoPickInfo.SetClassInfo(data["class_info"]);
			Wizard.Data.TwoPickInfo.SetDeckInfo(data["deck_info"]);
			Wizard.Data.TwoPickInfo.SetCandidateCardList(data["candidate_card_list"]);

			return result;
		}
		
		public class ArenaTwoPickClassCharaChooseTaskParam : BaseParam
		{
			public int class_id;
		}
	}
}
