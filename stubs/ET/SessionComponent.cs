// Part of the small working replacement for the ET framework: the scene's component that holds the game session.
namespace ETModel
{
    public class SessionComponent : Component
    {
        public static SessionComponent Instance;

        public Session Session;

        public override void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            base.Dispose();
            Session?.Dispose();
            Session = null;
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }

    [ObjectSystem]
    public class SessionComponentAwakeSystem : AwakeSystem<SessionComponent>
    {
        public override void Awake(SessionComponent self)
        {
            SessionComponent.Instance = self;
        }
    }
}
