/*
 * Exchanges UTF-8 text over loopback UDP: messages go out to port 31002, and a background thread
 * listens on port 31003 and prints each datagram. Stop wakes the blocked listener with a "Stop"
 * datagram, after which the thread closes its socket and clears itself.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace YDMTGA
{
    public class UdpThread
    {
        public static int UDP_MTGA_IN = 31003;
        public static int UDP_MTGA_OUT = 31002;

        // 单例
        private static UdpThread _instance = null;

        private IPEndPoint _ip = new IPEndPoint(IPAddress.Loopback, UDP_MTGA_OUT);

        private UdpClient _sender;
        private UdpClient _receiver;
        private Thread _thread;

        private bool running = false;

        private UdpThread()
        {
            _sender = new UdpClient();
            _receiver = new UdpClient(UDP_MTGA_IN);
        }

        public static UdpThread GetIns()
        {
            if (_instance == null)
            {
                _instance = new UdpThread();
            }
            return _instance;
        }

        public void Start()
        {
            // Set before the thread starts so that Run's loop does not exit on its first check.
            running = true;

            if (_thread == null)
            {
                _thread = new Thread(new ThreadStart(Run));
                _thread.Start();
            }
        }

        public void Stop()
        {
            // Cleared first so that, once the stop datagram wakes Receive, the loop exits instead
            // of waiting again.
            running = false;
            // 终结服务器接收消息
            SendStopMsg();
            // 终结客户端发送消息
            _sender.Close();
            _sender = null;
        }


        private void SendStopMsg()
        {
            byte[] stopBytes = Encoding.UTF8.GetBytes("Stop");
            _sender.Send(stopBytes, stopBytes.Length, new IPEndPoint(IPAddress.Loopback, UDP_MTGA_IN));
        }

        private void Run()
        {
            while (running)
            {
                IPEndPoint addr = new IPEndPoint(IPAddress.Loopback, 0);
                // This blocks until a datagram arrives; the "Stop" text only wakes the loop and is
                // not printed.
                byte[] buffer = _receiver.Receive(ref addr);
                string s = Encoding.UTF8.GetString(buffer);
                if (s != "Stop")
                {
                    Console.WriteLine(s);
                }
            }

            _receiver.Close();
            _receiver = null;
            _thread = null;

        }

        public void SendMsg(string msg)
        {
            var bytes = Encoding.UTF8.GetBytes(msg);
            // After Stop the sender is null, so later messages are dropped.
            if (_sender != null)
            {
                _sender.Send(bytes, bytes.Length, _ip);
            }
        }
    }
}
