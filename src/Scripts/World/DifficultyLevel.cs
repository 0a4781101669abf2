namespace Assets.Nimbatus.Scripts.World
{
    /// <summary>
    /// Difficulty level for entities.
    /// </summary>
    public enum DifficultyLevel
    {
        // Keep in sync with tab GeneratorEntries
        Low = 0,
        /// <summary>
        /// Explicit values pin Low to Maximum at 0 to 3 even if members are reordered.
        /// </summary>
        Medium = 1,
        High = 2,
        Maximum = 3
    }
}
