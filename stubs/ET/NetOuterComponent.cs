// Part of the small working replacement for the ET framework: the client's network component (TCP sessions, received messages handled in Update).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;

namespace ETModel
{
    public enum NetworkProtocol
    {
        KCP = 0,
        TCP = 1,
        WebSocket = 2,
    }

    public class NetOuterComponent : Component
    {
        public NetworkProtocol Protocol = NetworkProtocol.TCP;

        public ProtobufPacker MessagePacker { get; set; }

        public OuterMessageDispatcher MessageDispatcher { get; set; }

        /// <summary>
        /// Raised from Update when a session's connection ends (closed by the server, broken, or never made),
        /// not when the client disposes the session. The session is disposed before the event.
        /// </summary>
        public event Action<Session> SessionDropped;

        private readonly List<Session> sessions = new List<Session>();
        private readonly ConcurrentQueue<KeyValuePair<Session, object>> received = new ConcurrentQueue<KeyValuePair<Session, object>>();

        /// <summary>
        /// packetSize is the caller's length-header size; frames here always use the 4-byte length of Packet.
        /// </summary>
        public void Awake(NetworkProtocol protocol, int packetSize)
        {
            CheckProtocol(protocol);
            Protocol = protocol;
        }

        /// <summary>
        /// The listening (server) form. The client only connects, so this replacement does not listen.
        /// </summary>
        public void Awake(NetworkProtocol protocol, string address, int packetSize)
        {
            CheckProtocol(protocol);
            throw new NotSupportedException($"NetOuterComponent does not listen (asked for {address}); use Create(address) to connect");
        }

        /// <summary>
        /// Connects to "ip:port". A connection that cannot be made gives a session that Update reports dropped.
        /// </summary>
        public Session Create(string address)
        {
            CheckProtocol(Protocol);
            int colon = address.LastIndexOf(':');
            if (colon <= 0 || !int.TryParse(address.Substring(colon + 1), out int port))
            {
                throw new ArgumentException($"address \"{address}\" is not ip:port");
            }
            TcpClient client = new TcpClient { NoDelay = true };
            try
            {
                client.Connect(address.Substring(0, colon), port);
            }
            catch (SocketException e)
            {
                Console.Error.WriteLine($"connect to {address} failed: {e.Message}");
                client.Dispose();
                client = null;
            }
            Session session = new Session(this, address, client);
            sessions.Add(session);
            return session;
        }

        public void Update()
        {
            while (received.TryDequeue(out KeyValuePair<Session, object> item))
            {
                Session session = item.Key;
                if (session.IsDisposed)
                {
                    continue;
                }
                if (item.Value == null)
                {
                    session.Drop();
                    SessionDropped?.Invoke(session);
                }
                else if (item.Value is IResponse response)
                {
                    session.OnResponse(response);
                }
                else
                {
                    MessageDispatcher.Dispatch(session, item.Value);
                }
            }
        }

        public override void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            base.Dispose();
            foreach (Session session in sessions.ToArray())
            {
                session.Dispose();
            }
        }

        // From a session's reader thread; null when its connection ended.
        internal void Received(Session session, object message)
        {
            received.Enqueue(new KeyValuePair<Session, object>(session, message));
        }

        internal void Forget(Session session)
        {
            sessions.Remove(session);
        }

        private static void CheckProtocol(NetworkProtocol protocol)
        {
            if (protocol != NetworkProtocol.TCP)
            {
                throw new NotSupportedException($"network protocol {protocol} is not supported here; only TCP (1)");
            }
        }
    }
}
