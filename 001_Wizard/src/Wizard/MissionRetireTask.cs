/*
 * Retires the mission with the given id. On success, it replaces the cached mission info with the
 * one in the response.
 */
namespace Wizard
{
    public class MissionRetireTask : BaseTask
    {
        public MissionRetireTask()
        {
            type = ApiType.Type.MissionRetire;
        }

        /// <summary>
        /// The id is sent as given, with no check here.
        /// </summary>
        public void SetParameter(int id)
        {
            var param = new MissionRetireTaskParam();
            param.id = id;
            Params = param;
        }
        
        protected override int Parse()
        {
            int result = base.Parse();
            if (result != (int) ApiType.ResultType.Success) return result;
            
            // ミッション情報の更新
            Data.MissionInfo.data = new MissionInfoDetail(ResponseData["data"]);

            return result;
        }
        
        public class MissionRetireTaskParam : BaseParam
        {
            public int id;
        }
    }
}
