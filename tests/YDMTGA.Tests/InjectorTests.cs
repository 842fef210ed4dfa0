/*
 * Checks the plug-in's UDP channel from outside: the test binds the outgoing port to play the
 * companion, sends datagrams to the incoming port and captures console output. Each test starts
 * the channel through AkInitializer_Initialize and stops it through
 * AudioManager_OnApplicationQuit, then confirms the incoming port is released.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Xunit;
using YDMTGA;

namespace YDMTGA.Tests
{
    // The plug-in's singletons live for the whole process: these tests run one at a time, each
    // starting from a fresh channel, as a host that starts and quits once.
    [Collection("MTGA")]
    public class InjectorTests : IDisposable
    {
        /// <summary>
        /// Bound to the port the plug-in sends to, so everything it sends arrives here.
        /// </summary>
        private readonly UdpClient companion = new UdpClient(new IPEndPoint(IPAddress.Loopback, UdpThread.UDP_MTGA_OUT));
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter console = Console.Out;

        public InjectorTests()
        {
            // A 5-second timeout makes a missing message fail the test instead of hanging it.
            companion.Client.ReceiveTimeout = 5000;
            // Clears the static singleton field so the test does not reuse the channel of an
            // earlier one.
            typeof(UdpThread).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Printed datagrams are caught here; Dispose puts the real console back.
            Console.SetOut(output);
        }

        public void Dispose()
        {
            Console.SetOut(console);
            companion.Close();
        }

        private string Receive()
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            return Encoding.UTF8.GetString(companion.Receive(ref from));
        }

        private static void SendToPlugin(string text)
        {
            using (var client = new UdpClient())
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                client.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, UdpThread.UDP_MTGA_IN));
            }
        }

        // The receiving thread closes its socket once it has seen the wake-up: the port is free again.
        private static bool PortFreed(int tries = 100)
        {
            // At the default of 100 tries, 50 ms apart, the wait lasts up to about 5 seconds.
            for (int i = 0; i < tries; i++)
            {
                try
                {
                    new UdpClient(new IPEndPoint(IPAddress.Loopback, UdpThread.UDP_MTGA_IN)).Close();
                    return true;
                }
                catch (SocketException)
                {
                    Thread.Sleep(50);
                }
            }
            return false;
        }

        private string WaitForOutput(string text)
        {
            // Polls for up to about 5 seconds and returns the output either way, so the caller's
            // assertion reports what was printed.
            for (int i = 0; i < 100 && !output.ToString().Contains(text); i++)
            {
                Thread.Sleep(50);
            }
            return output.ToString();
        }

        [Fact]
        public void StartSendsHelloAndListens()
        {
            MTGAInjector.AkInitializer_Initialize("1.0");
            Assert.Equal("hello mtga!", Receive());
            // A single bind attempt fails while the plug-in still listens on the port.
            Assert.False(PortFreed(1));
            MTGAInjector.AudioManager_OnApplicationQuit();
            Assert.True(PortFreed());
        }

        [Fact]
        public void ReceivedDatagramsArePrintedButNotTheWakeUp()
        {
            MTGAInjector.AkInitializer_Initialize("1.0");
            Receive();
            SendToPlugin("Stop");
            SendToPlugin("deck ready");
            Assert.Contains("deck ready", WaitForOutput("deck ready"));
            MTGAInjector.AudioManager_OnApplicationQuit();
            Assert.True(PortFreed());
            // Only the second datagram was printed, once, with one newline; "Stop" left nothing in
            // the output.
            Assert.Equal("deck ready" + Environment.NewLine, output.ToString());
        }

        [Fact]
        public void QuitSendsByeStopsTheThreadAndDropsLaterMessages()
        {
            MTGAInjector.AkInitializer_Initialize("1.0");
            Receive();
            MTGAInjector.AudioManager_OnApplicationQuit();
            Assert.Equal("bye mtga!", Receive());
            Assert.True(PortFreed());
            UdpThread.GetIns().SendMsg("after quit");
            // Shortened so the expected timeout comes quickly; the exception shows nothing was
            // sent after quit.
            companion.Client.ReceiveTimeout = 300;
            Assert.Throws<SocketException>(() => Receive());
        }
    }
}
