/*
 * Battle and matching flags from a matching request, read as integers from battle_state and
 * matching_state. The parameterless constructor leaves both at 0.
 */
namespace Wizard.Scripts.Network.Data.TaskData.Battle
{
    /**
     * マッチングリクエストレスポンス
     */
    public class DoMatchingResponse
    {
        /** バトル状態 バトルしているかどうか 1:バトル中 0:バトル中ではない */
        public int battleState;
        /** マッチング状態 マッチング中かどうか 1:マッチング中 0:マッチング中ではない */
        public int matchingState;

        public DoMatchingResponse()
        {
        }

        public DoMatchingResponse(LitJson.JsonData data)
        {
            battleState = data["battle_state"].ToInt();
            matchingState = data["matching_state"].ToInt();
        }
    }
}
