/*
 * Fetches battle recovery data and restores shared state from it. BattleRecoveryInfo is always
 * rebuilt. Two-pick info, arena data and the colosseum round are set only when their keys are
 * present, and the sealed my-page data is applied last.
 */
using System; using System.IO; using System.Text; using System.Collections; using System.Collections.Generic; using System.Text.RegularExpressions; using System.Reflection;
using UnityEngine;
using LitJson;

using Cute;

using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard
{
    public class RecoveryTask : BaseTask
    {
		public RecoveryTask()
		{
			type = ApiType.Type.BattleRecovery;
		}

		public void SetParameter()
		{
			var param = new RecoveryTaskParam();
			Params = param;
		}

		protected override int Parse()
		{
			var result = base.Parse();
			if (result != 1)
			{
				return result;
			}

			JsonData data = ResponseData["data"];

			// Built from the whole data object on every successful parse.
			Data.BattleRecoveryInfo = new BattleRecoveryInfo(data);

			// 2pick情報に割り当て
            if (data.Keys.Contains("twoPickInfo"))
            {
                Data.TwoPickInfo = new Wizard.Scripts.Network.Data.TaskData.Arena.TwoPickInfo(data["twoPickInfo"]);
            }
            // コロシアム情報に割り当て
			if (data.Keys.Contains("arenaInfo"))
			{
			    // The free-entry flag is copied out because ArenaData is about to be replaced. It
			    // is restored onto the new object, or set to false if there was no earlier object.
			    bool isFreeEntry = false;
			    if (Data.ArenaData != null)
			    {
			        isFreeEntry = Data.ArenaData.ColosseumData.IsFreeEntry;
    			}
    			
				Data.ArenaData = new ArenaData(data["arenaInfo"]);
    			Data.ArenaData.ColosseumData.IsFreeEntry = isFreeEntry;
			}
			// コロシアムのラウンドIDは直に利用するのでArenaデータに関わらず処理
            if (data.Keys.Contains("round_id"))
            {
                // A round_id also marks both the colosseum period and the round period as active.
                Data.ArenaData.ColosseumData.Round = (ArenaColosseum.eRound)data["round_id"].ToInt();
                Data.ArenaData.ColosseumData.IsColosseumPeriod = true;
                Data.ArenaData.ColosseumData.IsRoundPeriod = true;
            }

            // マイページ情報の割り当て
            Data.ArenaData.SetSealedMyPageResponseData(data);

            return result;
		}

		public class RecoveryTaskParam : BaseParam
		{}
    }
}
