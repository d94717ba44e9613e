/*
 * Applies server room messages to GamerComponent: entering builds the local and remote gamers,
 * leaving removes actors and disposes gamers, and sync messages update remote poses. Every removal
 * goes through GamerComponent.Remove, so the host is recomputed and the levels restart each time.
 */
using System.Collections.Generic;

namespace ETModel
{
    public static class GamerComponentSystem
    {
        //玩家进入游戏
        public static void EnterGame(this GamerComponent self, Actor_GamerEnterRoom_Ntt msg)
        {
            var myGamerInfo          = msg.MyGamer;
		    var gamer = GamerFactory.Create(myGamerInfo);
              
            //更新本地玩家指定控制
		    GamerSystem.SetLocalControl(gamer);

            // myGamer is assigned before Add because the host lookup in IsHost starts from it;
            // local control is already set when Add generates the model.
            self.myGamer =  gamer;
            self.Add(myGamerInfo.UserID, gamer);

            //初始化其他玩家
            for (var i = 0; i < msg.Gamers.Count; i++)
            {
                var gamerInfo = msg.Gamers[i];
                // Gamers already registered are skipped, so no duplicate entity or model is
                // created.
                Gamer gamerEntity =self.Get(gamerInfo.UserID);
                if (gamerEntity==null)
                {
                    gamerEntity = GamerFactory.Create(gamerInfo);
                    self.Add(gamerEntity.UserID, gamerEntity);
                }
            }

            // IsHost computes HostId only if it is still -1.
            if (self.IsHost())
            {
                Reporter.Event("StartGame");
            }
        }

        //玩家离开游戏
        public static void GamerLeaveGame(this GamerComponent self, MP2C_Actor_LeaveGame_Ntt msg)
        {

            // The leaver must still be registered, since a null from Get would throw on .actor.
            GameController.Instance.RemoveAcotr(self.Get(msg.UserID).actor);
            self.ClearDisconnectGamer(msg.UserID);
        }

        //玩家离开游戏
        public static void ClearDisconnectGamer(this GamerComponent self, long userId)
        {
            // Matches are collected first because removing from idGamers while enumerating its
            // Values throws. Besides userId, every gamer flagged IsDisconnect is removed too.
            List<Gamer> needRemoveGamer = new List<Gamer>();
            foreach (var gamer in self.idGamers.Values)
            {
                if(gamer.IsDisconnect || gamer.UserID == userId)
                {
                    needRemoveGamer.Add(gamer);
                }
            }

            // Each Remove restarts the ball and bullet levels, so removing two gamers restarts
            // them twice.
            for (var i = 0; i < needRemoveGamer.Count; i++)
            {
                var gamer = needRemoveGamer[i];
                self.Remove(gamer.UserID);
                gamer.Dispose();
            }
        }

        /// <summary>
        /// 通过RoomID获取玩家
        /// </summary>
        /// <param name="roomId">玩家RoomID</param>
        public static Gamer GetGamerByRoomID(this GamerComponent self, int roomId)
        {
            foreach (var gamer in self.idGamers.Values)
            {
                if(gamer.RoomID == roomId)
                {
                    return gamer;
                }
            }
            return null;
        }

        //清空所有玩家
        public static void Clear(this GamerComponent self)
        {
            foreach (var gamer in self.idGamers.Values)
            {
                gamer.Dispose();
            }
            // Resetting HostId makes the next IsHost recompute the host.
            self.HostId = -1;
            self.idGamers.Clear();
        }

        /// <summary>
        /// 同步玩家姿态
        /// </summary>
        public static void SyncGamers(this GamerComponent self, MP2C_Actor_SyncPR_Ntt msg)
        {
            var gamerDatas = msg.GamerDatas;
            for (var i = 0; i < gamerDatas.Count; i++)
            {
                if(self.Get(gamerDatas[i].UserID) == null)
                {
                    continue;
                }

                // Locally controlled gamers are skipped, so server data never overwrites the local
                // player's own pose.
                if (!self.Get(gamerDatas[i].UserID).hasLocalControl)
                {
                    Gamer gamer = self.Get(gamerDatas[i].UserID);
                    if (gamer == null)
                    {
                        continue;
                    }
                    GamerSystem.SyncGamerData(gamer, gamerDatas[i]);
                }
            }
        }
    }
}
