/*
 * Sends the class choice for a two-pick open room, using the draft or plain API according to the
 * constructor flag. SetParameter passes class_id, and a successful Parse stores the candidate
 * cards in Data.RoomTwoPickInfo.
 */
using LitJson;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard
{
    public class OpenRoom2PickBattleSelectClassTask : BaseTask
    {
        public OpenRoom2PickBattleSelectClassTask(bool isTwoPickDraft)
        {
            if(isTwoPickDraft)
            {
                this.type = ApiType.Type.OpenRoom2PickDraftBattleSelectClass;
            }
            else
            {
                this.type = ApiType.Type.OpenRoom2PickBattleSelectClass;
            }
        }

        public void SetParameter(int class_id)
        {
            var param = new OpenRoom2PickBattleSelectClassTaskParam();
            param.class_id = class_id;

            this.Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != ApiResponse.SUCCESS)
            {
                return result;
            }

            var data = ResponseData["data"];

            // Unlike the card-pick task, this reads candidate_card_list without checking that it
            // exists, so every success response must include it.
            Data.RoomTwoPickInfo.candidateCardInfo = new CandidateCardInfo(data["candidate_card_list"]);

            return result;
        }

        public class OpenRoom2PickBattleSelectClassTaskParam : BaseParam
        {
            public int class_id;
        }
    }
}
