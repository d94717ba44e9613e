// Part of the plain stand-in for the Unity engine: Resources, giving what the host registered by path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_Placeholders = new Dictionary<(string, Type), Object>();

        public static Object Load(string path)
        {
            if (UnityHost.s_Resources.TryGetValue(path, out Object asset))
            {
                return asset;
            }
            return UnityHost.s_ResourceSets.TryGetValue(path, out Object[] set) && set.Length > 0 ? set[0] : null;
        }

        // Art nobody registered (a Sprite or AudioClip) is a blank one named after the file; anything else is null.
        public static T Load<T>(string path) where T : Object
        {
            if (Load(path) is T found)
            {
                return found;
            }
            if (typeof(T) != typeof(Sprite) && typeof(T) != typeof(AudioClip))
            {
                return null;
            }
            if (!s_Placeholders.TryGetValue((path, typeof(T)), out Object blank))
            {
                blank = (Object)Activator.CreateInstance(typeof(T), true);
                blank.name = path.Substring(path.LastIndexOf('/') + 1);
                s_Placeholders[(path, typeof(T))] = blank;
            }
            return (T)blank;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            if (UnityHost.s_ResourceSets.TryGetValue(path, out Object[] set))
            {
                return set.OfType<T>().ToArray();
            }
            return Load(path) is T one ? new[] { one } : new T[0];
        }
    }
}
