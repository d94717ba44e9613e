// Part of the small working replacement for the ET framework: a session over one TCP connection (Send, and Call matched to its response by RpcId).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ETModel
{
    /// <summary>
    /// Error of a Call: the response's Error and Message, or the session closing before the answer.
    /// </summary>
    public class RpcException : Exception
    {
        public int Error { get; }

        public RpcException(int error, string message) : base(message)
        {
            Error = error;
        }
    }

    public sealed class Session : Entity
    {
        private readonly NetOuterComponent network;
        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly object writeLock = new object();
        private readonly Dictionary<int, ETTask<IResponse>> calls = new Dictionary<int, ETTask<IResponse>>();
        private int lastRpcId;

        public string RemoteAddress { get; }

        /// <summary>
        /// client null: the connection could not be made; the session is reported dropped on the next Update.
        /// </summary>
        internal Session(NetOuterComponent network, string address, TcpClient client)
        {
            this.network = network;
            this.client = client;
            RemoteAddress = address;
            if (client == null)
            {
                network.Received(this, null);
                return;
            }
            stream = client.GetStream();
            Thread reader = new Thread(ReadLoop) { IsBackground = true, Name = "session " + address };
            reader.Start();
        }

        /// <summary>
        /// Sends a message. On a closed or broken connection the message is dropped: the loss shows as the
        /// session's SessionDropped.
        /// </summary>
        public void Send(IMessage message)
        {
            if (IsDisposed || stream == null)
            {
                return;
            }
            byte[] frame = Packet.Encode(message);
            try
            {
                lock (writeLock)
                {
                    stream.Write(frame, 0, frame.Length);
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Sends the request with a new RpcId. The task completes in NetOuterComponent.Update with the response
        /// of that RpcId; it fails with RpcException when the response's Error is not 0, or when the session
        /// closes first.
        /// </summary>
        public ETTask<IResponse> Call(IRequest request)
        {
            ETTask<IResponse> task = new ETTask<IResponse>();
            if (IsDisposed)
            {
                task.SetException(new RpcException(-1, $"session closed: {request.GetType().Name} not sent"));
                return task;
            }
            request.RpcId = ++lastRpcId;
            calls.Add(request.RpcId, task);
            Send(request);
            return task;
        }

        public override void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            base.Dispose();
            client?.Close();
            network.Forget(this);
            FailCalls("session closed");
        }

        // The connection ended without the client asking: pending calls fail, then the session is disposed.
        internal void Drop()
        {
            FailCalls($"connection to {RemoteAddress} ended");
            Dispose();
        }

        internal void OnResponse(IResponse response)
        {
            if (!calls.TryGetValue(response.RpcId, out ETTask<IResponse> task))
            {
                Console.Error.WriteLine($"{response.GetType().Name} answers no pending call (RpcId {response.RpcId})");
                return;
            }
            calls.Remove(response.RpcId);
            if (response.Error != 0)
            {
                task.SetException(new RpcException(response.Error, response.Message));
                return;
            }
            task.SetResult(response);
        }

        private void FailCalls(string reason)
        {
            List<ETTask<IResponse>> pending = new List<ETTask<IResponse>>(calls.Values);
            calls.Clear();
            foreach (ETTask<IResponse> task in pending)
            {
                task.SetException(new RpcException(-1, reason));
            }
        }

        // Reader thread: only queues what arrives; NetOuterComponent.Update handles it on the game's frame.
        // A null message tells that the connection ended.
        private void ReadLoop()
        {
            while (true)
            {
                object message;
                try
                {
                    message = Packet.Read(stream);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"session {RemoteAddress}: {e.Message}");
                    message = null;
                }
                network.Received(this, message);
                if (message == null)
                {
                    return;
                }
            }
        }
    }
}
