/*
 * Fetches, for a parent gacha id, what gacha points can be exchanged for, grouped by class. Parse
 * builds a dictionary with one list per ClanType from ALL up to CLASS_COUNT, and fills each list
 * with GachaPointExchangeInfo objects made from the keyed entries of that class's element in
 * gacha_point_rewards.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.SpotCardExchange
{
	/// <summary>
	/// 交換リスト取得API
	/// </summary>
	public class GachaPointExchangeInfoTask : BaseTask
	{
		public Dictionary<CardBasePrm.ClanType, List<GachaPointExchangeInfo>> ExchangeableRewardListInClassDict { get; private set; } //ポイント交換可能リスト、クラス別

		private const int CLASS_COUNT = 9;

		public GachaPointExchangeInfoTask() : base()
		{
			type = ApiType.Type.GachaPointInfo;
		}

		public void SetParameter(int parentGachaId)
		{
			var param = new GachaPointExchangeInfoTaskParam();
			param.parent_gacha_id = parentGachaId;
			Params = param;
		}

		protected override int Parse()
		{
			int response = base.Parse();
			if (response != (int)eResponse.DATA_OK)
			{
				return response;
			}

			JsonData d = ResponseData["data"];

			// クラス別の交換可能リストを作成
			ExchangeableRewardListInClassDict = new Dictionary<CardBasePrm.ClanType, List<GachaPointExchangeInfo>>();

			// The enum's integer value doubles as the array index, so a class whose value is 3
			// reads gacha_point_rewards[3]; the loop stops once the value reaches CLASS_COUNT.
			for (var classId = CardBasePrm.ClanType.ALL; (int)classId < CLASS_COUNT; classId++)
			{
				// Every class gets its list before the empty check, so an empty entry still leaves
				// an empty list in the dictionary.
				ExchangeableRewardListInClassDict[classId] = new List<GachaPointExchangeInfo>();
				var exchangeablesInClass = d["gacha_point_rewards"][(int)classId];
				if (exchangeablesInClass.Count == 0)
				{
					continue;
				}

				// Each entry's key is passed on to GachaPointExchangeInfo together with its value
				// and class.
				var exchangeableKeys = new List<string>(exchangeablesInClass.Keys);

				for (var index = 0; index < exchangeableKeys.Count; index++)
				{
					var exchangeableIndex = exchangeableKeys[index];

					var exchangeable = new GachaPointExchangeInfo(exchangeablesInClass[exchangeableIndex], exchangeableIndex, classId);
					ExchangeableRewardListInClassDict[classId].Add(exchangeable);
				}
			}

			return response;
		}
		public class GachaPointExchangeInfoTaskParam : BaseParam
		{
			public int parent_gacha_id;
		}
	}
}
