namespace GlobalMessage
{
    /// <summary>
    /// Base of the in-game messages queued on MessagingSystem; listeners are keyed by the message's type.
    /// </summary>
    public class Message
    {
    }

    /// <summary>
    /// A listener. Its result is not used by the delivery: every listener of the type gets the message.
    /// </summary>
    public delegate bool MessageHandlerDelegate(Message msg);
}
