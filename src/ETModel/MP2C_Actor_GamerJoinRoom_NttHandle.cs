//处理其他玩家加入（进入）游戏的消息
namespace ETModel
{
    [MessageHandler]
    public class MP2C_Actor_GamerJoinRoom_NttHandle : AMHandler<Actor_GamerJoinRoom_Ntt>
    {
        protected override async ETTask Run(Session session, Actor_GamerJoinRoom_Ntt message)
        {
            // Builds a Gamer from the message's GamerInfo and registers it in the scene's
            // GamerComponent; Add ignores a UserID that is already present.
            var gamerNew = GamerFactory.Create(message.Gamer);
            Game.Scene.GetComponent<GamerComponent>().Add(gamerNew.UserID, gamerNew);
            await ETTask.CompletedTask;
        }
    }
}
