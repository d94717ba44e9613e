// Part of the small working replacement for the ET framework: components made outside an entity, with their Awake.
namespace ETModel
{
    public static class ComponentFactory
    {
        /// <summary>
        /// A new component, live for Update systems, after its Awake system ran. There is no pool: fromPool is
        /// accepted for the callers and a new instance is made either way.
        /// </summary>
        public static T Create<T>(bool fromPool = false) where T : Component, new()
        {
            T component = new T();
            Game.EventSystem.Register(component);
            Game.EventSystem.Awake(component);
            return component;
        }

        public static T Create<T, A>(A a, bool fromPool = false) where T : Component, new()
        {
            T component = new T();
            Game.EventSystem.Register(component);
            Game.EventSystem.Awake(component, a);
            return component;
        }
    }
}
