/*
 * A named list of rules. The name is held in AppliesTo, and the name ALL, in any case, marks the
 * universal set. IsLegalRuleSetName decides which names are accepted, and ToString prints the
 * name, a colon and one rule per line.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace MINELIX.LanguageArts.RuleModel {
	
	[Serializable]
	public class RuleSet {
		public RuleSet(string appliesTo) {
			AppliesTo = appliesTo;
			Rules = new List<Rule>();
		}
		
		public List<Rule> Rules { get; set; }
		
		public string AppliesTo { get; set; }
			
		
		public bool IsUniversalRuleSet {
			get {return string.Equals(AppliesTo, "ALL", StringComparison.OrdinalIgnoreCase);}
		}
		
		
		
		/// <summary>
		/// Accepts ALL in any case, or exactly one character that is a letter, digit, punctuation
		/// or listed in the legal table. For example, "b" and "+" pass, while "AB" and "" fail.
		/// </summary>
		public static bool IsLegalRuleSetName (string name) {
			if (string.IsNullOrEmpty(name))
				return false;
						
			if (string.Equals(name, "ALL", StringComparison.OrdinalIgnoreCase))
				return true;
			
			if (name.Length != 1)
				return false;
			
			if (char.IsLetterOrDigit(name[0]) || char.IsPunctuation(name[0]))
				return true;
			
			for (int x = 0; x < legal.Length; x++) {
				if (name[0] == legal[x])
					return true;
			}
			
			return false;					
		}
		
		/// <summary>
		/// Characters such as '+' and '&lt;' are symbols, not punctuation, to char.IsPunctuation,
		/// so they are listed here.
		/// </summary>
		private static char[] legal = new char[] {'+', '-', '<', '>', '=', '*', '(', ')', '$', '%', '#', '@', '/', '\\', '|', '{', '}', '[', ']' };
		
		public override string ToString () {
			var builder = new StringBuilder();
			builder.Append(AppliesTo);
			builder.AppendLine(":");
			foreach (var r in Rules) {
				builder.AppendLine(r.ToString());
			}
			return builder.ToString();
		}
		
		
	}
}
