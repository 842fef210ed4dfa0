/*
 * Sends the InformationDetail request with an empty parameter object: SetParameter puts it in
 * Params, and Parse adds no reading of its own to the base parse.
 */
using System;
using LitJson;

namespace Wizard
{
    public class InformationDetailTask : BaseTask
    {
        public class InformationDetailTaskParam : BaseParam
        {
        }

        public InformationDetailTask()
        {
            this.type = ApiType.Type.InformationDetail;
        }

        public void SetParameter()
        {
            InformationDetailTaskParam param = new InformationDetailTaskParam();

            this.Params = param;
        }

        protected override int Parse()
        {
            var ret = base.Parse();

            // No response fields are read here, and the code from base.Parse is returned unchanged
            // on both paths.
            if (ret != RESULT_OK)
            {
                return ret;
            }

            return ret;
        }
    }
}
