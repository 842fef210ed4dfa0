/*
 * Maps one LitJson object to a battle point reward row: the reward, the points needed to reach it,
 * and its claim state as a StatusList value.
 */
using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.TotalBpReward
{
    /// <summary>
    /// 到達バトルポイント報酬テーブルデータ
    /// </summary>
    public class Reward
    {
        //ID rewardUserGoodsId はサーバリクエスト用にUserGoodsから生成した時点でのIDクラス
        //port.getRewardStatusListのリクエストで使用
        public int id;

        // 報酬タイプ
        public int rewardType;

        // 報酬数
        public int rewardNumber;

        // 到達バトルポイント
        public int requireNumber;

        // 報酬ステータスアイテムのID
        public long RewardUserGoodsId { get; set; }

        // アチーブメントの受け取り状態
        public enum StatusList
        {
            NotAcheived = 0,    // 未到達
            NotReceived = 1,    // 未受取
            Received = 2        // 受け取り済み
        }
        public StatusList status;

        public Reward(JsonData data)
        {
            this.id = data["id"].ToInt();
            // The server key is reward_detail_id, not a name matching the property.
            this.RewardUserGoodsId = data["reward_detail_id"].ToLong();
            this.rewardType = data["reward_type"].ToInt();
            this.rewardNumber = data["reward_number"].ToInt();
            this.requireNumber = data["require_number"].ToInt();
            // Casting an int to an enum does not check its range, so a status of 5 is kept as an
            // unnamed value.
            this.status = (StatusList)data["status"].ToInt();
        }
    }
}
