/*
 * Sends each Actor_GamerEnterRoom_Ntt message to EnterGame on the scene's GameControllerComponent,
 * which is looked up again for every message.
 */
using ETModel;
//处理玩家进入游戏的事件
namespace ETModel
{
    [MessageHandler]
    public class MP2C_Actor_GamerEnterRoom_NttHandle : AMHandler<Actor_GamerEnterRoom_Ntt>
    {
        protected override async ETTask Run(Session session, Actor_GamerEnterRoom_Ntt message)
        {
            GameControllerComponentSystem.EnterGame(Game.Scene.GetComponent<GameControllerComponent>(), message);
            await ETTask.CompletedTask;
        }
    }
}
