/*
 * Exception thrown by the rule parsers; it carries the source text and a character index that
 * points at the error.
 */
namespace MINELIX.LanguageArts {
	public class RuleParsingException : System.Exception {
		public RuleParsingException(string originalSource, int index, string message) :base(message) {
			Index = index;
			OriginalSource = originalSource;
		}
		
		public RuleParsingException(RuleTokenizer tokenizer, int index, string message) :this(tokenizer.OriginalSource, index, message) {}
		
		/// <summary>
		/// The default index adds the whitespace ahead of the tokenizer's position, so the error
		/// lands on the first character of the next token rather than on the space before it.
		/// </summary>
		public RuleParsingException(RuleTokenizer tokenizer, string message) :this(tokenizer.OriginalSource, tokenizer.CurrentIndex + tokenizer.CountOpeningWhitespaceCharacters(), message ) {}
		
		
		public int Index { get; set; }
		
		public string OriginalSource { get; set; }
		
		
	}
}
