/*
 * Passes each C2C_Actor_ChangeColor message unchanged to MsgFacade under MsgType.ChangeColor, then
 * completes without awaiting anything.
 */
namespace ETModel
{
    [MessageHandler]
    public class C2C_Actor_ChangeColorHandle : AMHandler<C2C_Actor_ChangeColor>
    {
        protected override async ETTask Run(Session session, C2C_Actor_ChangeColor message)
        {
            MsgFacade.SendMsg(MsgType.ChangeColor, message);
            await ETTask.CompletedTask;
        }
    }
}
