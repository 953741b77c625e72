namespace MINELIX.LanguageArts.GameModel
{
    /// <summary>
    /// Typing of an achievement stat.
    /// </summary>
    public enum AchievementStatType
    {
        /// <summary>
        /// How an achievement stat is measured against its goal.
        /// </summary>
        Boolean,
        Sum,
        HighTarget,
        LowTarget
    }
}
