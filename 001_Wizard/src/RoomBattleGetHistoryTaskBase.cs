/*
 * Stores both players' per-round results from a room battle history response into
 * Data.InitializeRoomBattle, using OpenRoomInitilizeRoomBattle.GetResultMap. The base result code
 * is returned, but it does not stop the maps from being written.
 */
using Wizard;
using LitJson;

public class RoomBattleGetHistoryTaskBase : Wizard.BaseTask
{
    /// <summary>
	/// データの解析.
	/// </summary>
	protected override int Parse()
    {
        int error_code = base.Parse();

        JsonData data = this.ResponseData["data"];

        Wizard.Data.InitializeRoomBattle.MyResultMap = Wizard.OpenRoomInitilizeRoomBattle.GetResultMap(data, "my_battle_result");
        Wizard.Data.InitializeRoomBattle.OppoResultMap = Wizard.OpenRoomInitilizeRoomBattle.GetResultMap(data, "opponent_battle_result");

        return error_code;
    }
}
