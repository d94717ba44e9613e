/*
 * Each frame, starts an unawaited heartbeat send once the timer reaches the interval while
 * unlocked, then restarts the timer. Unscaled time keeps counting even when the game's time scale
 * is zero.
 */
using UnityEngine;

namespace ETModel
{
    [ObjectSystem]
    public class HeartBeatComponentUpdateSystem : UpdateSystem<HeartBeatComponent>
    {
        public override void Update(HeartBeatComponent self)
        {
            if (!self.HeartBeatLock && self.HeartBeatTimer >= self.HeartBeatInterval)
            {
                HeartBeatComponentSystem.SendHearBeat(self).Coroutine();
                self.HeartBeatTimer = 0;
            }
            else
            {
                self.HeartBeatTimer += UnityEngine.Time.unscaledDeltaTime;
            }

        }
    }
}
