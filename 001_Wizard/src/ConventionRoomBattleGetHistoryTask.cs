/*
 * Builds the request for the convention room history API. SetParameter puts the room ID and the
 * convention ID, sent as tournament_id, into Params, and the inherited history logic sends it.
 */
using Wizard;

public class ConventionRoomBattleGetHistoryTask : RoomBattleGetHistoryTaskBase 
{
    public ConventionRoomBattleGetHistoryTask()
    {
        this.type = ApiType.Type.ConventionRoomGetHistory;
    }

    public void SetParameter(string roomID, string conventionId)
    {
        var param = new ConventionRoomBattleGetHistoryTaskParam();
        param.room_id = roomID;
        param.tournament_id = conventionId;

        this.Params = param;
    }

    public class ConventionRoomBattleGetHistoryTaskParam : Wizard.BaseParam
    {
        public string room_id;
        public string tournament_id;
    }
}
