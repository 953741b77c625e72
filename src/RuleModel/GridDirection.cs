/*
 * Defines the nine grid directions as shared instances with two-letter codes. The private
 * constructor stops other code from making more, so directions can be compared by reference.
 * GetDirectionByCode maps token text onto these instances, IsDiagonal and IsOppositeOf answer
 * geometry questions from the code, and ToString gives the long name.
 */
using System;

namespace MINELIX.LanguageArts.RuleModel {
	public class GridDirection {

		public static GridDirection Up	= new GridDirection("UP");
		public static GridDirection Down = new GridDirection("DN");
		public static GridDirection Left	= new GridDirection("LT");
		public static GridDirection Right = new GridDirection("RT");
		public static GridDirection UpLeft = new GridDirection("UL");
		public static GridDirection UpRight = new GridDirection("UR");
		public static GridDirection DownLeft = new GridDirection("DL");
		public static GridDirection DownRight = new GridDirection("DR");
		public static GridDirection Here = new GridDirection("HR");
				
		private GridDirection(string code) {
			Code = code;
		}
		
		
		public string Code { get; set; }
		
		
		/// <summary>
		/// Matching ignores case, so "ul" returns UpLeft. Null or empty input returns null, and any
		/// other unknown code throws ArgumentException.
		/// </summary>
		public static GridDirection GetDirectionByCode (string code) {
			
			if (string.IsNullOrEmpty(code))
				return null;
			
			
			foreach (GridDirection gd in AllDirections) {
				if (string.Equals(gd.Code, code, StringComparison.OrdinalIgnoreCase))
					return gd;
			}
			
			throw new ArgumentException(string.Format("Unknown direction code: {0}", code));
		}
		
        /// <summary>
        /// Declared after the nine instances on purpose: static field initializers run in textual
        /// order, so placed above them this array would hold nulls.
        /// </summary>
        public static GridDirection[] AllDirections = new GridDirection[] { Up, Down, Left, Right, UpLeft, UpRight, DownLeft, DownRight, Here };
        
        
        public bool IsDiagonal () {
        	switch (Code) {
        		case "UL":
        		case "UR":
        		case "DL":
        		case "DR":
        			return true;
        		default:
        			return false;
        	}
        }
        
        /// <summary>
        /// Compares codes rather than references. UL and DR are opposites, HR has no opposite, and
        /// a null argument gives false.
        /// </summary>
        public bool IsOppositeOf (GridDirection otherDirection) {
        	if (otherDirection == null)
        		return false;
        	string otherCode = otherDirection.Code;
        	
        	switch (Code) {
        		case "UP":
        			return otherCode == GridDirection.Down.Code;
        		case "UL":
        			return otherCode == GridDirection.DownRight.Code;
        		case "UR":
        			return otherCode == GridDirection.DownLeft.Code;
        		case "LT":
        			return otherCode == GridDirection.Right.Code;
        		case "HR":
        			return false;
        		case "RT":
        			return otherCode == GridDirection.Left.Code;
        		case "DL":
        			return otherCode == GridDirection.UpRight.Code;
        		case "DN":
        			return otherCode == GridDirection.Up.Code;
        		case "DR":
        			return otherCode == GridDirection.UpLeft.Code;
        		default:
        			throw new Exception("Unknown direction code: " + Code);
        	}
        	
        }
        
        /// <summary>
        /// Returns long names, for example DN becomes DOWN; the rule text printers use the short
        /// Code instead.
        /// </summary>
        public override string ToString () {
        	switch (Code) {
        		case "UP": return "UP";
        		case "DN": return "DOWN";
        		case "LT": return "LEFT";
        		case "RT": return "RIGHT";
        		case "UL": return "UP-LEFT";
        		case "UR": return "UP-RIGHT";
        		case "DL": return "DOWN-LEFT";
        		case "DR": return "DOWN-RIGHT";
        		case "HR": return "HERE";
        
        	}
        	
        	return string.Empty;
        }
                
        
        
        
        
        
	}
}
