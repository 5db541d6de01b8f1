/*
 * Holds an enabled flag and a level for a stream, compared by value through EqualsState.
 */
namespace RequestProcessors
{
    using System;

    class StreamState
    {
        public Boolean GetIsEnabled() { return isEnabled; }
        public void SetIsEnabled(Boolean value) { isEnabled = value; }
        Boolean isEnabled;

        public int GetLevel() { return level; }
        public void SetLevel(int value) { level = value; }
        int level;

        /// <summary>
        /// Equal only when both flag and level match; a null other throws on its first getter call.
        /// </summary>
        public bool EqualsState(StreamState other)
        {
            return this.GetIsEnabled() == other.GetIsEnabled() &&
                this.GetLevel() == other.GetLevel();
        }
    }

}
