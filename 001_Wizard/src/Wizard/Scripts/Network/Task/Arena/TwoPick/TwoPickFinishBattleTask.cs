/*
 * Sends the two-pick battle finish request and fills a new arena Finish object through the shared
 * finish processing.
 */
using System;

using LitJson;

using Wizard.Scripts.Network.Task.Arena;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
    public class TwoPickFinishBattleTask : FinishTaskBase
    {
        public TwoPickFinishBattleTask()
        {
            type = ApiType.Type.ArenaTwoPickFinishBattle;
        }

        override protected int Parse()
        {
            int result = base.Parse();

            if (IsEffectiveErrorCode(result))
            {
                return result;
            }

            if (!IsResponseDataExist(ResponseData)) return result;

            // The object is replaced before processing, so the shared processing writes into the
            // data member of this new object.
            Wizard.Data.ArenaBattleFinish = new Wizard.Scripts.Network.Data.TaskData.Arena.Finish();
            new BattleFinishResponsProcessing().Processing(ResponseData, Wizard.Data.ArenaBattleFinish.data);

            return result;
        }
    }
}
