//处理scene控制器从网络传过来的消息
namespace ETModel
{
    [MessageHandler]
    public class G2C_KickGamer_NttHandle : AMHandler<G2C_Actor_KickGamer_Ntt>
    {
        protected override async ETTask Run(Session session, G2C_Actor_KickGamer_Ntt message)
        {
            // Nothing happens while the state is already BACKMAINPAGE, so a repeated kick doesn't
            // run GameOver and BackToMain a second time.
            if (GameControllerComponent.curGameState != GameState.BACKMAINPAGE)
            {
                GameController.Instance.GameOver();
                GameController.Instance.BackToMain();
                // isKick is set only after BackToMain has returned.
                GameController.Instance.isKick = true;
            }
            await ETTask.CompletedTask;
        }
    }
}
