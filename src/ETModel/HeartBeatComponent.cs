/*
 * Stores heartbeat timers, a lock flag and interval; Ping is static, shared across instances.
 */
namespace ETModel
{
    public class HeartBeatComponent : Component
    {
        public float HeartBeatTimer;
        public static float Ping;
        public bool HeartBeatLock;
        public float checkHeartBeatTimer;
        public int HeartBeatInterval = 5;
    }
}
