//处理scene控制器从网络传过来的消息
namespace ETModel
{
    [MessageHandler]
    public class G2C_MatchingGamerChange_Ntt_NttHandle : AMHandler<G2C_MatchingGamerChange_Ntt>
    {
        protected override async ETTask Run(Session session, G2C_MatchingGamerChange_Ntt message)
        {
            // This notification changes no state; the handler just returns an already completed
            // task.
            await ETTask.CompletedTask;
        }
    }
}
