/*
 * Uploads locally recorded trace logs. The constructor maps the log type to one of three API
 * types, and the SetParameter overload chosen decides the parameter shape; the two-argument form
 * adds last_log. Parse adds nothing beyond the base result code.
 */
using Wizard;
using LitJson;

namespace Wizard
{
    public class SendTraceLogTask : BaseTask
    {
        public class SendTraceLogParam : BaseParam
        {
            public string log;
        }

        public class SendAllTraceLogParam : SendTraceLogParam
        {
           public string last_log;
        }

        /// <summary>
        /// A log type outside the three handled cases leaves type unassigned by this constructor.
        /// </summary>
        public SendTraceLogTask(LocalLog.TRACELOG_TYPE logType)
        {
            switch (logType)
            {
                case LocalLog.TRACELOG_TYPE.TRACE_ALL_LOG:
                    this.type = ApiType.Type.SendAllTraceLog;
                    break;

                case LocalLog.TRACELOG_TYPE.TRACE_LOG:
                    this.type = ApiType.Type.SendTraceLog;
                    break;

                case LocalLog.TRACELOG_TYPE.TRACE_LAST_LOG:
                    this.type = ApiType.Type.SendLastTraceLog;
                    break;
            }
        }

        /// <summary>
        /// ログ送信
        /// </summary>
        public void SetParameter(string log)
        {
            SendTraceLogParam param = new SendTraceLogParam();
            param.log = log;

            this.Params = param;
        }

        /// <summary>
        /// ログ全送信
        /// </summary>
        public void SetParameter(string log, string last_log)
        {
            // Nothing here ties this overload to TRACE_ALL_LOG; the caller must pair the overload
            // with the log type.
            SendAllTraceLogParam param = new SendAllTraceLogParam();
            param.log = log;
            param.last_log = last_log;

            this.Params = param;
        }

        /// <summary>
        /// データの解析時に呼ばれる
        /// </summary>
        protected override int Parse()
        {
            // Both paths return the same code, so this override behaves like the base Parse.
            int errorCode = base.Parse();
            if (errorCode != 1)
            {
                return errorCode;
            }
            return errorCode;
        }
    }
}
