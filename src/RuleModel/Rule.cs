/*
 * A full rule: a Condition followed by a PawnAction, parsed in that order from one tokenizer,
 * which must then be at the end of the line.
 */
using System;

namespace MINELIX.LanguageArts.RuleModel {
	[Serializable]
	public class Rule : IRuleParser {
		public Rule() {}
		
		public Condition Condition { get; set; }
		
		public PawnAction Action { get; set; }
			
		public bool HasColorCondition {
			get {return (Condition != null && Condition.HasColor);}
		}
		
		public bool HasNeverCondition {
			get {return (Condition != null && Condition.IsConstant && !Condition.ConstantValue);}
		}
		
		public void ParseRule(RuleTokenizer rt) {
			Condition = new Condition();
			
			Condition.ParseRule(rt);
			// Collapsing right after parsing removes the wrapper nodes left by redundant
			// parentheses from the stored tree.
			Condition.Collapse();
			
			Action = new PawnAction();
			Action.ParseRule(rt);
			
			var token = rt.PeekNextToken();
			// Any leftover token means the line held text beyond a single rule.
			if (token.TokenType != RuleTokenType.EndOfLine)
				throw new RuleParsingException(rt, "We were able to read a rule, but there was more text after that rule. In a state of utter confusion, we threw the rule out. Please try again.");
		}
		
		public void Collapse() {
			if (Condition != null)
				Condition.Collapse();
		}
		
		public override string ToString () {
			
			// ToString changes the tree through Collapse before printing it.
			Collapse();
			return Condition.ToString() + " " + Action.ToString();
		}
				
	}
}
