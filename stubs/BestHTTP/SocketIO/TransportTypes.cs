// Stand-in for BestHTTP's Socket.IO transport choice: the stand-in talks over a WebSocket.
namespace BestHTTP.SocketIO.Transports
{
    public enum TransportTypes
    {
        WebSocket,
    }
}
