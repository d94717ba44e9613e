/*
 * Clears a HeartBeatComponent's timer and lock and copies the heartbeat interval from
 * ClientStaticConfig, which must already be loaded.
 */
namespace ETModel
{
    [ObjectSystem]
    public class HeartBeatComponentAwakeSystem : AwakeSystem<HeartBeatComponent>
    {
        public override void Awake(HeartBeatComponent self)
        {
            self.HeartBeatTimer = 0;
            self.HeartBeatLock = false;
            self.HeartBeatInterval = ClientStaticConfig.Instance.HeartBeatInterval;
        }
    }
}
