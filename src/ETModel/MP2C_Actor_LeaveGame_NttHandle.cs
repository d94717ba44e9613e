//处理玩家退出游戏的事件
using ETModel;
//处理其他玩家离开游戏的事件
namespace ETModel
{
    [MessageHandler]
    public class MP2C_Actor_LeaveGame_NttHandle : AMHandler<MP2C_Actor_LeaveGame_Ntt>
    {
        protected override async ETTask Run(Session session, MP2C_Actor_LeaveGame_Ntt message)
        {
            // GamerLeaveGame removes the leaver's actor, then disposes that gamer together with
            // every gamer flagged as disconnected.
            GamerComponentSystem.GamerLeaveGame(Game.Scene.GetComponent<GamerComponent>(), message);
            await ETTask.CompletedTask;
        }
    }
}
