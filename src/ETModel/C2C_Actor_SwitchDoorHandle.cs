/*
 * Passes each C2C_Actor_SwitchDoor message to PlayerSwitchDoor on the shared
 * GameControllerComponent instance; the handler does nothing else and completes at once.
 */
using Google.Protobuf.Collections;
namespace ETModel
{
    [MessageHandler]
    public class C2C_Actor_SwitchDoorHandle : AMHandler<C2C_Actor_SwitchDoor>
    {
        protected override async ETTask Run(Session session, C2C_Actor_SwitchDoor message)
        {
            GameControllerComponentSystem.PlayerSwitchDoor(GameControllerComponent.Instance, message);
            await ETTask.CompletedTask;
        }
    }
}
