/*
 * Holds one application period with its id, announcement, begin and end times, parsed from a
 * LitJson object or reset to defaults when none is given.
 */
using System;
using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.TotalBpReward
{
    /// <summary>
    /// 執行委員会応募期間
    /// </summary>
    public class Period
    {
        // ID
        public int id;

        // 結果発表日
        public DateTime announceTime;
        
        // 開始日時
        public DateTime beginTime;

        // 終了日時
        public DateTime endTime;

        public Period(JsonData data = null)
        {
            if (data == null)
            {
                // Initialize sets id to 0 and each time to DateTime.MinValue, the same values the
                // fields already default to.
                this.Initialize();
                return;
            }
	        
            this.id = data["id"].ToInt();
            // DateTime.Parse throws FormatException on unreadable time text.
            this.announceTime = System.DateTime.Parse(data["announce_time"].ToString());
            this.beginTime = System.DateTime.Parse(data["begin_time"].ToString());
            this.endTime = System.DateTime.Parse(data["end_time"].ToString());
        }

        private void Initialize()
        {
            this.id = 0;
            this.announceTime = new DateTime();
            this.beginTime = new DateTime();
            this.endTime = new DateTime();
        }
    }
}
