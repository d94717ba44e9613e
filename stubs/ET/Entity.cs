// Part of the small working replacement for the ET framework: components, entities that own components, the scene.
using System;
using System.Collections.Generic;

namespace ETModel
{
    public class Component : IDisposable
    {
        /// <summary>
        /// The entity this component was added to; null for one made by ComponentFactory.
        /// </summary>
        public Entity Parent { get; internal set; }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Takes the component off its entity and out of the Update and Load systems. A second call does nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            IsDisposed = true;
            Game.EventSystem.Remove(this);
            if (Parent != null)
            {
                Parent.Detach(this);
                Parent = null;
            }
        }
    }

    /// <summary>
    /// A component that holds other components, at most one of each type. Disposing it disposes them.
    /// </summary>
    public class Entity : Component
    {
        private readonly Dictionary<Type, Component> components = new Dictionary<Type, Component>();

        public K AddComponent<K>() where K : Component, new()
        {
            K component = Attach<K>();
            Game.EventSystem.Awake(component);
            return component;
        }

        public K AddComponent<K, A>(A a) where K : Component, new()
        {
            K component = Attach<K>();
            Game.EventSystem.Awake(component, a);
            return component;
        }

        public K GetComponent<K>() where K : Component
        {
            components.TryGetValue(typeof(K), out Component component);
            return (K)component;
        }

        public void RemoveComponent<K>() where K : Component
        {
            GetComponent<K>()?.Dispose();
        }

        public override void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            foreach (Component component in new List<Component>(components.Values))
            {
                component.Dispose();
            }
            components.Clear();
            base.Dispose();
        }

        internal void Detach(Component component)
        {
            if (components.TryGetValue(component.GetType(), out Component held) && held == component)
            {
                components.Remove(component.GetType());
            }
        }

        private K Attach<K>() where K : Component, new()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
            if (components.ContainsKey(typeof(K)))
            {
                throw new InvalidOperationException($"{GetType().Name} already has a {typeof(K).Name}");
            }
            K component = new K();
            component.Parent = this;
            components.Add(typeof(K), component);
            Game.EventSystem.Register(component);
            return component;
        }
    }

    public sealed class Scene : Entity
    {
    }
}
