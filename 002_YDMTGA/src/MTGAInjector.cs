/*
 * Static hooks that forward a start event and a quit event to the MTGA singleton; the version
 * string passed at start is ignored.
 */
namespace YDMTGA
{
    public class MTGAInjector
    {
        // Singleton
        private static MTGAInjector _instance;
        private MTGAInjector() {}

        public static MTGAInjector GetIns()
        {
            if (_instance == null)
            {
                _instance = new MTGAInjector();
            }
            return _instance;
        }

        // 注入到这个方法 MTGA.AkInitializer.Initialize(ver);
        public static void AkInitializer_Initialize(string ver)
        {
            // The first call here also creates UdpThread, which binds receive port 31003.
            MTGA.GetIns().OnStart();

        }

        //注入到这个方法
        public static void AudioManager_OnApplicationQuit()
        {
            MTGA.GetIns().OnQuit();
        }
    }
}
