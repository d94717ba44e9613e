// Part of the small working replacement for the ET framework: the scene and the event system everyone reaches.
namespace ETModel
{
    public static class Game
    {
        private static Scene scene;
        private static EventSystem eventSystem;

        /// <summary>
        /// Made on first use, and again after Close.
        /// </summary>
        public static Scene Scene
        {
            get
            {
                if (scene == null)
                {
                    scene = new Scene();
                }
                return scene;
            }
        }

        public static EventSystem EventSystem
        {
            get
            {
                if (eventSystem == null)
                {
                    eventSystem = new EventSystem();
                }
                return eventSystem;
            }
        }

        /// <summary>
        /// Disposes the scene and its components and forgets every other live component (for a restart).
        /// The systems and handlers registered by EventSystem.Add stay.
        /// </summary>
        public static void Close()
        {
            Scene closing = scene;
            scene = null;
            closing?.Dispose();
            eventSystem?.Clear();
        }
    }
}
