using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// Log output of the AI scripts' parsers.
    /// </summary>
    public static class DebugTool
    {
        public static void Log(string message)
        {
            Debug.Log(message);
        }

        public static void LogError(string message)
        {
            Debug.LogError(message);
        }
    }
}
