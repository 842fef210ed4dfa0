// Stand-in for BestHTTP's Socket.IO callbacks: what an event handler and an acknowledgement handler
// receive (the socket, the packet, and the packet's arguments).
namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);

    public delegate void SocketIOAckCallback(Socket socket, Packet originalPacket, params object[] args);
}
