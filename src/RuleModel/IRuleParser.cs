namespace MINELIX.LanguageArts.RuleModel {
    /// <summary>
    /// Interface for objects which parse rules for graded checking.
    /// </summary>
    internal interface IRuleParser {
        /// <summary>
        /// Consumes tokens from the tokenizer to build the parser's rule model.
        /// </summary>
        void ParseRule(RuleTokenizer tokenizer);
    }
}
