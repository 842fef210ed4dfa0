/*
 * Submits a serial code entered on the my page screen. Parse returns the base result without
 * reading any response data.
 */
using LitJson;
using UnityEngine;

namespace Wizard
{
    public class MyPageCodeInputTask : BaseTask
    {
        public MyPageCodeInputTask()
        {
            type = ApiType.Type.MyPageCodeInput;
        }

        public void SetParameter(string inCode)
        {
            var param = new MyPageCodeInputTaskParam();
            param.serial_code = inCode;
            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != (int) ApiType.ResultType.Success) return result;
            return result;
        }
        
        public class MyPageCodeInputTaskParam : BaseParam
        {
            public string serial_code;
        }
    }
}
