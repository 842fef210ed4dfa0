/*
 * Starts the client-info trace log send and becomes finished when its callback runs; it never
 * cancels.
 */
namespace Wizard.Title
{
    public class TraceLogSender : ITitleProc
    {
        public bool IsFinished { private set; get; }
        public bool IsCanceled { get { return false; } }

        public void Start()
        {
            LocalLog.SendClientInfoTraceLog(() =>
            {
                IsFinished = true;
            });
        }
    }
}
