/*
 * Lists nine boolean expression kinds; Unset comes first, so it has the value 0 and is the
 * default.
 */
namespace MINELIX.LanguageArts.RuleModel {
    /// <summary>
    /// Types of boolean expressions.
    /// </summary>
    public enum BooleanExpressionType {
        Unset,
        UnaryNegation,
        WrappedExpression,
        DirectionComparison,
        LiteralComparison,
        OccupantComparison,
        ColorComparison,
        BinaryAnd,
        BinaryOr
    }
}
