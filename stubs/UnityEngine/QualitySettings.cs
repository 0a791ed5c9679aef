// Plain stand-in of Unity's QualitySettings: six levels, 0 to 5; only the current level's index is kept.
namespace UnityEngine
{
    public static class QualitySettings
    {
        const int Highest = 5;
        static int level = Highest;

        /// <summary>Back to the highest level; called when the engine state is reset.</summary>
        internal static void ResetState() { level = Highest; }

        public static int GetQualityLevel() { return level; }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, Highest); }

        public static void IncreaseLevel(bool applyExpensiveChanges) { SetQualityLevel(level + 1, applyExpensiveChanges); }

        public static void DecreaseLevel(bool applyExpensiveChanges) { SetQualityLevel(level - 1, applyExpensiveChanges); }
    }
}
