/*
 * Holds a 2Pick entry's battle counts, filled from a LitJson object by the second constructor.
 * Unlike most data classes here, it does not derive from HeaderData.
 */
using LitJson;
using UnityEngine;

namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
    /// <summary>
    /// 2Pick入口結果格納クラス
    /// </summary>
    public class EntryResult
    {
        /// <summary>
        /// 最大対戦数
        /// </summary>
        public int maxBattleCount;

        /// <summary>
        /// 現在の対戦数
        /// </summary>
        public int currentBattleCount;

        /// <summary>
        /// 勝利回数
        /// </summary>
        public int win;

        /// <summary>
        /// 敗北数
        /// </summary>
        public int lose;

        /// <summary>
        /// チート敗北数
        /// </summary>
        public int loseCheat;

        /// <summary>
        /// Leaves every count at 0.
        /// </summary>
        public EntryResult() { }

        public EntryResult(JsonData data)
        {
            // A null object returns early, giving the same all-zero result as the parameterless
            // constructor.
            if (data == null)
            {
                return;
            }

            this.maxBattleCount = data["max_battle_count"].ToInt();
            this.currentBattleCount = data["current_battle_count"].ToInt();
            this.win = data["win"].ToInt();
            this.lose = data["lose"].ToInt();
            this.loseCheat = data["lose_cheat"].ToInt();
        }
    }
}
