namespace ETModel
{
    /// <summary>
    /// The room's game state on Game.Scene: the room id, the map being played and the state.
    /// </summary>
    public class GameControllerComponent : Component
    {
        public static GameControllerComponent Instance;
        public static GameState curGameState;

        public MapConfig curMapConfig;
        public long RoomId;
    }

    [ObjectSystem]
    public class GameControllerComponentAwakeSystem : AwakeSystem<GameControllerComponent>
    {
        public override void Awake(GameControllerComponent self)
        {
            GameControllerComponent.Instance = self;
            GameControllerComponent.curGameState = GameState.BACKMAINPAGE;
        }
    }
}
