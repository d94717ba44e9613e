/*
 * Runs every frame for each Gamer. A gamer with local control counts time and calls UpLoadPR after
 * UploadInterval passes. Any other gamer eases its transform toward targetPos.
 */
using UnityEngine;

namespace ETModel
{
    [ObjectSystem]
    public class GamerUpdateSystem : UpdateSystem<Gamer>
    {
        private float uploadTimer;
        public override void Update(Gamer self)
        {
            if (self.hasLocalControl)
            {
                // The send happens on the first frame after the timer passes the interval. That
                // frame adds no time, because the timer is reset to 0.
                if (uploadTimer > self.UploadInterval)
                {
                    uploadTimer = 0;
                    GamerSystem.UpLoadPR(self);
                }
                else
                {
                    uploadTimer += Time.deltaTime;
                }
            }
            else
            {
                Vector3 curPos = self.gamerTrans.position;
                // The first lerp covers 20×deltaTime of the gap, which is 40% at 0.02 s. The
                // fraction is clamped at 1, so frames of 0.05 s or longer snap to targetPos. The
                // second lerp scales by deltaTime/smoothDeltaTime, which is close to 1 on steady
                // frames.
                Vector3 tarPos = Vector3.Lerp(curPos, self.targetPos, Time.deltaTime * 20);
                Vector3 endPos = Vector3.Lerp(curPos, tarPos, Time.deltaTime / Time.smoothDeltaTime);
                self.gamerTrans.position = endPos;
            }
        }
    }
}
