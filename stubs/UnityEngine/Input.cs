// Part of the plain stand-in for the Unity engine: keyboard Input, fed by UnityHost.SetKey.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly List<(KeyCode key, bool down)> s_Events = new List<(KeyCode, bool)>();
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

        // A key pressed and released between two frames still counts as held in the frame it went down.
        public static bool GetKey(KeyCode key) => s_Held.Contains(key) || s_Down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);

        internal static void Set(KeyCode key, bool down)
        {
            lock (s_Events)
            {
                s_Events.Add((key, down));
            }
        }

        // Presses and releases since the last frame take effect for this frame.
        internal static void NextFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            lock (s_Events)
            {
                foreach ((KeyCode key, bool down) in s_Events)
                {
                    if (down && s_Held.Add(key))
                    {
                        s_Down.Add(key);
                    }
                    else if (!down && s_Held.Remove(key))
                    {
                        s_Up.Add(key);
                    }
                }
                s_Events.Clear();
            }
        }

        internal static void Reset()
        {
            lock (s_Events)
            {
                s_Events.Clear();
            }
            s_Held.Clear();
            s_Down.Clear();
            s_Up.Clear();
        }
    }
}
