// Stand-in for BestHTTP's Socket.IO Packet: one message of the protocol (its kind, event name,
// acknowledgement id, JSON arguments and binary attachments).
using System.Collections.Generic;

namespace BestHTTP.SocketIO
{
    public sealed class Packet
    {
        public SocketIOEventTypes SocketIOEvent { get; internal set; }

        public string EventName { get; internal set; }

        /// <summary>
        /// The acknowledgement id; -1 when none is asked for.
        /// </summary>
        public int Id { get; internal set; }

        public object[] Args { get; internal set; }

        public List<byte[]> Attachments { get; internal set; }

        internal int AttachmentCount;

        public Packet()
        {
            Id = -1;
            Args = new object[0];
            Attachments = new List<byte[]>();
        }
    }
}
