using System.Diagnostics;

namespace ETModel
{
    public static class HeartBeatComponentSystem
    {
        /// <summary>
        /// One heartbeat round trip; HeartBeatComponent.Ping becomes the seconds it took. Locked meanwhile.
        /// </summary>
        public static async ETTask SendHearBeat(this HeartBeatComponent self)
        {
            self.HeartBeatLock = true;
            try
            {
                long start = Stopwatch.GetTimestamp();
                await SessionComponent.Instance.Session.Call(new C2G_HeartBeat());
                HeartBeatComponent.Ping = (float)Stopwatch.GetElapsedTime(start).TotalSeconds;
            }
            finally
            {
                self.HeartBeatLock = false;
            }
        }
    }
}
