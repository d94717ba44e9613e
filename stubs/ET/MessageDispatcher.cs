// Part of the small working replacement for the ET framework: [MessageHandler] AMHandler<T> and the dispatcher that hands a message to its handlers.
using System;
using System.Collections.Generic;

namespace ETModel
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class MessageHandlerAttribute : Attribute
    {
    }

    internal interface IMHandler
    {
        Type MessageType { get; }

        void Handle(Session session, object message);
    }

    public abstract class AMHandler<T> : IMHandler
    {
        Type IMHandler.MessageType => typeof(T);

        void IMHandler.Handle(Session session, object message)
        {
            Run(session, (T)message).Coroutine();
        }

        protected abstract ETTask Run(Session session, T message);
    }

    public class OuterMessageDispatcher
    {
        /// <summary>
        /// Runs every handler registered (by EventSystem.Add) for the message's type. A message nobody handles
        /// is reported on the error output.
        /// </summary>
        public void Dispatch(Session session, object message)
        {
            List<IMHandler> handlers = Game.EventSystem.GetHandlers(message.GetType());
            if (handlers == null)
            {
                Console.Error.WriteLine($"no handler for {message.GetType().Name}");
                return;
            }
            foreach (IMHandler handler in handlers.ToArray())
            {
                handler.Handle(session, message);
            }
        }
    }
}
