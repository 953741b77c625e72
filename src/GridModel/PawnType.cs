namespace MINELIX.LanguageArts.GridModel
{
    /// <summary>
    /// Declares a type of pawn (and thus its behaviors).
    /// </summary>
    public enum PawnType
    {
        /// <summary>
        /// Unset is the default value before a type is assigned.
        /// </summary>
        Unset,
        Literal,
        Machine,
        Trash
    }
}
