// Stand-in for BestHTTP's Socket.IO Socket: the root namespace of a connection. Handlers are kept
// by event name and run on the main thread; Emit sends an event (byte arrays among its arguments go
// as binary attachments) and, with a callback, runs it when the server acknowledges it.
using System.Collections.Generic;
using BestHTTP.SocketIO.Events;

namespace BestHTTP.SocketIO
{
    public sealed class Socket
    {
        private readonly SocketManager mManager;
        private readonly Dictionary<string, List<SocketIOCallback>> mHandlers = new Dictionary<string, List<SocketIOCallback>>();

        internal Socket(SocketManager manager)
        {
            mManager = manager;
        }

        public Socket On(string eventName, SocketIOCallback callback)
        {
            List<SocketIOCallback> list;
            if (!mHandlers.TryGetValue(eventName, out list))
            {
                list = new List<SocketIOCallback>();
                mHandlers[eventName] = list;
            }
            list.Add(callback);
            return this;
        }

        public Socket On(SocketIOEventTypes type, SocketIOCallback callback)
        {
            return On(EventNameOf(type), callback);
        }

        public Socket Emit(string eventName, params object[] args)
        {
            return Emit(eventName, null, args);
        }

        public Socket Emit(string eventName, SocketIOAckCallback callback, params object[] args)
        {
            mManager.Send(eventName, callback, args ?? new object[0]);
            return this;
        }

        internal static string EventNameOf(SocketIOEventTypes type)
        {
            switch (type)
            {
                case SocketIOEventTypes.Connect: return "connect";
                case SocketIOEventTypes.Disconnect: return "disconnect";
                case SocketIOEventTypes.Error: return "error";
                default: return type.ToString();
            }
        }

        /// <summary>
        /// Runs the handlers of the event (on the main thread).
        /// </summary>
        internal void Dispatch(string eventName, Packet packet, object[] args)
        {
            List<SocketIOCallback> list;
            if (!mHandlers.TryGetValue(eventName, out list)) return;
            foreach (SocketIOCallback callback in list.ToArray())
            {
                callback(this, packet, args);
            }
        }
    }
}
