// Stand-in for Unity's Standard Assets CrossPlatformInputManager: a button set down (or up) by the host reads as down
// (or up) in the frame after.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, int> downs = new Dictionary<string, int>();
        static readonly Dictionary<string, int> ups = new Dictionary<string, int>();

        internal static void Reset()
        {
            downs.Clear();
            ups.Clear();
        }

        public static void SetButtonDown(string name) => downs[name] = Time.frameCount + 1;

        public static void SetButtonUp(string name) => ups[name] = Time.frameCount + 1;

        public static bool GetButtonDown(string name) => downs.TryGetValue(name, out var f) && f == Time.frameCount;

        public static bool GetButtonUp(string name) => ups.TryGetValue(name, out var f) && f == Time.frameCount;
    }
}
