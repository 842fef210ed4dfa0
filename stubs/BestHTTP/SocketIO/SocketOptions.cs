// Stand-in for BestHTTP's SocketOptions: how a SocketManager connects (transport, whether it opens
// at once, extra query parameters, and how long it waits before connecting again after a failure).
using System;
using PlatformSupport.Collections.ObjectModel;

namespace BestHTTP.SocketIO
{
    public sealed class SocketOptions
    {
        public Transports.TransportTypes ConnectWith = Transports.TransportTypes.WebSocket;
        public bool AutoConnect = true;
        public ObservableDictionary<string, string> AdditionalQueryParams;
        public TimeSpan ReconnectionDelay = TimeSpan.FromSeconds(1);
    }
}
