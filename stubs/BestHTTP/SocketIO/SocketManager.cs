// Stand-in for BestHTTP's Socket.IO SocketManager: a Socket.IO (protocol 2, over Engine.IO 3)
// client connection over the framework's WebSocket client. It connects in the background, speaks
// the protocol (handshake, pings, events, acknowledgements, binary attachments), hands every event
// to its Socket on the main thread (through HTTPUpdateDelegator), and connects again after a
// failure or a lost connection until it is closed; each failure is an "error" event.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.SocketIO.Events;

namespace BestHTTP.SocketIO
{
    public sealed class SocketManager
    {
        public enum States
        {
            Initial,
            Opening,
            Open,
            Reconnecting,
            Closed,
        }

        private readonly Uri mUri;
        private readonly SocketOptions mOptions;
        private readonly Socket mSocket;
        private readonly Dictionary<int, KeyValuePair<SocketIOAckCallback, Packet>> mAcks = new Dictionary<int, KeyValuePair<SocketIOAckCallback, Packet>>();
        private readonly ConcurrentQueue<KeyValuePair<WebSocketMessageType, byte[]>> mOutgoing = new ConcurrentQueue<KeyValuePair<WebSocketMessageType, byte[]>>();
        private readonly SemaphoreSlim mOutgoingSignal = new SemaphoreSlim(0);
        private volatile States mState = States.Initial;
        private CancellationTokenSource mCts;
        private int mNextAckId = 0;
        private Packet mPendingBinary;

        public SocketManager(Uri uri) : this(uri, new SocketOptions())
        {
        }

        public SocketManager(Uri uri, SocketOptions options)
        {
            mUri = uri;
            mOptions = options ?? new SocketOptions();
            mSocket = new Socket(this);
            if (mOptions.AutoConnect) Open();
        }

        /// <summary>
        /// The root namespace ("/") of the connection.
        /// </summary>
        public Socket Socket { get { return mSocket; } }

        public States State { get { return mState; } }

        /// <summary>
        /// Starts connecting, unless it is already connecting or open.
        /// </summary>
        public void Open()
        {
            if (mState != States.Initial && mState != States.Closed) return;
            mState = States.Opening;
            HTTPUpdateDelegator.CheckInstance();
            HTTPUpdateDelegator.Register(this);
            mCts = new CancellationTokenSource();
            CancellationToken token = mCts.Token;
            Task.Run(() => RunAsync(token));
        }

        /// <summary>
        /// Leaves the server and stops connecting again.
        /// </summary>
        public void Close()
        {
            if (mState == States.Closed) return;
            bool wasOpen = mState == States.Open;
            mState = States.Closed;
            HTTPUpdateDelegator.Unregister(this);
            if (wasOpen) Enqueue(WebSocketMessageType.Text, Encoding.UTF8.GetBytes("41"));
            CancellationTokenSource cts = mCts;
            if (cts != null) Task.Delay(200).ContinueWith(_ => cts.Cancel());
        }

        // ---- the connection ----

        private Uri BuildUri()
        {
            var builder = new UriBuilder(mUri);
            if (builder.Scheme == "http") builder.Scheme = "ws";
            else if (builder.Scheme == "https") builder.Scheme = "wss";
            if (builder.Path == "/" || builder.Path == "") builder.Path = "/socket.io/";
            var query = new StringBuilder(builder.Query.TrimStart('?'));
            if (query.Length > 0) query.Append('&');
            // Always connects straight over WebSocket and never reads the ConnectWith option,
            // unlike BestHTTP's manager, which begins with HTTP long-polling and upgrades to
            // WebSocket unless ConnectWith asks for WebSocket from the start.
            query.Append("EIO=3&transport=websocket");
            if (mOptions.AdditionalQueryParams != null)
            {
                foreach (KeyValuePair<string, string> pair in mOptions.AdditionalQueryParams)
                {
                    query.Append('&').Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value ?? ""));
                }
            }
            builder.Query = query.ToString();
            return builder.Uri;
        }

        private async Task RunAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                bool connected = false;
                try
                {
                    using (var ws = new ClientWebSocket())
                    {
                        KeyValuePair<WebSocketMessageType, byte[]> stale;
                        while (mOutgoing.TryDequeue(out stale)) { }
                        await ws.ConnectAsync(BuildUri(), token);
                        connected = true;
                        using (var linked = CancellationTokenSource.CreateLinkedTokenSource(token))
                        {
                            Task sending = SendLoopAsync(ws, linked.Token);
                            try
                            {
                                await ReceiveLoopAsync(ws, linked.Token);
                            }
                            finally
                            {
                                linked.Cancel();
                                try { await sending; } catch (OperationCanceledException) { }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    if (token.IsCancellationRequested) break;
                    string message = e.Message;
                    // A failed or lost connection gives the "error" handlers the exception's
                    // message string as their argument; BestHTTP's manager passes an Error object
                    // there instead.
                    HTTPUpdateDelegator.Post(() => mSocket.Dispatch("error", new Packet { SocketIOEvent = SocketIOEventTypes.Error }, new object[] { message }));
                }
                if (connected && mState != States.Closed)
                {
                    HTTPUpdateDelegator.Post(() => mSocket.Dispatch("disconnect", new Packet { SocketIOEvent = SocketIOEventTypes.Disconnect }, new object[0]));
                }
                if (token.IsCancellationRequested || mState == States.Closed) break;
                mState = States.Reconnecting;
                mPendingBinary = null;
                try
                {
                    // Waits the same ReconnectionDelay before each new attempt and keeps trying
                    // until Close. BestHTTP's manager instead lengthens the delay between attempts
                    // up to ReconnectionDelayMax and stops after ReconnectionAttempts.
                    await Task.Delay(mOptions.ReconnectionDelay, token);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
            }
        }

        private async Task ReceiveLoopAsync(ClientWebSocket ws, CancellationToken token)
        {
            var buffer = new byte[8192];
            while (ws.State == WebSocketState.Open && !token.IsCancellationRequested)
            {
                using (var message = new MemoryStream())
                {
                    WebSocketReceiveResult result;
                    do
                    {
                        result = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), token);
                        message.Write(buffer, 0, result.Count);
                    }
                    while (!result.EndOfMessage);

                    if (result.MessageType == WebSocketMessageType.Close) return;
                    if (result.MessageType == WebSocketMessageType.Text)
                    {
                        if (!HandleEnginePacket(Encoding.UTF8.GetString(message.ToArray()), token)) return;
                    }
                    else
                    {
                        HandleBinary(message.ToArray());
                    }
                }
            }
        }

        private async Task SendLoopAsync(ClientWebSocket ws, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                await mOutgoingSignal.WaitAsync(token);
                KeyValuePair<WebSocketMessageType, byte[]> frame;
                while (mOutgoing.TryDequeue(out frame))
                {
                    await ws.SendAsync(new ArraySegment<byte>(frame.Value), frame.Key, true, token);
                }
            }
        }

        private void Enqueue(WebSocketMessageType type, byte[] data)
        {
            mOutgoing.Enqueue(new KeyValuePair<WebSocketMessageType, byte[]>(type, data));
            mOutgoingSignal.Release();
        }

        private void SendText(string text)
        {
            Enqueue(WebSocketMessageType.Text, Encoding.UTF8.GetBytes(text));
        }

        // ---- Engine.IO ----

        /// <summary>
        /// One Engine.IO packet: open (0), close (1), ping (2), pong (3), message (4), noop (6).
        /// False when the server closes the connection.
        /// </summary>
        private bool HandleEnginePacket(string text, CancellationToken token)
        {
            if (text.Length == 0) return true;
            switch (text[0])
            {
                case '0':
                    int interval = 25000;
                    using (JsonDocument doc = JsonDocument.Parse(text.Substring(1)))
                    {
                        JsonElement value;
                        if (doc.RootElement.TryGetProperty("pingInterval", out value)) interval = value.GetInt32();
                    }
                    Task.Run(() => PingLoopAsync(interval, token));
                    return true;
                case '1':
                    return false;
                case '2':
                    SendText("3" + text.Substring(1));
                    return true;
                case '4':
                    HandleSocketIOPacket(text.Substring(1));
                    return true;
                default:
                    return true;
            }
        }

        private async Task PingLoopAsync(int interval, CancellationToken token)
        {
            try
            {
                while (!token.IsCancellationRequested)
                {
                    await Task.Delay(Math.Max(interval, 1000), token);
                    SendText("2");
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        // ---- Socket.IO ----

        /// <summary>
        /// One Socket.IO packet: its kind, for binary kinds the count of attachments and '-', the
        /// namespace and ',' unless it is the root, the acknowledgement id, then the JSON data.
        /// </summary>
        private void HandleSocketIOPacket(string text)
        {
            if (text.Length == 0) return;
            int i = 0;
            var packet = new Packet { SocketIOEvent = (SocketIOEventTypes)(text[i++] - '0') };
            if (packet.SocketIOEvent == SocketIOEventTypes.BinaryEvent || packet.SocketIOEvent == SocketIOEventTypes.BinaryAck)
            {
                int dash = text.IndexOf('-', i);
                if (dash < 0) return;
                packet.AttachmentCount = int.Parse(text.Substring(i, dash - i));
                i = dash + 1;
            }
            if (i < text.Length && text[i] == '/')
            {
                int comma = text.IndexOf(',', i);
                i = comma < 0 ? text.Length : comma + 1;
            }
            int idStart = i;
            while (i < text.Length && char.IsDigit(text[i])) i++;
            if (i > idStart) packet.Id = int.Parse(text.Substring(idStart, i - idStart));
            string json = text.Substring(i);
            object data = json.Length > 0 ? MiniJSON.Json.Deserialize(json) : null;

            switch (packet.SocketIOEvent)
            {
                case SocketIOEventTypes.Connect:
                    mState = States.Open;
                    HTTPUpdateDelegator.Post(() => mSocket.Dispatch("connect", packet, new object[0]));
                    break;
                case SocketIOEventTypes.Disconnect:
                    HTTPUpdateDelegator.Post(() => mSocket.Dispatch("disconnect", packet, new object[0]));
                    break;
                case SocketIOEventTypes.Error:
                    HTTPUpdateDelegator.Post(() => mSocket.Dispatch("error", packet, new[] { data ?? json }));
                    break;
                case SocketIOEventTypes.Event:
                case SocketIOEventTypes.BinaryEvent:
                    var list = data as List<object>;
                    if (list == null || list.Count == 0) return;
                    packet.EventName = list[0] as string;
                    packet.Args = list.GetRange(1, list.Count - 1).ToArray();
                    if (packet.AttachmentCount > 0) mPendingBinary = packet;
                    else Deliver(packet);
                    break;
                case SocketIOEventTypes.Ack:
                case SocketIOEventTypes.BinaryAck:
                    var ackArgs = data as List<object>;
                    packet.Args = ackArgs != null ? ackArgs.ToArray() : new object[0];
                    if (packet.AttachmentCount > 0) mPendingBinary = packet;
                    else Deliver(packet);
                    break;
            }
        }

        /// <summary>
        /// A binary frame: the next attachment of the binary packet waiting for them (its leading
        /// Engine.IO message byte taken off).
        /// </summary>
        private void HandleBinary(byte[] data)
        {
            Packet packet = mPendingBinary;
            if (packet == null) return;
            int skip = data.Length > 0 && data[0] == 4 ? 1 : 0;
            var attachment = new byte[data.Length - skip];
            Array.Copy(data, skip, attachment, 0, attachment.Length);
            packet.Attachments.Add(attachment);
            if (packet.Attachments.Count < packet.AttachmentCount) return;
            mPendingBinary = null;
            Deliver(packet);
        }

        private void Deliver(Packet packet)
        {
            if (packet.SocketIOEvent == SocketIOEventTypes.Ack || packet.SocketIOEvent == SocketIOEventTypes.BinaryAck)
            {
                KeyValuePair<SocketIOAckCallback, Packet> ack;
                lock (mAcks)
                {
                    if (!mAcks.TryGetValue(packet.Id, out ack)) return;
                    mAcks.Remove(packet.Id);
                }
                HTTPUpdateDelegator.Post(() => ack.Key(mSocket, ack.Value, packet.Args));
                return;
            }
            HTTPUpdateDelegator.Post(() => mSocket.Dispatch(packet.EventName, packet, packet.Args));
        }

        /// <summary>
        /// Sends an event while the connection is open (else it is dropped); byte arrays among the
        /// arguments go as attachments, and a callback waits for the server's acknowledgement.
        /// </summary>
        internal void Send(string eventName, SocketIOAckCallback callback, object[] args)
        {
            if (mState != States.Open) return;
            var attachments = new List<byte[]>();
            var items = new object[args.Length + 1];
            items[0] = eventName;
            for (int i = 0; i < args.Length; i++)
            {
                var bytes = args[i] as byte[];
                if (bytes != null)
                {
                    items[i + 1] = new Dictionary<string, object> { { "_placeholder", true }, { "num", attachments.Count } };
                    attachments.Add(bytes);
                }
                else
                {
                    items[i + 1] = args[i];
                }
            }
            var packet = new Packet
            {
                SocketIOEvent = attachments.Count > 0 ? SocketIOEventTypes.BinaryEvent : SocketIOEventTypes.Event,
                EventName = eventName,
                Args = args,
                Attachments = attachments,
                AttachmentCount = attachments.Count,
            };
            var text = new StringBuilder("4");
            if (attachments.Count > 0) text.Append('5').Append(attachments.Count).Append('-');
            else text.Append('2');
            if (callback != null)
            {
                packet.Id = Interlocked.Increment(ref mNextAckId);
                lock (mAcks)
                {
                    mAcks[packet.Id] = new KeyValuePair<SocketIOAckCallback, Packet>(callback, packet);
                }
                text.Append(packet.Id);
            }
            text.Append(JsonSerializer.Serialize(items));
            SendText(text.ToString());
            foreach (byte[] attachment in attachments)
            {
                var frame = new byte[attachment.Length + 1];
                frame[0] = 4;
                Array.Copy(attachment, 0, frame, 1, attachment.Length);
                Enqueue(WebSocketMessageType.Binary, frame);
            }
        }
    }
}
