/*
 * Extension methods that run a room's game flow on GameControllerComponent. Server notifications
 * (enter, map change, reset, state sync, end) update the static curGameState and the curMapConfig
 * field, then ask GameController.Instance to load a map or UIManager to show the end page. Relayed
 * player broadcasts come in through PlayerSwitchDoor and SyncSceneProps, which find the sending
 * Actor and pass the event to whichever scene singleton is present. Reports go out through
 * SessionComponent.Instance.Session.Send. The code depends on a few orders: MapReset reloads
 * whatever EnterGame or MapChange last stored, and LevelCompleted and LevelFailed send only while
 * curGameState is InGame, which only SyncGameState can set.
 */
using System.Collections;
using System.Linq;
using Google.Protobuf.Collections;
using UnityEngine;

namespace ETModel
{
    /// <summary>
    /// The room's game flow: entering, map changes and resets, the end, and the broadcasts between players.
    /// </summary>
    public static class GameControllerComponentSystem
    {
        /// <summary>
        /// Stores the room id, lets GamerComponent build the room's gamers from the message, and
        /// then loads the first MapConfig whose MapType is Ready. LINQ First throws if the map
        /// config has no such entry.
        /// </summary>
        public static void EnterGame(this GameControllerComponent self, Actor_GamerEnterRoom_Ntt message)
        {
            self.RoomId = message.RoomId;
            Game.Scene.GetComponent<GamerComponent>().EnterGame(message);
            // From here the room is in Ready, so LevelCompleted and LevelFailed send nothing until
            // a state sync sets InGame.
            GameControllerComponent.curGameState = GameState.Ready;
            self.curMapConfig = MapConfigMgr.GetAll().First(map => map.MapType == MapType.Ready);
            GameController.Instance.SwitchMap(self.curMapConfig);
        }

        /// <summary>
        /// The looked-up config is stored as well as loaded, because MapReset later reloads
        /// curMapConfig without any map id of its own.
        /// </summary>
        public static void MapChange(this GameControllerComponent self, MP2C_Actor_MapChange_Ntt message)
        {
            self.curMapConfig = MapConfigMgr.TryGet(message.MapId);
            GameControllerComponent.curGameState = GameState.Ready;
            GameController.Instance.SwitchMap(self.curMapConfig);
        }

        /// <summary>
        /// SwitchMap reports a loaded map only for a new level, so the reload is reported here: the room
        /// plays again (InGame) once every member has reloaded. Reported when the reload is done: until
        /// then the old map still runs and would fail again (a tetris board full to the top).
        /// </summary>
        public static void MapReset(this GameControllerComponent self, MP2C_Actor_LevelReset message)
        {
            GameControllerComponent.curGameState = GameState.Ready;
            // The stored config is loaded again, and the reset message goes along with it to
            // SwitchMap.
            GameController.Instance.SwitchMap(self.curMapConfig, message);
            // The coroutine waits on whatever GameController.Instance.async holds once SwitchMap
            // has returned. It runs on GameController's MonoBehaviour because this static class
            // cannot start coroutines.
            GameController.Instance.StartCoroutine(ReportLoaded(GameController.Instance.async));
        }

        private static IEnumerator ReportLoaded(AsyncOperation load)
        {
            // In a Unity coroutine, yielding an AsyncOperation resumes once the operation is done;
            // yielding null resumes on the next frame.
            yield return load;
            SessionComponent.Instance.Session.Send(new C2MP_Actor_LoadSceneOver_Ntt());
        }

        /// <summary>
        /// The int is cast without a range check. For example, State 2 becomes InGame and allows
        /// level reports again, while an unnamed value such as 7 matches none of the checks, so
        /// nothing is reported.
        /// </summary>
        public static void SyncGameState(this GameControllerComponent self, Actor_SyncGamerState_Ntt message)
        {
            GameControllerComponent.curGameState = (GameState)message.State;
        }

        /// <summary>
        /// The message carries no fields; success and failure open the same UIEnd page.
        /// </summary>
        public static void GamerCompleted(this GameControllerComponent self, MP2C_Actor_LevelCompleted_Ntt message)
        {
            UIManager.Instance.ShowUI("UIEnd");
        }

        public static void GamerFailed(this GameControllerComponent self, MP2C_Actor_LevelFailed_Ntt message)
        {
            UIManager.Instance.ShowUI("UIEnd");
        }

        /// <summary>
        /// State 1 puts the sender in the door and any other value takes it out. Every client
        /// updates the actor, but only the host goes on to check whether the level is done.
        /// </summary>
        public static void PlayerSwitchDoor(this GameControllerComponent self, C2C_Actor_SwitchDoor message)
        {
            Actor sender = GetActor(message.UserID);
            if (sender == null)
            {
                return;
            }
            sender.SwtitchDoor(message.State == 1);
            // All() over an empty allActors is true. LevelCompleted repeats the host check and
            // also requires InGame, so outside play nothing is sent even when every actor is in.
            if (Game.Scene.GetComponent<GamerComponent>().IsHost() && GameController.Instance.allActors.Values.All(actor => actor.inDoor))
            {
                self.LevelCompleted();
            }
        }

        /// <summary>
        /// Hands a broadcast to the scene object it is for; a map without that object ignores it.
        /// </summary>
        public static void SyncSceneProps(this GameControllerComponent self, C2C_Actor_Brocast message)
        {
            // A UserID that GamerComponent does not know drops the whole broadcast, whatever its
            // Type.
            Actor sender = GetActor(message.UserID);
            if (sender == null)
            {
                return;
            }
            // IParams is indexed by position with no length check, so the sender of each Type must
            // fill every position its case reads.
            RepeatedField<int> p = message.IParams;
            // There is no default case: a Type with no case here, such as
            // TrafficLightType.FallDrownRed (27), passes through doing nothing.
            switch ((BrocastType)message.Type)
            {
                case BrocastType.UseSkill:
                    sender.actorSkill.CurSkill = (SkillType)p[0];
                    break;
                case BrocastType.Key:
                    if (Key.s_Instace != null)
                    {
                        // The sender becomes the actor carrying the key.
                        Key.s_Instace.actor = sender;
                        Key.s_Instace.isBringKey = true;
                    }
                    break;
                case BrocastType.CollapseGround:
                    if (FallGround.s_Instance != null) FallGround.s_Instance.GroundDown(p[0]);
                    break;
                case BrocastType.CollectionItem:
                    if (CollectionGold.s_Instance != null) CollectionGold.s_Instance.DestroyCollection(p[0]);
                    break;
                case BrocastType.AuditingCountDown:
                    if (BtnCountDown.s_Instance != null) BtnCountDown.s_Instance.BtnOff(p[0]);
                    if (UICountDown.s_Instance != null) UICountDown.s_Instance.SecondDelay();
                    break;
                case BrocastType.IsElectricity:
                    if (PropManager.Instance != null) PropManager.Instance.syncElectricity.IsTouch();
                    break;
                case BrocastType.WallButton:
                    // The layout is [flag, value]. For example, IParams [0, 3] calls WallScale(3,
                    // true), and [1, 3] calls WallScale(3, false).
                    if (BaseWall.s_Instance != null) BaseWall.s_Instance.WallScale(p[1], p[0] == 0);
                    break;
                case BrocastType.Vote:
                    // Only 1 counts as a yes; every other value is a no. There is no null check on
                    // GameController.Instance here.
                    GameController.Instance.Vote(p[0] == 1);
                    break;
                case BrocastType.RestartVote:
                    if (UISelectRestart.s_Instance != null) UISelectRestart.s_Instance.ShowPlayerAvatar(sender.id);
                    break;
                case BrocastType.PlayerButton:
                    // Same [flag, value] layout as WallButton, with the sending actor passed as
                    // well.
                    if (BasePlayer.s_Instance != null) BasePlayer.s_Instance.PlayerScale(p[1], p[0] == 0, sender);
                    break;
                case BrocastType.DontTouchButton:
                    // Only p[1] is read; p[0] is still expected to be present.
                    if (BaseDont.s_Instance != null) BaseDont.s_Instance.IsTouch(p[1]);
                    break;
                case BrocastType.BoxHorizontal:
                    if (BaseBox.s_Instance == null) break;
                    // The layout is [action, flag, value]. For example, [0, 1, 5] calls
                    // AddMoveBox(5, sender, BoxHl, true). Any action other than 0, not only
                    // Stop2Pull, calls RemoveBox with 0.
                    if (p[0] == (int)BoxAction.Push2Actor) BaseBox.s_Instance.AddMoveBox(p[2], sender, BoxType.BoxHl, p[1] == 1);
                    else BaseBox.s_Instance.RemoveBox(0, sender, BoxType.BoxHl);
                    break;
                case BrocastType.BoxVertical:
                    if (BaseBox.s_Instance == null) break;
                    // The vertical layout has no flag, only [action, value]. For example, [0, 7]
                    // calls AddMoveBox(7, sender, BoxVl).
                    if (p[0] == (int)BoxAction.Push2Actor) BaseBox.s_Instance.AddMoveBox(p[1], sender, BoxType.BoxVl);
                    else BaseBox.s_Instance.RemoveBox(0, sender, BoxType.BoxVl);
                    break;
                case BrocastType.CannoCreate:
                    if (CannonPot.Instance != null) CannonPot.Instance.SyncCannoCreate();
                    break;
                case BrocastType.TetrisInput:
                    // Tetris input is keyed by the sending actor's id, with the input value in
                    // p[0].
                    if (TetrisController.Instance != null) TetrisController.Instance.TetrisControl(sender.id, p[0]);
                    break;
                case BrocastType.CannoDestory:
                    if (CannonPot.Instance != null) CannonPot.Instance.SyncCannoDestory();
                    break;
                case BrocastType.Ball:
                    // The whole message is passed on, so these handlers read FParams or Data
                    // themselves.
                    if (BallManager.instance != null) BallManager.instance.SyncBallVelocity(message);
                    break;
                case BrocastType.BricksCleared:
                    if (BallManager.instance != null) BallManager.instance.SyncGameOver();
                    break;
                case BrocastType.CannoPos:
                    if (CannonPot.Instance != null) CannonPot.Instance.SyncCannoPos(message);
                    break;
                case BrocastType.GravityGun:
                    // All three int parameters are passed on in order, together with the sending
                    // actor.
                    if (PropManager.Instance != null) PropManager.Instance.syncGravityGun.SyncGravityGunRaycastState(sender, p[0], p[1], p[2]);
                    break;
                case BrocastType.BulletPosition:
                    if (BulletManager.instance != null) BulletManager.instance.SyncBulletPosition(message);
                    break;
                case BrocastType.BulletDestory:
                    if (BulletManager.instance != null) BulletManager.instance.SyncBulletDestoryOrCreate(message);
                    break;
                case BrocastType.MoveWall:
                    if (BaseMoveWall.Instance != null) BaseMoveWall.Instance.SyncMoveWallPos(message);
                    break;
                case BrocastType.PlayerHideOrShow:
                    if (BulletManager.instance != null) BulletManager.instance.SyncPlayerHideOrShow(message);
                    break;
                case BrocastType.Monster:
                    if (Monster.Instance != null) Monster.Instance.SyncMonsterPos(message);
                    break;
                case BrocastType.GunColor:
                    if (BulletManager.instance != null) BulletManager.instance.SyncGunColor(message);
                    break;
                case BrocastType.TetrisFallDown:
                    // Same layout as TetrisInput: the sender's id and one value in p[0].
                    if (TetrisController.Instance != null) TetrisController.Instance.FallDown(sender.id, p[0]);
                    break;
            }
        }

        public static void BrocastActorMessage(this GameControllerComponent self, BrocastType type, RepeatedField<int> iParams = null,
            RepeatedField<float> fParams = null, SyncObjectData data = null)
        {
            // Builds a relay message. Type is stored as the int of BrocastType and Data is set
            // only when given.
            C2C_Actor_Brocast message = new C2C_Actor_Brocast { Type = (int)type, Data = data };
            // Null leaves the message's own empty list in place; otherwise the caller's list
            // object is assigned, not copied.
            if (iParams != null) message.IParams = iParams;
            if (fParams != null) message.FParams = fParams;
            SessionComponent.Instance.Session.Send(message);
        }

        /// <summary>
        /// The host reports the level done while it is being played; after LevelNumber levels the run ends (MapId 0).
        /// </summary>
        public static void LevelCompleted(this GameControllerComponent self)
        {
            // A non-host client, or any client while the room is in Ready, sends nothing.
            if (!Game.Scene.GetComponent<GamerComponent>().IsHost() || GameControllerComponent.curGameState != GameState.InGame)
            {
                return;
            }
            // The test is strictly less than. For example, with LevelNumber 5, gameProgress 4
            // sends a random map id, while gameProgress 5 sends 0.
            int next = GameController.Instance.gameProgress < ClientStaticConfig.Instance.LevelNumber ? MapConfigMgr.GetRandomMap().Id : 0;
            SessionComponent.Instance.Session.Send(new C2MP_Actor_LevelCompleted_Ntt { MapId = next });
        }

        /// <summary>
        /// Any player may report failure, not just the host. Result is passed through to the server
        /// as it is.
        /// </summary>
        public static void LevelFailed(this GameControllerComponent self, int result)
        {
            if (GameControllerComponent.curGameState != GameState.InGame)
            {
                return;
            }
            // Setting Ready before sending means repeated failures in one level send only one
            // report, until a state sync sets InGame again.
            GameControllerComponent.curGameState = GameState.Ready;
            SessionComponent.Instance.Session.Send(new C2MP_Actor_LevelFailed_Ntt { Result = result });
        }

        /// <summary>
        /// This player leaves the room; the caller then goes home, so the game here ends as on a kick.
        /// </summary>
        public static void MySelfFailed(this GameControllerComponent self)
        {
            // The leave notice is sent before the local game is ended.
            SessionComponent.Instance.Session.Send(new C2MP_Actor_LeaveGame_Ntt());
            GameController.Instance.GameOver();
        }

        public static void Clear(this GameControllerComponent self)
        {
            Game.Scene.GetComponent<GamerComponent>().Clear();
            // With BACKMAINPAGE set, LoginHelper.OnSessionDropped reports that no game was
            // running.
            GameControllerComponent.curGameState = GameState.BACKMAINPAGE;
        }

        /// <summary>
        /// Returns null both for an unknown user and for a gamer that has no actor; callers drop
        /// the message in either case.
        /// </summary>
        private static Actor GetActor(long userId)
        {
            Gamer gamer = Game.Scene.GetComponent<GamerComponent>().Get(userId);
            return gamer == null ? null : gamer.actor;
        }
    }
}
