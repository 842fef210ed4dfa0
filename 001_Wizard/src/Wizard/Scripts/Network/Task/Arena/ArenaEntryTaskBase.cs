/*
 * Base for arena entry requests. GetTaskInstance maps a mode to a concrete task. On a successful
 * parse, the base updates owned goods from reward_list before handing the response's data object
 * to the subclass.
 */
using LitJson;

using Wizard.Scripts.Network.Task.Arena.TwoPick;

namespace Wizard.Scripts.Network.Task.Arena
{
	public abstract class ArenaEntryTaskBase : BaseTask
	{
		/// <summary>
		/// 消費アイテムの種類: consume_item_type, numbered as ArenaData.eARENA_PAY.
		/// </summary>
		public enum eConsumeItemType
		{
			/// <summary>
			/// The following members count up from here, so Rupy is 2, Crystal 3 and Free 4.
			/// </summary>
			Ticket = 1,
			Rupy,
			Crystal,
			Free,
		}

		public static ArenaEntryTaskBase GetTaskInstance(int mode)
		{
			ArenaEntryTaskBase instance = null;
			switch(mode)
			{
				// Only mode 1 is mapped, to the two-pick entry task; any other mode returns null.
				case 1:
					instance = new Wizard.Scripts.Network.Task.Arena.TwoPick.EntryTask();
					break;
			}
			return instance;
		}

		public abstract void SetParameter(int consumeItemType);

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != 1)
			{
				return result;
			}
			
			// The goods update runs before SetResponseParams, and only when the base result is 1.
			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(jsonDataList: base.ResponseData["data"]["reward_list"]);
			SetResponseParams(data: base.ResponseData["data"]);
			
			return result;
		}
		
		protected abstract void SetResponseParams(JsonData data);
	}
}
