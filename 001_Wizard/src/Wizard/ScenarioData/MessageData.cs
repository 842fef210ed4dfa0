/*
 * Immutable record of one message: the position where the speaker's name is shown, the name and
 * the character id.
 */
using UnityEngine;

namespace Wizard.ScenarioData
{
	public class MessageData
	{
		#region Properties



		public ScenarioFormat.NAME_DISP_POS Pos
		{
			get;
			private set;
		}

		public string Name
		{
			get;
			private set;
		}

		public string CharaId
		{
			get;
			private set;
		}



		#endregion



		#region Public Methods



		public MessageData(ScenarioFormat.NAME_DISP_POS pos, string name, string charaId)
		{
			Pos = pos;
			Name = name;
			CharaId = charaId;
		}

		#endregion
	}
}
