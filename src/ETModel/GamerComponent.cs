/*
 * Keeps the room's gamers keyed by UserID, tracks the local gamer, and takes the gamer with the
 * smallest RoomID as host. Adding a gamer builds its model; removing one recomputes the host and
 * restarts the ball and bullet levels. HostId is cached: Remove recomputes it every time, and
 * IsHost fills it only while it is -1.
 */
using ETModel;
using System.Collections.Generic;
using UnityEngine;

namespace ETModel
{
    /// <summary>
    /// 管理房间内的所有玩家
    /// </summary>
	public class GamerComponent : Component
    {
        public Dictionary<long, Gamer> idGamers = new Dictionary<long, Gamer>();       //储存游戏身玩家容器

        /// <summary>
        /// Holds a RoomID, not a UserID; -1 means the host has not been computed yet.
        /// </summary>
        public int HostId = -1;

        public Gamer myGamer;           //本地玩家

        /// <summary>
        /// 通过玩家ID得玩家Gamer
        /// </summary>
        /// <param name="userId">玩家ID</param>
        /// <returns></returns>
        public Gamer Get(long userId)
        {
            Gamer gamer = null;
            idGamers.TryGetValue(userId, out gamer);
            return gamer;
        }

        /// <summary>
        /// 判断本地有无玩家
        /// </summary>
        public bool HasGamer(long userId)
        {
            return idGamers.ContainsKey(userId);
        }

        /// <summary>
        /// 从游戏中卸载一个玩家
        /// </summary>
        /// <param name="userId">玩家ID</param>
        public void Remove(long userId)
        {
            if (idGamers.ContainsKey(userId))
            {
                idGamers.Remove(userId);
            }
            // Recomputed even when userId was not present.
            HostId = GetHostId();
            if (BallManager.instance != null)
            {
                BallManager.instance.RestartLevel();
            }
            if (BulletManager.instance != null)
            {
                BulletManager.instance.RestartLevel();
            }
        }

        /// <summary>
        /// 玩家加入游戏
        /// </summary>
        /// <param name="userId">玩家ID</param>
        public void Add(long userId, Gamer gamer)
        {
            // A duplicate UserID is ignored, and no second model is generated.
            if (!HasGamer(userId))
            { 
                idGamers.Add(userId, gamer);
                GamerSystem.GenerateGamerModel(gamer);
            }
        }

        /// <summary>
        /// 取RoomID最小的玩家作为房主
        /// </summary>
        /// <returns></returns>
        public int GetHostId()
        {
            // Starts from myGamer, so myGamer must be set. The strict comparison keeps the earlier
            // gamer on ties. Example: local RoomID 3 with others 1 and 5 gives 1.
            var firstGamer = myGamer;
            foreach (var gamer in idGamers.Values)
            {
                if (firstGamer.RoomID > gamer.RoomID)
                {
                    firstGamer = gamer;
                }
            }
           
            return firstGamer.RoomID;
        }

        /// <summary>
        /// 判断是否为房主
        /// </summary>
        public bool IsHost()
        {
            if (HostId == -1)
            {
                HostId = GetHostId();
            }
           
             return HostId == myGamer.RoomID;
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
