/*
 * Sends a card pick for a two-pick open room, using the draft or plain API according to the
 * constructor flag. SetParameter passes the chosen card_set_id. On success, Parse replaces the
 * shared Data.RoomTwoPickInfo deck with deck_info and, when the response has them, the candidate
 * cards as well.
 */
using LitJson;
using UnityEngine;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard
{
    public class OpenRoom2PickBattleSelectCardTask : BaseTask
    {
        public OpenRoom2PickBattleSelectCardTask(bool isTwoPickDraft)
        {
            if (isTwoPickDraft)
            {
                this.type = ApiType.Type.OpenRoom2PickDraftBattleSelectCard;
            }
            else
            {
                this.type = ApiType.Type.OpenRoom2PickBattleSelectCard;
            }
        }

        public void SetParameter(int selectedId)
        {
            var param = new OpenRoom2PickBattleSelectCardTaskParam(selectedId);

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

            Data.RoomTwoPickInfo.deckData = new Deck(data["deck_info"]);

            // candidate_card_list is optional; without it the earlier candidateCardInfo stays as
            // it was and is not cleared.
            if (data.Keys.Contains("candidate_card_list"))
            {
                Data.RoomTwoPickInfo.candidateCardInfo = new CandidateCardInfo(data["candidate_card_list"]);
            }

            return result;
        }

        public class OpenRoom2PickBattleSelectCardTaskParam : BaseParam
        {
            public int card_set_id;

            /// <summary>
            /// card_set_id is set only in the constructor, so each pick needs a new parameter
            /// object.
            /// </summary>
            public OpenRoom2PickBattleSelectCardTaskParam(int id)
            {
                this.card_set_id = id;
            }
        }
    }
}
