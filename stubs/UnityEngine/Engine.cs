// Part of the plain stand-in for the Unity engine: Screen, SystemInfo and GUI (nothing is drawn).
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    // The game's design size, landscape.
    public static class Screen
    {
        public static int width => 1136;
        public static int height => 640;
    }

    public static class SystemInfo
    {
        // Megabytes, as Unity reports it.
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    // Immediate-mode GUI: there is no screen to click, so no button is ever pressed.
    public static class GUI
    {
        public static bool Button(Rect position, string text) => false;
    }
}
