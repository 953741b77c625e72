/*
 * Holds the leading condition of a rule: either a constant ALWAYS or NEVER, or IF followed by a
 * BooleanExpression parsed from the same tokenizer. Collapse removes a wrapper at the root of that
 * tree and then delegates to the tree.
 */
namespace MINELIX.LanguageArts.RuleModel {
	public class Condition : IRuleParser {
		public Condition() {}
		
		public BooleanExpression Expression { get; set; }
		
		public bool IsConstant { get; set; }
		
		public bool ConstantValue { get; set; }
		
		public bool HasColor {
			get {
				// Constant conditions never report color, and a null Expression is tolerated.
				return !IsConstant && Expression != null && Expression.HasColor;
			}
		}
		
		
		public void ParseRule (RuleTokenizer rt) {
			
			var token = rt.PeekNextToken();
			
			if (token.TokenType != RuleTokenType.Condition)
				throw new RuleParsingException(rt, "The rule does not start with a condition. Expecting ALWAYS, NEVER, or IF (...)");	
			
			rt.ReadNextToken();
			
			if (token.TokenValue == "ALWAYS") {
				IsConstant = true; 
				ConstantValue = true;
			}
			else if (token.TokenValue == "NEVER") {
				IsConstant = true; 
				ConstantValue = false;
			}
			else if (token.TokenValue == "IF") {
				IsConstant = false;
				Expression = new BooleanExpression();
				Expression.ParseRule(rt);
			}
		}
		
		public void Collapse() {
			if (Expression == null)
				return;
				
			// BooleanExpression.Collapse only unwraps a node's children, so a root wrapper such as
			// the one from IF (...) is removed here. This if removes one level only.
			if (Expression.ExpressionType == BooleanExpressionType.WrappedExpression)
				Expression = Expression.LeftExpression;
			Expression.Collapse();	
		}
		
		public override string ToString () {
			
			if (IsConstant)
				return (ConstantValue ? "ALWAYS" : "NEVER");
			
			return "IF " + Expression;
			
		}
		
	}
}
