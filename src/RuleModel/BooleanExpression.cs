/*
 * Parses and holds one node of a boolean condition tree read from a RuleTokenizer. ParseRule reads
 * a left operand through ParseLeftRule, which accepts one of three forms: NOT (...), a
 * parenthesized group, or a direction compared with another direction, a one-character literal, an
 * occupant or a color. If an AND/OR token follows, the node built so far is moved into a clone
 * that becomes the left child, and the rest of the input is parsed recursively as the right child.
 * Collapse then removes the wrapper nodes that parentheses leave, ToString prints the tree back in
 * rule syntax, and HasColor walks the tree looking for a color comparison.
 */
using System.Text;
using MINELIX.LanguageArts.GridModel;

namespace MINELIX.LanguageArts.RuleModel {
	public class BooleanExpression : IRuleParser {
		
		public BooleanExpression() {
			// Unset marks a node that was never parsed; ToString prints a placeholder for it.
			ExpressionType = BooleanExpressionType.Unset;
		}

		/// <summary>
		/// ExpressionType decides which other properties matter: AND/OR nodes use both child
		/// expressions, NOT and wrapped nodes use only LeftExpression, and comparison nodes use
		/// LeftDirection, ComparisonOperator and one of the Right values.
		/// </summary>
		public BooleanExpressionType ExpressionType { get; set; }

		public BooleanExpression LeftExpression { get; set; }

		public BooleanExpression RightExpression { get; set; }
		

		public GridDirection LeftDirection{ get; set; }

		public GridDirection RightDirection { get; set; }

		/// <summary>
		/// Kept as the raw operator text, for example "=" or "&lt;=", and printed back unchanged.
		/// </summary>
		public string ComparisonOperator { get; set; }
		
		
		public char RightLiteral { get; set; }
		

		public string RightOccupant { get; set; }
		
		
		public GridCellColor RightColor { get; set; }


		/// <summary>
		/// A node counts as colored when it has both a left direction and a right color. Otherwise
		/// the answer is the OR of whichever children exist, so NOT (UP = RED) is true through its
		/// only child.
		/// </summary>
		public bool HasColor {
			get {
				if (LeftDirection != null && RightColor != null)
					return true;
				if (LeftExpression != null && RightExpression != null)
					return LeftExpression.HasColor || RightExpression.HasColor;
				if (LeftExpression != null)
					return LeftExpression.HasColor;
				if (RightExpression != null)
					return RightExpression.HasColor;
				return false;
			}
		}
		
		/// <summary>
		/// Each child pointer is moved past every chain of WrappedExpression nodes to the first
		/// real node beneath, which is then collapsed in turn. For example, a right child ((UP =
		/// X)) becomes the comparison node itself. This node is never replaced, which is why
		/// Condition.Collapse unwraps the root separately.
		/// </summary>
		public void Collapse () {
			if (LeftExpression != null) {
				while (LeftExpression.ExpressionType == BooleanExpressionType.WrappedExpression)
					LeftExpression = LeftExpression.LeftExpression;
				LeftExpression.Collapse();
			}
			if (RightExpression != null) {
				while (RightExpression.ExpressionType == BooleanExpressionType.WrappedExpression)
					RightExpression = RightExpression.LeftExpression;
				RightExpression.Collapse();
			}
		}
		
		public override string ToString () {
			var b = new StringBuilder();
			
			if (ExpressionType == BooleanExpressionType.Unset) {
				return "<Uninitialized Boolean Expression>";
			}
			
			
			if (ExpressionType == BooleanExpressionType.UnaryNegation) {
				b.Append("NOT (");
				b.Append(LeftExpression.ToString());
				b.Append(')');
			}
			else if (ExpressionType == BooleanExpressionType.BinaryAnd) {
				// Binary nodes always print their own parentheses, so the output stays unambiguous
				// even after wrapper nodes have been collapsed away.
				b.Append('(');
				b.Append(LeftExpression.ToString());
				b.Append(" AND ");
				b.Append(RightExpression.ToString());
				b.Append(')');
			}
			else if (ExpressionType == BooleanExpressionType.BinaryOr) {
				b.Append('(');
				b.Append(LeftExpression.ToString());
				b.Append(" OR ");
				b.Append(RightExpression.ToString());
				b.Append(')');
			}
			else if (ExpressionType == BooleanExpressionType.DirectionComparison) {
				b.Append(LeftDirection.Code);
				b.Append(' ');
				b.Append(ComparisonOperator);
				b.Append(' ');
				b.Append(RightDirection.Code);
			}
			else if (ExpressionType == BooleanExpressionType.LiteralComparison) {
				b.Append(LeftDirection.Code);
				b.Append(' ');
				b.Append(ComparisonOperator);
				b.Append(' ');
				b.Append(RightLiteral);
			}
			else if (ExpressionType == BooleanExpressionType.OccupantComparison) {
				b.Append(LeftDirection.Code);
				b.Append(' ');
				b.Append(ComparisonOperator);
				b.Append(' ');
				b.Append(RightOccupant);
			}
			else if (ExpressionType == BooleanExpressionType.ColorComparison) {
				b.Append(LeftDirection.Code);
				b.Append(' ');
				b.Append(ComparisonOperator);
				b.Append(' ');
				b.Append(RightColor.Name);
			}
			else if (ExpressionType == BooleanExpressionType.WrappedExpression) {
				b.Append('(');
				b.Append(LeftExpression.ToString());
				b.Append(')');
			}
			
			
			return b.ToString();
		}
		
		/// <summary>
		/// The right side is parsed by a full recursive ParseRule, so chains nest to the right with
		/// no precedence: A AND B OR C becomes A AND (B OR C).
		/// </summary>
		public void ParseRule (RuleTokenizer rt) {		// <Boolean Condition> := <BooleanLeft> B_OP <BooleanLeft> | <BooleanLeft>
			// Parse Left Rule
			ParseLeftRule(rt);
			
			// Check if there is a Right Rule
			var token = rt.PeekNextToken();
			if (token.TokenType == RuleTokenType.LogicalBinary) {
				
				rt.ReadNextToken();

				// The clone shares this node's children and values, so the operand just parsed
				// moves under the binary node this instance is about to become.
				LeftExpression = CreateClone();
				
				// Any LogicalBinary token other than AND is treated as OR.
				ExpressionType = (token.TokenValue == "AND" ? BooleanExpressionType.BinaryAnd : BooleanExpressionType.BinaryOr);
				
				RightExpression = new BooleanExpression(); 
				RightExpression.ParseRule(rt);
				
			}
		}

		/// <summary>
		/// Leaves the tokenizer just after the operand. Every branch either sets ExpressionType or
		/// throws RuleParsingException.
		/// </summary>
		private void ParseLeftRule (RuleTokenizer rt) {		// <Boolean Condition Left> := NOT ( <Boolean Condition> ) | ( <Boolean Condition> ) | <Dir> COMP_OP (<Dir> | Literal | TOKEN | WALL)
			var token = rt.PeekNextToken();
			
			// NOT Rule
			if (token.TokenType == RuleTokenType.LogicalUnary && token.TokenValue == "NOT") {
				ExpressionType = BooleanExpressionType.UnaryNegation;
				rt.ReadNextToken();
				
				token = rt.PeekNextToken();
				if (token.TokenType != RuleTokenType.Punctuation || token.TokenValue != "(")
					throw new RuleParsingException(rt, "Expressions using NOT must always be wrapped in parentheses: NOT (...). The opening parentheses was missing.");
				rt.ReadNextToken();
				
				LeftExpression = new BooleanExpression();
				// A full ParseRule runs here, not ParseLeftRule, so a whole AND/OR chain can sit
				// inside the parentheses.
				LeftExpression.ParseRule(rt);
				
				token = rt.PeekNextToken();
				if (token.TokenType != RuleTokenType.Punctuation || token.TokenValue != ")")
					throw new RuleParsingException(rt, "Expressions using NOT must always be wrapped in parentheses: NOT(...). The closing parentheses was missing.");
				rt.ReadNextToken();
				
				return;
			}
						
			// Wrapped Rule
			if (token.TokenType == RuleTokenType.Punctuation && token.TokenValue == "(") {
				// The parentheses become a node of their own; Collapse removes it later.
				ExpressionType = BooleanExpressionType.WrappedExpression;
				
				rt.ReadNextToken();
				
				LeftExpression = new BooleanExpression();
				LeftExpression.ParseRule(rt);
				
				token = rt.PeekNextToken();
				
				if (token.TokenType != RuleTokenType.Punctuation || token.TokenValue != ")")
					throw new RuleParsingException(rt, "Mismatched parentheses. Could not find a closing parentheses for the opening one.");
				
				rt.ReadNextToken();
				return;
			}
			
			// Directional Rule
			if (token.TokenType == RuleTokenType.Direction) {
				
				LeftDirection = token.Direction;
				rt.ReadNextToken();
				
				token = rt.PeekNextToken();
				if (token.TokenType != RuleTokenType.ComparisonOperator)
					throw new RuleParsingException(rt, "Expected a comparison operator after the direction: =, >, <, <=, or >=");
				ComparisonOperator = token.TokenValue;
				rt.ReadNextToken();
				
				token = rt.PeekNextToken();
				
				
				// Compare with another direction
				if (token.TokenType == RuleTokenType.Direction) {
					
					ExpressionType = BooleanExpressionType.DirectionComparison;
					RightDirection = token.Direction;
					rt.ReadNextToken();
					
					// After the right-hand direction, only whitespace, a closing parenthesis or
					// the end of the source may follow, so text like UPX is rejected.
					if (!rt.IsNextWhitespaceOrCloseParen() && !rt.IsAtEndOfSource)
						throw new RuleParsingException(rt, string.Format("Expected space following the comparison of '{0}'.", token.TokenValue));
					return;
				}
					
				
				// Compare with a literal:  X = +
				else if (token.TokenType == RuleTokenType.Punctuation || (token.TokenType == RuleTokenType.ComparisonOperator && token.TokenValue.Length == 1)) {
					ExpressionType = BooleanExpressionType.LiteralComparison;
					RightLiteral = token.TokenValue[0];
					rt.ReadNextToken();
					
					if (!rt.IsNextWhitespaceOrCloseParen()) {
						if (!rt.IsAtEndOfSource)
							throw new RuleParsingException(rt, rt.CurrentIndex - 1, string.Format("'{0}' is not a valid thing to compare.", token.TokenValue + rt.PeekNextFullWord()));
					}
					return;
				}
				
				
				// Compare with an occupant:  X = TOKEN+
				else if (token.TokenType == RuleTokenType.GridOccupant) {
					if (ComparisonOperator != "=")		// You can't use inequalities when checking direction occupants
						throw new RuleParsingException(rt, string.Format("Only the = operator may be used on directional comparisons of {0}.", token.TokenValue));
					
					ExpressionType = BooleanExpressionType.OccupantComparison;
					RightOccupant = token.TokenValue;
					
					// WALL is refused for diagonal directions and for HERE. The HERE test is a
					// reference comparison, which works because directions are shared single
					// instances.
					if (RightOccupant == "WALL") {
						if (LeftDirection.IsDiagonal())
							throw new RuleParsingException(rt, "Checking for a wall is not allowed in diagonal directions.");
						if (LeftDirection == GridDirection.Here)
							throw new RuleParsingException(rt, "Checking for a wall against the HERE direction is not allowed.");
					}
					
					rt.ReadNextToken();
					
					if (!rt.IsNextWhitespaceOrCloseParen()) {
						if (!rt.IsAtEndOfSource)
							throw new RuleParsingException(rt, rt.CurrentIndex - token.TokenValue.Length, string.Format("'{0}' is not a valid thing to compare.", token.TokenValue + rt.PeekNextFullWord()));
					}
					return;
				}
				
				else if (token.TokenType == RuleTokenType.LogicalBinary && token.TokenValue == "OR") {
					// The token is retyped in place so that the color branch below handles it. Any
					// other OR keeps its logical type and reaches the final else, which rejects
					// it.
					if (rt.IsNextWhitespaceOrCloseParen() || rt.IsNextMatch("ORANGE")) {		// This OR is actually a color...  Y = OR or a Y = ORANGE
						token.TokenType = RuleTokenType.Color;
					}
				}
				
				// Compare with a color:  X = RED
				if (token.TokenType == RuleTokenType.Color) {
					if (ComparisonOperator != "=")		// You can't use inequalities when checking directions for colors
						throw new RuleParsingException(rt, "Only = operators may be used on directional comparisons of colors.");
					
					ExpressionType = BooleanExpressionType.ColorComparison;
					RightColor = GridCellColor.GetColorByNameOrCode(token.TokenValue);
					var nextToken = rt.ReadNextToken();
					
					// The tokenizer returns the first two letters of ORANGE as an OR token, so the
					// remaining four letters are stripped before the trailing-space check.
					if (nextToken.TokenValue == "OR" && rt.IsNextMatch("ANGE"))
						rt.Strip(4);		// Strip off the ANGE part of the color ORANGE
					
					if (!rt.IsNextWhitespaceOrCloseParen() && !rt.IsAtEndOfSource)
						throw new RuleParsingException(rt, rt.CurrentIndex - token.TokenValue.Length, string.Format("'{0}' is not a valid thing to compare.", token.TokenValue + rt.PeekNextFullWord()));
					
				}
				
				else {
					throw new RuleParsingException(rt, string.Format("The comparison expression after the direction was invalid: '{0}'", token.TokenValue));
				}
				
			}
			
			// Error...  Didn't find a valid starting token
			else {
				throw new RuleParsingException(rt, "Expected a boolean condition expression");
			}
			
			
		}
		
		
		/// <summary>
		/// Makes a shallow copy of every property; the child expressions are shared, not copied.
		/// </summary>
		private BooleanExpression CreateClone () {
			return new BooleanExpression {
				ExpressionType = ExpressionType,
				ComparisonOperator = ComparisonOperator,
				LeftDirection = LeftDirection,
				RightDirection = RightDirection,
				LeftExpression = LeftExpression,
				RightExpression = RightExpression,
				RightLiteral = RightLiteral,
				RightOccupant = RightOccupant,
				RightColor = RightColor
			};
		}
			
		
				
	}
}
