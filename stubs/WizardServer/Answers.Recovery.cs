// Stand-in for the game's server (not rebuilt): the recovery of a network battle that a player was
// cut off from. The load tells that viewer there is one (battle_recovery_status 1), and the recovery's
// parameters (and a recovery given up, which the client then retires from) are the real-time
// server's running battle (BattleRoom.RecoveryParams); with none, the plain empty answer.
using System;
using System.Collections.Generic;
using LitJson;

namespace WizardServer
{
    public static partial class Answers
    {
        static readonly Dictionary<string, Func<JsonData, JsonData, JsonData>> recoveryRows = new Dictionary<string, Func<JsonData, JsonData, JsonData>>
        {
            ["battle/get_recovery_params"] = RecoveryParams,
            ["battle/abort_recovery"] = RecoveryParams,
        };

        static int RecoveryStatus(int viewerId)
        {
            return BattleRoom.OfDropped(viewerId) != null ? 1 : 0;
        }

        static JsonData RecoveryParams(JsonData request, JsonData headers)
        {
            int viewerId = (int)headers["viewer_id"];
            return BattleRoom.OfDropped(viewerId)?.RecoveryParams(viewerId) ?? JsonMapper.ToObject("{}");
        }
    }
}
