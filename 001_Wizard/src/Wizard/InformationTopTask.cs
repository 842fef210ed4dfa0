/*
 * Sends the InformationTop request with an empty parameter object: SetParameter puts it in Params,
 * and Parse passes back the base result without reading the reply.
 */
using System;
using LitJson;

namespace Wizard
{
    public class InformationTopTask : BaseTask
    {
        public class InformationTopTaskParam : BaseParam
        {
        }

        public InformationTopTask()
        {
            this.type = ApiType.Type.InformationTop;
        }

        public void SetParameter()
        {
            InformationTopTaskParam param = new InformationTopTaskParam();

            this.Params = param;
        }

        protected override int Parse()
        {
            var ret = base.Parse();

            // Nothing beyond the base checks is read, so RESULT_OK here means only that base.Parse
            // succeeded.
            if (ret != RESULT_OK)
            {
                return ret;
            }

            return ret;
        }
    }
}
