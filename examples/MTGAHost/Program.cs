// Does the host game's part for the YDMTGA plug-in and no more: the game calls the first entry
// point from its start-up and the second from its quit. Here the quit comes with a line on
// standard input (or its end).
using System;
using YDMTGA;

namespace MTGAHost
{
    public static class Program
    {
        public static void Main()
        {
            MTGAInjector.AkInitializer_Initialize("1.0");
            Console.ReadLine();
            MTGAInjector.AudioManager_OnApplicationQuit();
        }
    }
}
