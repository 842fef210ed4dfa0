// Stand-in for BestHTTP's SocketIOEventTypes: the kinds of Socket.IO packet, by their number on the
// wire. Connect, Disconnect and Error are also the events "connect", "disconnect" and "error".
namespace BestHTTP.SocketIO
{
    public enum SocketIOEventTypes
    {
        Connect = 0,
        Disconnect = 1,
        Event = 2,
        Ack = 3,
        Error = 4,
        BinaryEvent = 5,
        BinaryAck = 6,
    }
}
