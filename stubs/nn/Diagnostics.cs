// Stand-in for the platform SDK's diagnostics (nn.debug.FatalErrorLog, nn.diag.AssertMessage) that
// the skill condition check calls on a condition it no longer supports. This machine has no such
// SDK: both write the message to the engine's error log and go on.
using UnityEngine;

/// <summary>The result codes the fatal error log is written with.</summary>
public enum ResultCode
{
    SYSTEM_FAILED_LOADING,
}

namespace nn.debug
{
    public static class FatalErrorLog
    {
        /// <summary>Logs the code and message; the localized text key is logged beside them.</summary>
        public static void Write(ResultCode code, string message, object localizeData)
        {
            Debug.LogError(code + ": " + message + " (" + localizeData + ")");
        }
    }
}

namespace nn.diag
{
    public static class AssertMessage
    {
        public static void Always(string message)
        {
            Debug.LogError(message);
        }
    }
}
