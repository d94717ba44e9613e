/*
 * Hands each C2C_Actor_Brocast message to SyncSceneProps on the shared GameControllerComponent
 * instance, then completes at once.
 */
namespace ETModel
{
    [MessageHandler]
    public class C2C_Actor_BrocastHandle : AMHandler<C2C_Actor_Brocast>
    {
        protected override async ETTask Run(Session session, C2C_Actor_Brocast message)
        {
            GameControllerComponentSystem.SyncSceneProps(GameControllerComponent.Instance, message);
            await ETTask.CompletedTask;
        }
    }
}
