namespace MINELIX.LanguageArts.RuleModel
{
    /// <summary>
    /// Types of actions pawns may take in a rule.
    /// </summary>
    public enum PawnActionType
    {
        /// <summary>
        /// Actions a rule can make a pawn take. Skip does nothing.
        /// </summary>
        Skip,
        Move,
        Add,
        Subtract,
        Color
    }
}
