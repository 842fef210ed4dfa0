/*
 * Sends the player's mission receive setting, passing the enum as its integer value. There is no
 * Parse override, so the response is handled only by the base task.
 */
namespace Wizard
{
    public class MissionChangeReceiveSettingTask : BaseTask
    {
        public MissionChangeReceiveSettingTask()
        {
            type = ApiType.Type.MissionChangeReceiveSetting;
        }
        
        public void SetParameter(MissionInfoDetail.eMissionReceiveType missionReceiveType)
        {
            var param = new MissionChangeReceiveSettingTaskParam();
            param.mission_receive_type = (int) missionReceiveType;
            Params = param;
        }
        
        public class MissionChangeReceiveSettingTaskParam : BaseParam
        {
            public int mission_receive_type;
        }
    }
}
