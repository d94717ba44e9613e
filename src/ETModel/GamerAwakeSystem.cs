/*
 * Passes a Gamer's awake event, with its GamerInfo, on to the Gamer's own Awake.
 */
namespace ETModel
{
    [ObjectSystem]
    public class GamerAwakeSystem : AwakeSystem<Gamer, GamerInfo>
    {
        public override void Awake(Gamer self, GamerInfo gamerInfo)
        {
            self.Awake(gamerInfo);
        }
    }
}
