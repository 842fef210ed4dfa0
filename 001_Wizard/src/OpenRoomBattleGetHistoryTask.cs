/*
 * Open-room version of the history request: SetParameter puts only the room ID into Params, and
 * the base class does the sending and parsing.
 */
using Wizard;

public class OpenRoomBattleGetHistoryTask : RoomBattleGetHistoryTaskBase 
{
    public OpenRoomBattleGetHistoryTask()
    {
        this.type = ApiType.Type.OpenRoomMultiGetHistory;
    }

    public void SetParameter(string roomID)
    {
        var param = new OpenRoomBattleGetHistoryTaskParam();
        param.room_id = roomID;

        this.Params = param;
    }

    public class OpenRoomBattleGetHistoryTaskParam : Wizard.BaseParam
    {
        public string room_id;
    }
}
