/*
 * Drives the shared UdpThread through a start and quit lifecycle, greeting the peer once the
 * listener is running and saying goodbye before the sockets shut.
 */
namespace YDMTGA
{
    public class MTGA
    {
        // Singleton
        private static MTGA _instance;
        private MTGA() {
            
        }

        public static MTGA GetIns()
        {
            if (_instance == null)
            {
                _instance = new MTGA();
            }
            return _instance;
        }

        public void OnStart()
        {
            YDTool.Log("On Start");
            UdpThread.GetIns().Start();
            // 上面初始化完以后，才能保证收的消息可以被接受
            UdpThread.GetIns().SendMsg("hello mtga!");
        }

        public void OnQuit()
        {
            YDTool.Log("On Quit");
            // This must come before Stop, because Stop closes and nulls the sender and SendMsg
            // then skips sending without error.
            UdpThread.GetIns().SendMsg("bye mtga!");
            UdpThread.GetIns().Stop();
        }
    }
}
