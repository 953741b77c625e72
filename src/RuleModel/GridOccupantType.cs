namespace MINELIX.LanguageArts.RuleModel
{
    /// <summary>
    /// Types of pawns which a rule may target.
    /// The Empty type is not a valid option for a rule, but
    /// it is used to pattern match a lack of a pawn at the indexed position.
    /// </summary>
    public enum GridOccupantType
    {
        /// <summary>
        /// Kinds of occupant a rule condition can test. Empty only matches a cell with no pawn and
        /// is not a valid rule target.
        /// </summary>
        Letter,
        Character,
        Number,
        Wall,
        Machine,
        Literal,
        Empty
    }
}
