/*
 * Holds one player's network flags, room identity, links to its scene transforms and actor, and a
 * reusable position and rotation sync message. Dispose resets the flags and destroys the player's
 * GameObject.
 */
using UnityEngine;

namespace ETModel
{
    public sealed class Gamer : Entity
    {
        public bool IsDisconnect;
        public bool IsSurvial;
        public bool IsDead;

        public long UserID { get; set; } // 玩家全局唯一ID

        public int RoomID
        {
            get; set;
        }

        public GamerInfo gamerInfo { get; private set; }

        public bool hasLocalControl { get; set; }

        public Vector3 targetPos { get; private set; }

        public float targetRot;

        public Transform gamerTrans;
        public Transform cmdModelTrans;
        public Transform modelTrans;
        public Actor actor;
        public int gamerState;
        public int gamerDmag;


        public float UploadInterval = 0.05f;

        public C2MP_Actor_SyncPR_Ntt syncPRMsg;

        /// <summary>
        /// UserID and RoomID are still unset here, because GamerFactory assigns them after
        /// creation. The configured UploadInterval replaces the 0.05 default.
        /// </summary>
        public void Awake(GamerInfo gamerinfo)
        {
            
            this.gamerInfo = gamerinfo;

            this.syncPRMsg = new C2MP_Actor_SyncPR_Ntt();
            
            this.IsDisconnect = false;
            this.UploadInterval = ClientStaticConfig.Instance.UploadInterval;
        }

        //更新玩家目标坐标
        public void SetPosition(Vector3 position)
        {
            targetPos = position;
        }

        //清理角色
        public override void Dispose()
        {
            // The IsDisposed guard keeps a second call from destroying the GameObject again, and
            // gamerTrans must be assigned before the first call.
            if (IsDisposed)
            {
                return;
            }
            IsDead = false;
            hasLocalControl = false;
            IsDisconnect = false;
            GameObject.Destroy(gamerTrans.gameObject);
            base.Dispose();
        }
    }
}
