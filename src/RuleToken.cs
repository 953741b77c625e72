/*
 * One token from the rule tokenizer: its type and raw text, with direction tokens resolvable to a
 * shared GridDirection.
 */
using MINELIX.LanguageArts.RuleModel;

namespace MINELIX.LanguageArts {
	public class RuleToken {
		public RuleToken(RuleTokenType tokenType, string tokenValue) {
			TokenType = tokenType;
			TokenValue = tokenValue;
		}
		
		
		public RuleTokenType TokenType { get; set; }
		

		public string TokenValue { get; set; }
		
		
		
		/// <summary>
		/// Resolved on every access. Non-direction tokens give null, and an unrecognized code
		/// throws from GetDirectionByCode.
		/// </summary>
		public GridDirection Direction {
			get {
				if (TokenType != RuleTokenType.Direction)
					return null;
				else
					return GridDirection.GetDirectionByCode(TokenValue);
			}
		}
		
	}
	
}
