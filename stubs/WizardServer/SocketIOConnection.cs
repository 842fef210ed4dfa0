// Stand-in for the game's real-time battle server (not rebuilt): one client's connection to it, the
// server's side of what the client's Socket.IO stand-in (stubs/BestHTTP/SocketIO/SocketManager.cs)
// speaks: Socket.IO 2 over Engine.IO 3 on a WebSocket. It opens the session (the open packet, then
// "40"), answers pings, reads events with their binary attachments and hands each to the room of the
// room match or the battle room of the connection's BattleId (its query), sends events with one
// binary attachment and acks, and tells the battle room when the connection goes (BattleRoom.Leave).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace WizardServer
{
    public sealed class SocketIOConnection
    {
        readonly WebSocket _socket;
        readonly SemaphoreSlim _sending = new SemaphoreSlim(1);

        SocketIOConnection(WebSocket socket)
        {
            _socket = socket;
        }

        /// <summary>
        /// Serves the WebSocket request until the client leaves.
        /// </summary>
        public static async Task Serve(HttpListenerContext context)
        {
            string battleId = context.Request.QueryString["BattleId"] ?? string.Empty;
            var connection = new SocketIOConnection((await context.AcceptWebSocketAsync(null)).WebSocket);
            Console.WriteLine($"socket.io: connected to battle {battleId}");
            try
            {
                await connection.SendText("0{\"sid\":\"" + Guid.NewGuid().ToString("N") + "\",\"upgrades\":[],\"pingInterval\":25000,\"pingTimeout\":60000}");
                await connection.SendText("40");
                await connection.Receive(battleId);
            }
            catch (WebSocketException) { }
            catch (HttpListenerException) { }
            BattleRoom.Find(battleId)?.Leave(connection);
            Console.WriteLine($"socket.io: left battle {battleId}");
        }

        async Task Receive(string battleId)
        {
            var buffer = new byte[8192];
            string eventName = null;
            int ackId = -1, attachments = 0;
            var bodies = new List<byte[]>();
            while (_socket.State == WebSocketState.Open)
            {
                using var message = new MemoryStream();
                WebSocketReceiveResult result;
                do
                {
                    result = await _socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    message.Write(buffer, 0, result.Count);
                }
                while (!result.EndOfMessage);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    return;
                }
                if (result.MessageType == WebSocketMessageType.Binary)
                {
                    // An attachment, after its Engine.IO message byte (4).
                    bodies.Add(message.ToArray()[1..]);
                }
                else
                {
                    string text = Encoding.UTF8.GetString(message.ToArray());
                    if (text == "1" || text == "41")
                    {
                        return;
                    }
                    if (text.StartsWith("2"))
                    {
                        await SendText("3" + text.Substring(1));
                    }
                    else if (text.StartsWith("42") || text.StartsWith("45"))
                    {
                        (eventName, ackId, attachments) = ReadEvent(text.Substring(1));
                        bodies.Clear();
                    }
                }
                if (eventName != null && bodies.Count >= attachments)
                {
                    // A room of the room match connects by its room id, a matched battle by its battle id.
                    MatchRoom matchRoom = MatchRoom.Find(battleId);
                    BattleRoom room = BattleRoom.Find(battleId);
                    if (matchRoom != null) matchRoom.Receive(this, eventName, bodies.Count > 0 ? bodies[0] : null, ackId);
                    else if (room != null) room.Receive(this, eventName, bodies.Count > 0 ? bodies[0] : null, ackId);
                    else if (ackId >= 0) Ack(ackId);
                    eventName = null;
                }
            }
        }

        /// <summary>
        /// A Socket.IO event packet: its kind, for a binary event the count of attachments and '-',
        /// the acknowledgement id if one is asked for, then the JSON array of its name and arguments.
        /// </summary>
        static (string name, int ackId, int attachments) ReadEvent(string packet)
        {
            int i = 1, attachments = 0, ackId = -1;
            if (packet[0] == '5')
            {
                int dash = packet.IndexOf('-');
                attachments = int.Parse(packet.Substring(1, dash - 1));
                i = dash + 1;
            }
            int idStart = i;
            while (i < packet.Length && char.IsDigit(packet[i])) i++;
            if (i > idStart) ackId = int.Parse(packet.Substring(idStart, i - idStart));
            using JsonDocument json = JsonDocument.Parse(packet.Substring(i));
            return (json.RootElement[0].GetString(), ackId, attachments);
        }

        /// <summary>
        /// Sends an event whose one argument is the body, as a binary attachment.
        /// </summary>
        public void Emit(string eventName, byte[] body)
        {
            var frame = new byte[body.Length + 1];
            frame[0] = 4;
            body.CopyTo(frame, 1);
            Send(Encoding.UTF8.GetBytes("451-[" + JsonSerializer.Serialize(eventName) + ",{\"_placeholder\":true,\"num\":0}]"), frame).Wait();
        }

        /// <summary>
        /// Acknowledges the event of that id with these arguments.
        /// </summary>
        public void Ack(int ackId, params object[] args)
        {
            SendText("43" + ackId + JsonSerializer.Serialize(args)).Wait();
        }

        Task SendText(string text)
        {
            return Send(Encoding.UTF8.GetBytes(text), null);
        }

        // The text frame, then the binary one if any, with no other frame between them.
        async Task Send(byte[] text, byte[] binary)
        {
            await _sending.WaitAsync();
            try
            {
                await _socket.SendAsync(new ArraySegment<byte>(text), WebSocketMessageType.Text, true, CancellationToken.None);
                if (binary != null) await _socket.SendAsync(new ArraySegment<byte>(binary), WebSocketMessageType.Binary, true, CancellationToken.None);
            }
            catch (WebSocketException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                _sending.Release();
            }
        }
    }
}
