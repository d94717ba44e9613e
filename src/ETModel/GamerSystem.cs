/*
 * Extension methods that tie a Gamer to its spawned actor and keep positions in step with the
 * server. GenerateGamerModel fills actor and gamerTrans from GameController, and it must run
 * before SyncGamerData, ResetPos or UpLoadPR. SetInput and UpLoadPR guard against a missing
 * transform, but they do not check for a missing actor. UpLoadPR sends this gamer's position,
 * animation state and facing only when they differ from the last message sent. SyncGamerData
 * applies incoming data of the same shape.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
namespace ETModel
{
    public static class GamerSystem
    {
        public static void SetLocalControl(this Gamer self)
        {
            self.hasLocalControl = true;
        }
        /// <summary>
        /// Moves the transform at once and also hands the same point to SetPosition, so both agree
        /// on the new position.
        /// </summary>
        public static void ResetPos(this Gamer self,Vector3 pos)
        {
            self.gamerTrans.position = pos;
            self.SetPosition(pos);
        }

        public static void GenerateGamerModel(this Gamer self)
        {
            self.actor = GameController.Instance.GenerateActor(self.hasLocalControl,self.RoomID, self.gamerInfo.Bundle.Name);
            self.gamerTrans = self.actor.transform;
        }
        
        public static void SetInput(this Gamer self,Vector3 moveDir)
        {
            if (self.gamerTrans != null)
            {
                // The direction is scaled by the frame time, so it is a speed in units per second.
                // For example, (2,0,0) over a 0.02 s frame moves 0.04 units. Translate with one
                // argument moves in the transform's local space.
                self.gamerTrans.Translate(moveDir * Time.deltaTime);
            }
        }

        public static void SyncGamerData(this Gamer self,GamerData data)
        {
            // Only X and Y come from the data. Z is always set to -0.5.
            self.SetPosition(new Vector3(data.X, data.Y, -0.5f));
            self.actor.SetState((ActorAniamtionState) data.State);
            // This reads the same encoding UpLoadPR writes: RY is 1 when the actor faces right and
            // 0 otherwise.
            self.actor.UpdateFacing(data.RY > 0);
        }
        
        public static void UpLoadPR(this Gamer self)
        {
            // Nothing is sent outside the InGame and Ready states.
            if (GameControllerComponent.curGameState != GameState.InGame && GameControllerComponent.curGameState != GameState.Ready)
            {
                return;
            }
            
            if (self.gamerTrans != null)
            {
                var curPos = self.gamerTrans.position;
                var curState = (int)self.actor.actorAniData.CurAniState;
                int ry = self.actor.faceRight ? 1 : 0;
                bool need=true;
                // The reused message's Data serves as the record of what was last sent. A null
                // Data on the first call forces a send. After that, a send is skipped only when X,
                // Y, state and facing all match exactly.
                if (self.syncPRMsg.Data != null&&self.syncPRMsg.Data.X==curPos.x&&self.syncPRMsg.Data.Y==curPos.y&&
                    self.syncPRMsg.Data.State == curState&&self.syncPRMsg.Data.RY==ry)
                {
                    need = false;
                }
                if (need)
                {
                    GamerData gamerData = new GamerData();
                    gamerData.UserID = self.UserID;
                    gamerData.X = curPos.x;
                    gamerData.Y = curPos.y;
                    gamerData.State = curState;
                    gamerData.RY = ry;
                    // The same message object is resent with new Data, and that Data becomes the
                    // baseline for the next comparison.
                    self.syncPRMsg.Data = gamerData;
                    Game.Scene.GetComponent<SessionComponent>().Session.Send(self.syncPRMsg);
                }
            }
        }
    }
}
