/*
 * Starts two-pick deck creation in an open room, using the draft or plain API according to the
 * constructor flag. The request has no fields, and a successful Parse stores the class IDs offered
 * by the server in the shared Data.RoomTwoPickInfo.
 */
using LitJson;

namespace Wizard
{
    public class OpenRoom2PickBattleBeginDeckCreateTask : BaseTask
    {
        public OpenRoom2PickBattleBeginDeckCreateTask(bool isTwoPickDraft)
        {
            if(isTwoPickDraft)
            {
                this.type = ApiType.Type.OpenRoom2PickDraftBattleBeginCreateDeck;
            }
            else
            {
                this.type = ApiType.Type.OpenRoom2PickBattleBeginCreateDeck;
            }

        }

        public void SetParameter()
		{
			var param = new OpenRoom2PickBattleBeginDeckCreateParam();

			this.Params = param;
		}

        protected override int Parse()
        {
            int result = base.Parse();

            if (result != ApiResponse.SUCCESS)
            {
                return result;
            }
            var data = ResponseData["data"]["candidate_class_ids"];

            // The array is rebuilt at the response's length, which replaces any earlier
            // candidates; an empty list gives an empty array.
            Data.RoomTwoPickInfo.candidateClassIds = new int[data.Count];

            for (int i = 0; i < data.Count; ++i)
            {
                var val = data[i].ToInt();
                Data.RoomTwoPickInfo.candidateClassIds[i] = val;
            }

            return result;
        }


        public class OpenRoom2PickBattleBeginDeckCreateParam : BaseParam
        {
        }
    }
}
