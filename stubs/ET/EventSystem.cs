// Part of the small working replacement for the ET framework: [ObjectSystem] Awake/Update/Load systems and [MessageHandler] handlers, found by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ETModel
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ObjectSystemAttribute : Attribute
    {
    }

    internal interface IObjectSystem
    {
        Type ComponentType { get; }
    }

    internal interface IAwakeSystem : IObjectSystem
    {
        void Run(object component);
    }

    internal interface IAwakeSystem<A> : IObjectSystem
    {
        void Run(object component, A a);
    }

    internal interface IUpdateSystem : IObjectSystem
    {
        void Run(object component);
    }

    internal interface ILoadSystem : IObjectSystem
    {
        void Run(object component);
    }

    public abstract class AwakeSystem<T> : IAwakeSystem
    {
        Type IObjectSystem.ComponentType => typeof(T);

        void IAwakeSystem.Run(object component)
        {
            Awake((T)component);
        }

        public abstract void Awake(T self);
    }

    public abstract class AwakeSystem<T, A> : IAwakeSystem<A>
    {
        Type IObjectSystem.ComponentType => typeof(T);

        void IAwakeSystem<A>.Run(object component, A a)
        {
            Awake((T)component, a);
        }

        public abstract void Awake(T self, A a);
    }

    public abstract class UpdateSystem<T> : IUpdateSystem
    {
        Type IObjectSystem.ComponentType => typeof(T);

        void IUpdateSystem.Run(object component)
        {
            Update((T)component);
        }

        public abstract void Update(T self);
    }

    public abstract class LoadSystem<T> : ILoadSystem
    {
        Type IObjectSystem.ComponentType => typeof(T);

        void ILoadSystem.Run(object component)
        {
            Load((T)component);
        }

        public abstract void Load(T self);
    }

    public sealed class EventSystem
    {
        private readonly HashSet<Assembly> assemblies = new HashSet<Assembly>();
        // One instance of each system class, listed under the exact component type it serves.
        private readonly Dictionary<Type, List<IObjectSystem>> systems = new Dictionary<Type, List<IObjectSystem>>();
        private readonly Dictionary<Type, List<IMHandler>> handlers = new Dictionary<Type, List<IMHandler>>();
        // Live components, in the order they were made.
        private readonly List<Component> components = new List<Component>();

        /// <summary>
        /// Registers every [ObjectSystem] class and [MessageHandler] AMHandler of the assembly. Adding the same
        /// assembly again does nothing.
        /// </summary>
        public void Add(Assembly assembly)
        {
            if (!assemblies.Add(assembly))
            {
                return;
            }
            foreach (Type type in assembly.GetTypes())
            {
                if (type.IsAbstract || type.ContainsGenericParameters)
                {
                    continue;
                }
                if (type.IsDefined(typeof(ObjectSystemAttribute), false))
                {
                    if (!(Activator.CreateInstance(type) is IObjectSystem system))
                    {
                        throw new InvalidOperationException($"[ObjectSystem] {type.Name} is not an Awake, Update or Load system");
                    }
                    ListOf(systems, system.ComponentType).Add(system);
                }
                if (type.IsDefined(typeof(MessageHandlerAttribute), false))
                {
                    if (!(Activator.CreateInstance(type) is IMHandler handler))
                    {
                        throw new InvalidOperationException($"[MessageHandler] {type.Name} is not an AMHandler<T>");
                    }
                    ListOf(handlers, handler.MessageType).Add(handler);
                }
            }
        }

        public void Awake(Component component)
        {
            // In this stub, an exception from an Awake system leaves the method, so the
            // component's remaining Awake systems do not run. ET catches and logs the exception
            // for each system and goes on.
            foreach (IObjectSystem system in SystemsOf(component))
            {
                (system as IAwakeSystem)?.Run(component);
            }
        }

        public void Awake<A>(Component component, A a)
        {
            foreach (IObjectSystem system in SystemsOf(component))
            {
                (system as IAwakeSystem<A>)?.Run(component, a);
            }
        }

        /// <summary>
        /// Runs the Update systems of every live component, once per game frame. Components made during the call
        /// wait for the next one; components disposed during it are skipped.
        /// </summary>
        public void Update()
        {
            foreach (Component component in components.ToArray())
            {
                foreach (IObjectSystem system in SystemsOf(component))
                {
                    if (component.IsDisposed)
                    {
                        break;
                    }
                    try
                    {
                        (system as IUpdateSystem)?.Run(component);
                    }
                    catch (Exception e)
                    {
                        // As a game engine does for a failing Update: report it and go on with the others.
                        Console.Error.WriteLine(e);
                    }
                }
            }
        }

        public void Load()
        {
            // Unlike Update above, this stub does not catch an exception from a Load system, so
            // one failure stops the whole pass. ET logs the exception and goes on with the
            // remaining systems.
            foreach (Component component in components.ToArray())
            {
                foreach (IObjectSystem system in SystemsOf(component))
                {
                    if (component.IsDisposed)
                    {
                        break;
                    }
                    (system as ILoadSystem)?.Run(component);
                }
            }
        }

        internal void Register(Component component)
        {
            components.Add(component);
        }

        internal void Remove(Component component)
        {
            components.Remove(component);
        }

        internal void Clear()
        {
            components.Clear();
        }

        internal List<IMHandler> GetHandlers(Type messageType)
        {
            handlers.TryGetValue(messageType, out List<IMHandler> list);
            return list;
        }

        private IEnumerable<IObjectSystem> SystemsOf(Component component)
        {
            if (systems.TryGetValue(component.GetType(), out List<IObjectSystem> list))
            {
                return list;
            }
            return Array.Empty<IObjectSystem>();
        }

        private static List<V> ListOf<V>(Dictionary<Type, List<V>> table, Type key)
        {
            if (!table.TryGetValue(key, out List<V> list))
            {
                list = new List<V>();
                table.Add(key, list);
            }
            return list;
        }
    }
}
