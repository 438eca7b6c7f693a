// Stand-in for the Unity engine's QualitySettings: the quality level in use, an index into the levels, lowest first.
namespace UnityEngine
{
    public sealed class QualitySettings
    {
        // Unity's six default levels; a desktop player starts at the highest.
        private const int Levels = 6;
        private static int s_level = Levels - 1;

        private QualitySettings() { }

        public static int GetQualityLevel() { return s_level; }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { s_level = Mathf.Clamp(index, 0, Levels - 1); }
    }
}
