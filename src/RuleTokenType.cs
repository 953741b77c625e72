namespace MINELIX.LanguageArts {
    /// <summary>
    /// Types of tokens that can appear in rules.
    /// </summary>
    public enum RuleTokenType {
        /// <summary>
        /// Categories the tokenizer assigns to rule text. EndOfLine ends a rule.
        /// </summary>
        Character,
        Punctuation = Character,
        Direction,
        Color,
        ComparisonOperator,
        LogicalBinary,
        LogicalUnary,
        Action,
        Condition,
        GridOccupant,
        EndOfLine
    }
}
