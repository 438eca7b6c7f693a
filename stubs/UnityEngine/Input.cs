// Stand-in for the Unity engine's Input and KeyCode: a key the host presses is down for the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, Escape }

    public sealed class Input
    {
        internal static readonly HashSet<KeyCode> ms_Down = new HashSet<KeyCode>();

        private Input() { }

        public static bool GetKeyDown(KeyCode key) { return ms_Down.Contains(key); }
    }
}
