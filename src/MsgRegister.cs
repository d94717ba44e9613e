/// <summary>
/// A receiver of MsgFacade messages.
/// </summary>
public interface MsgRegister
{
    void HandMsg(MsgType msg, object body = null);
}
