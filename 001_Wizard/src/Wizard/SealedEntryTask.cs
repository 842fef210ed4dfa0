/*
 * Pays for a sealed entry with the given pay type. On success it updates held goods, entry info
 * and class info on the shared SealedData, all from the same data object.
 */
using LitJson;

namespace Wizard
{
	/// <summary>
	/// 封印戦 / エントリー
	/// </summary>
	public class SealedEntryTask : BaseTask
	{
		public SealedEntryTask(ArenaData.eARENA_PAY payType)
		{
			type = ApiType.Type.ArenaSealedEntry;
			// Params is built in the constructor, so there is no separate parameter step.
			Params = new Param((int)payType);
		}

		protected override int Parse()
		{
			int status = base.Parse();
			if( status != 1 ) return status;

			JsonData data                   = ResponseData["data"];
			SealedData sealedData           = Data.ArenaData.SealedData;
			
			sealedData.UpdateHaveUserGoodsNum(data);
			sealedData.SetEntryInfo(data);
			sealedData.SetClassInfo(data);
			return status;
		}

		public class Param : BaseParam
		{
			public int consume_item_type;

			public Param(int consumeItemType)
			{
				consume_item_type = consumeItemType;
			}
		}
	}
}
