/*
 * Parses the beginner mission schedule response into read-only properties. It reads the schedule
 * id and time window first, then the beginner mission data, then the friend mission data. All
 * properties are set only after the base Parse reports success, so after a failed request they
 * keep their earlier values.
 */
using System;
using LitJson;

namespace Wizard
{
    public class BeginnerMissionInfoTask : BaseTask
    {
        public BeginnerMissionInfoTask()
        {
            type = ApiType.Type.BeginnerMissionInfo;
        }

        public int Id { get; private set; }
        public DateTime BeginTime { get; private set; }
        public DateTime EndTime { get; private set; }
        public BeginnerMissionData BeginnerMissionInfo { get; private set; }
        public BeginnerMissionData FriendMissionInfo { get; private set; }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != (int) ApiType.ResultType.Success) return result;

            var rootData = ResponseData["data"];
            
            ParseSchedule(rootData);
            ParseBeginnerMission(rootData);
            ParseFriendMission(rootData);

            return result;
        }

        private void ParseSchedule(JsonData data)
        {
            var schedule = data["schedule"];
            this.Id = schedule["id"].ToInt();
            // TryParse does not throw on a bad or missing time string; it leaves the out value as
            // DateTime.MinValue. A malformed begin_time or end_time therefore ends up as MinValue.
            DateTime.TryParse(schedule["begin_time"].ToString(), out DateTime beginTime);
            this.BeginTime = beginTime;
            DateTime.TryParse(schedule["end_time"].ToString(), out DateTime endTime);
            this.EndTime = endTime;
        }

        private void ParseBeginnerMission(JsonData data)
        {
            // キーが存在しない or 全終了の時はNULLになる仕様
            if (!data.Keys.Contains("beginner_mission_info")) return;

            var beginnerMission = new BeginnerMissionData(data["beginner_mission_info"]);

            this.BeginnerMissionInfo = beginnerMission;
        }

        private void ParseFriendMission(JsonData data)
        {
            // Unlike the beginner section, no Keys check is made here, so friend_mission_info is
            // expected in every successful response.
            var friendMission = new BeginnerMissionData(data["friend_mission_info"]);

            this.FriendMissionInfo = friendMission;
        }
    }
}
