using System;
using System.Collections.Generic;
using UnityEngine;

namespace GlobalMessage
{
    /// <summary>
    /// Queued messages between game objects. QueueMessage only queues; Update delivers the queued
    /// messages in order, each to every listener of its exact type in the order they were attached.
    /// </summary>
    public class MessagingSystem : SingletonComponent<MessagingSystem>
    {
        private readonly Dictionary<Type, List<MessageHandlerDelegate>> listeners = new Dictionary<Type, List<MessageHandlerDelegate>>();
        private readonly Queue<Message> queue = new Queue<Message>();

        public bool AttachListener(Type messageType, MessageHandlerDelegate handler)
        {
            List<MessageHandlerDelegate> list;
            if (!listeners.TryGetValue(messageType, out list))
            {
                list = new List<MessageHandlerDelegate>();
                listeners.Add(messageType, list);
            }
            list.Add(handler);
            return true;
        }

        public bool DetachListener(Type messageType, MessageHandlerDelegate handler)
        {
            List<MessageHandlerDelegate> list;
            if (!listeners.TryGetValue(messageType, out list))
            {
                return false;
            }
            // Delegates are equal when target and method are: a new delegate for the same method detaches.
            return list.Remove(handler);
        }

        public bool QueueMessage(Message msg)
        {
            queue.Enqueue(msg);
            return true;
        }

        private void Update()
        {
            // Messages queued while delivering wait for the next frame.
            int count = queue.Count;
            for (int i = 0; i < count && queue.Count > 0; i++)
            {
                Deliver(queue.Dequeue());
            }
        }

        private void Deliver(Message msg)
        {
            List<MessageHandlerDelegate> list;
            if (!listeners.TryGetValue(msg.GetType(), out list))
            {
                return;
            }
            // A copy, since listeners attach and detach while handling.
            foreach (MessageHandlerDelegate handler in list.ToArray())
            {
                try
                {
                    handler(msg);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }
    }
}
