// Plain stand-in for the game server: sessions, match queue and rooms over TCP,
// and the config folder served over HTTP, all on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ETModel;

namespace GameServerStandIn
{
    public enum GameState
    {
        BACKMAINPAGE = 0,
        Ready = 1,
        InGame = 2,
    }

    public class Client
    {
        public TcpClient Tcp;
        public Stream Stream;
        public readonly object WriteLock = new object();
        public long UserID;
        public GamerBundle Bundle;
        public Room Room;
    }

    public class Room
    {
        public long Id;
        public readonly List<Client> Members = new List<Client>();
        public readonly HashSet<Client> Loaded = new HashSet<Client>();
        public bool InGame;
    }

    public class GameServer
    {
        private readonly object stateLock = new object();
        private readonly int roomSize;
        private readonly string configRoot;
        private readonly List<Client> clients = new List<Client>();
        private readonly List<Client> queue = new List<Client>();
        private long nextUserId = 1000;
        private long nextRoomId = 1;
        private TcpListener tcp;
        private HttpListener http;

        public GameServer(int roomSize, string configRoot)
        {
            this.roomSize = roomSize;
            this.configRoot = configRoot;
        }

        public void Start(int port, int httpPort)
        {
            this.tcp = new TcpListener(IPAddress.Loopback, port);
            this.tcp.Start();
            this.http = new HttpListener();
            this.http.Prefixes.Add($"http://127.0.0.1:{httpPort}/");
            this.http.Start();
            StartThread(AcceptLoop);
            StartThread(HttpLoop);
        }

        public bool Kick(long userId)
        {
            lock (this.stateLock)
            {
                Client client = this.clients.FirstOrDefault(c => c.UserID == userId);
                if (client == null)
                {
                    return false;
                }
                Send(client, new G2C_Actor_KickGamer_Ntt());
                // The kicked gamer leaves its queue and room as a dropped one does.
                LeaveQueue(client);
                LeaveRoom(client);
                return true;
            }
        }

        private static void StartThread(ThreadStart run)
        {
            Thread thread = new Thread(run);
            thread.IsBackground = true;
            thread.Start();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient tcpClient = this.tcp.AcceptTcpClient();
                tcpClient.NoDelay = true;
                tcpClient.SendTimeout = 5000;
                Client client = new Client { Tcp = tcpClient, Stream = tcpClient.GetStream() };
                lock (this.stateLock)
                {
                    client.UserID = this.nextUserId++;
                    this.clients.Add(client);
                }
                StartThread(() => ReadLoop(client));
            }
        }

        private void ReadLoop(Client client)
        {
            try
            {
                while (true)
                {
                    object message = Packet.Read(client.Stream);
                    if (message == null)
                    {
                        break;
                    }
                    lock (this.stateLock)
                    {
                        Console.WriteLine($"{message.GetType().Name} from {client.UserID}");
                        Handle(client, message);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
            }
            catch (Exception e)
            {
                Console.WriteLine($"session {client.UserID}: {e.GetType().Name}: {e.Message}");
            }
            lock (this.stateLock)
            {
                Console.WriteLine($"disconnected {client.UserID}");
                this.clients.Remove(client);
                LeaveQueue(client);
                LeaveRoom(client);
            }
            client.Tcp.Close();
        }

        // Called under stateLock.
        private void Handle(Client client, object message)
        {
            switch (message)
            {
                case C2G_Login request:
                    Send(client, new G2C_Login { RpcId = request.RpcId, UserID = client.UserID });
                    break;
                case C2G_HeartBeat request:
                    Send(client, new G2C_HeartBeat { RpcId = request.RpcId });
                    break;
                case C2G_StartMatch request:
                    Send(client, new G2C_StartMatch { RpcId = request.RpcId });
                    StartMatch(client, request.Bundle);
                    break;
                case C2MH_CancleMatch request:
                    Send(client, new MH2C_CancleMatch { RpcId = request.RpcId });
                    LeaveQueue(client);
                    break;
                case C2G_Feedback_Ntt feedback:
                    Console.WriteLine($"feedback from {client.UserID}: Suggestion={feedback.Suggestion} Contact={feedback.Contact} RamSize={feedback.RamSize} OSV={feedback.OSV}");
                    break;
                case C2MP_Actor_SyncPR_Ntt sync:
                    if (client.Room != null)
                    {
                        MP2C_Actor_SyncPR_Ntt relay = new MP2C_Actor_SyncPR_Ntt();
                        relay.GamerDatas.Add(sync.Data);
                        SendToRoom(client.Room, relay, client);
                    }
                    break;
                case C2MP_Actor_LoadSceneOver_Ntt _:
                    if (client.Room != null)
                    {
                        client.Room.Loaded.Add(client);
                        CheckLoaded(client.Room);
                    }
                    break;
                case C2C_Actor_Brocast brocast:
                    if (client.Room != null)
                    {
                        brocast.UserID = client.UserID;
                        SendToRoom(client.Room, brocast, null);
                    }
                    break;
                case C2C_Actor_ChangeColor color:
                    if (client.Room != null)
                    {
                        SendToRoom(client.Room, color, null);
                    }
                    break;
                case C2C_Actor_SwitchDoor door:
                    if (client.Room != null)
                    {
                        door.UserID = client.UserID;
                        SendToRoom(client.Room, door, null);
                    }
                    break;
                case C2MP_Actor_LevelCompleted_Ntt completed:
                    if (client.Room != null && client.Room.InGame)
                    {
                        client.Room.InGame = false;
                        SendToRoom(client.Room, new MP2C_Actor_LevelSuccess(), null);
                        if (completed.MapId != 0)
                        {
                            SendToRoom(client.Room, new MP2C_Actor_MapChange_Ntt { MapId = completed.MapId }, null);
                        }
                        else
                        {
                            SendToRoom(client.Room, new MP2C_Actor_LevelCompleted_Ntt(), null);
                        }
                    }
                    break;
                case C2MP_Actor_LevelFailed_Ntt failed:
                    if (client.Room != null && client.Room.InGame)
                    {
                        client.Room.InGame = false;
                        SendToRoom(client.Room, new MP2C_Actor_LevelReset { Type = failed.Result }, null);
                    }
                    break;
                case C2MP_Actor_LeaveGame_Ntt _:
                    LeaveRoom(client);
                    break;
            }
        }

        private void StartMatch(Client client, GamerBundle bundle)
        {
            client.Bundle = bundle;
            if (client.Room != null)
            {
                // A gamer starting a new match no longer belongs to the room of its last run.
                client.Room.Members.Remove(client);
                client.Room.Loaded.Remove(client);
                client.Room = null;
            }
            if (!this.queue.Contains(client))
            {
                this.queue.Add(client);
            }
            SendToQueue(new G2C_MatchingGamerChange_Ntt { Count = this.queue.Count });
            if (this.queue.Count < this.roomSize)
            {
                return;
            }
            Room room = new Room { Id = this.nextRoomId++ };
            room.Members.AddRange(this.queue.Take(this.roomSize));
            this.queue.RemoveRange(0, this.roomSize);
            Console.WriteLine($"room {room.Id}: {string.Join(", ", room.Members.Select(m => m.UserID))}");
            foreach (Client member in room.Members)
            {
                member.Room = room;
            }
            foreach (Client member in room.Members)
            {
                Actor_GamerEnterRoom_Ntt enter = new Actor_GamerEnterRoom_Ntt { RoomId = room.Id, MyGamer = Info(room, member) };
                foreach (Client other in room.Members)
                {
                    if (other != member)
                    {
                        enter.Gamers.Add(Info(room, other));
                    }
                }
                Send(member, enter);
            }
        }

        private static GamerInfo Info(Room room, Client member)
        {
            return new GamerInfo { UserID = member.UserID, RoomID = room.Members.IndexOf(member), Bundle = member.Bundle };
        }

        private void LeaveQueue(Client client)
        {
            if (this.queue.Remove(client))
            {
                SendToQueue(new MH2C_Actor_MatchingGamerChange_Ntt { Count = this.queue.Count });
            }
        }

        private void LeaveRoom(Client client)
        {
            Room room = client.Room;
            if (room == null)
            {
                return;
            }
            client.Room = null;
            room.Members.Remove(client);
            room.Loaded.Remove(client);
            SendToRoom(room, new MP2C_Actor_LeaveGame_Ntt { UserID = client.UserID }, null);
            if (room.Members.Count == 1)
            {
                Client last = room.Members[0];
                Send(last, new MP2C_Actor_LevelFailed_Ntt());
                last.Room = null;
                room.Members.Clear();
                Console.WriteLine($"room {room.Id} closed");
            }
            else if (room.Members.Count > 1)
            {
                CheckLoaded(room);
            }
        }

        // Once every member has loaded the current map the room plays; reports start over for the next map.
        private void CheckLoaded(Room room)
        {
            if (room.Members.Count == 0 || !room.Members.All(room.Loaded.Contains))
            {
                return;
            }
            room.Loaded.Clear();
            room.InGame = true;
            SendToRoom(room, new Actor_SyncGamerState_Ntt { State = (int)GameState.InGame }, null);
        }

        private void SendToQueue(IMessage message)
        {
            foreach (Client client in this.queue)
            {
                Send(client, message);
            }
        }

        private void SendToRoom(Room room, IMessage message, Client except)
        {
            foreach (Client member in room.Members)
            {
                if (member != except)
                {
                    Send(member, message);
                }
            }
        }

        private static void Send(Client client, IMessage message)
        {
            byte[] bytes = Packet.Encode(message);
            lock (client.WriteLock)
            {
                try
                {
                    client.Stream.Write(bytes, 0, bytes.Length);
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
                {
                    // The reader loop sees the broken connection and lets the gamer leave.
                }
            }
        }

        private void HttpLoop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = this.http.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string relative = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
                string root = Path.GetFullPath(this.configRoot) + Path.DirectorySeparatorChar;
                string path = Path.GetFullPath(Path.Combine(root, relative));
                if (context.Request.HttpMethod != "GET" && context.Request.HttpMethod != "HEAD")
                {
                    response.StatusCode = 405;
                }
                else if (!path.StartsWith(root, StringComparison.Ordinal) || !File.Exists(path))
                {
                    response.StatusCode = 404;
                }
                else
                {
                    byte[] bytes = File.ReadAllBytes(path);
                    response.ContentType = path.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? "application/json" : "text/plain; charset=utf-8";
                    response.ContentLength64 = bytes.Length;
                    if (context.Request.HttpMethod == "GET")
                    {
                        response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                }
                Console.WriteLine($"http {context.Request.HttpMethod} /{relative} {response.StatusCode}");
            }
            catch (Exception e)
            {
                Console.WriteLine("http error: " + e.Message);
            }
            finally
            {
                try
                {
                    response.Close();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
