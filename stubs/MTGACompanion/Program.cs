// Stand-in for the companion program that the YDMTGA plug-in talks to over UDP on loopback (the
// real one can't be had). It prints each datagram that arrives on 127.0.0.1:31002 and sends each
// line typed on its standard input as one datagram to 127.0.0.1:31003.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MTGACompanion
{
    public static class Program
    {
        public static void Main()
        {
            var receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 31002));
            var listener = new Thread(() =>
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    while (true)
                    {
                        Console.WriteLine(Encoding.UTF8.GetString(receiver.Receive(ref from)));
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            });
            listener.IsBackground = true;
            listener.Start();
            using (var sender = new UdpClient())
            {
                var to = new IPEndPoint(IPAddress.Loopback, 31003);
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    var bytes = Encoding.UTF8.GetBytes(line);
                    sender.Send(bytes, bytes.Length, to);
                }
            }
            receiver.Close();
        }
    }
}
