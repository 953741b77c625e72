/*
 * Parses and prints the action half of a rule. The action is PASS/SKIP, MOVE with a direction,
 * COLOR with a color, or ADD/SUB with either a direction or a single digit. ParseRule reads from
 * the tokenizer right after the condition's tokens and leaves it positioned for Rule's end-of-line
 * check.
 */
using MINELIX.LanguageArts.GridModel;

namespace MINELIX.LanguageArts.RuleModel {
	public class PawnAction : IRuleParser {
		
		public PawnAction() {
			// -1 marks that no digit was given.
			NumericValue = -1;
		}
		
		public PawnAction(PawnAction copySource) {
			Direction = copySource.Direction;
			ActionType = copySource.ActionType;
			NumericValue = copySource.NumericValue;
			ColorValue = null;
		}
		
		
		public GridDirection Direction { get; set; }
		
		public PawnActionType ActionType { get; set; }
		
		public bool IsSkip {
			get {return ActionType == PawnActionType.Skip;}
		}
		
		public int NumericValue { get; set; }
		
		public GridCellColor ColorValue { get; set; }
		
	
		
		public void ParseRule (RuleTokenizer rt) {
		
			var token = rt.PeekNextToken();
			if (token.TokenType != RuleTokenType.Action)
				throw new RuleParsingException(rt, "Expected an action following the condition: MOVE, PASS/SKIP, ADD, or SUBTRACT");
				
			rt.ReadNextToken();
			
			if (token.TokenValue == "SKIP" || token.TokenValue == "PASS") {
				ActionType = PawnActionType.Skip;
				Direction = null;
				NumericValue = -1;
			}
			
			else if (token.TokenValue == "MOVE") {
				ActionType = PawnActionType.Move;
				
				token = rt.PeekNextToken();
				if (token.TokenType != RuleTokenType.Direction)
					throw new RuleParsingException(rt, "Expected a direction to follow the MOVE action.");
				
				rt.ReadNextToken();
				Direction = token.Direction;
			}
			
			else if (token.TokenValue == "COLOR") {
				ActionType = PawnActionType.Color;
				
				token = rt.PeekNextToken();
				// The tokenizer types OR as a logical operator, so here it is retyped as a color
				// before the check below.
				if (token.TokenValue == "OR")			// Deal with the OR color
					token.TokenType = RuleTokenType.Color;
				
				if (token.TokenType != RuleTokenType.Color)
					throw new RuleParsingException(rt, string.Format("'{0}' is not a valid color name or code.", token.TokenValue));
				
				ColorValue = GridCellColor.GetColorByNameOrCode(token.TokenValue);
				
				var nextToken = rt.ReadNextToken();
				// The tokenizer returns the first two letters of ORANGE as OR, so the remaining
				// four letters are stripped here.
				if (nextToken.TokenValue == "OR" && rt.IsNextMatch("ANGE"))
					rt.Strip(4);		// Strip off the ANGE part of the color ORANGE

				
			}
			
			else if (token.TokenValue == "ADD" || token.TokenValue == "SUB") {
				ActionType = (token.TokenValue == "ADD" ? PawnActionType.Add : PawnActionType.Subtract);
				
				token = rt.PeekNextToken();
				
				if (token.TokenType == RuleTokenType.Direction) {
					Direction = token.Direction;
					NumericValue = -1;
					rt.ReadNextToken();
				}
				
				else if (token.TokenType == RuleTokenType.Punctuation) {
					// Digits arrive as punctuation tokens and only the first character is used.
					// For example, ADD 7 stores '7' - '0' = 7, so the value is always between 0
					// and 9.
					if (char.IsDigit(token.TokenValue[0])) {
						Direction = null;
						NumericValue = token.TokenValue[0] - '0';
						rt.ReadNextToken();
					}
					else {
						throw new RuleParsingException(rt, string.Format("Expected either a direction or a digit to follow the {0} action.", ActionType == PawnActionType.Add ? "ADD" : "SUB"));
					}
				}
				
				else {
					throw new RuleParsingException(rt, string.Format("Expected either a direction or a digit to follow the {0} action.", ActionType == PawnActionType.Add ? "ADD" : "SUB"));
				}
							
			}
					
		}
		
		public override string ToString () {
			// SKIP and PASS parse to the same type, so both print as PASS.
			if (ActionType == PawnActionType.Skip)
				return "PASS";
			else if (ActionType == PawnActionType.Move)
				return "MOVE " + Direction.Code;
			else if (ActionType == PawnActionType.Add) {
				// A null Direction marks the numeric form: ADD 3 prints its number, and ADD UP
				// prints its direction code.
				if (Direction == null)
					return "ADD " + NumericValue;
				else
					return "ADD " + Direction.Code;
			}
			else if (ActionType == PawnActionType.Subtract) {
				if (Direction == null)
					return "SUB " + NumericValue;
				else
					return "SUB " + Direction.Code;
			}
			else if (ActionType == PawnActionType.Color) {
				return "COLOR " + ColorValue.Name;
			}
			
			throw new System.Exception("Unknown ActionType encountered");
			
		}
		
	}
}
