/*
 * Plain data holder pairing an occupant type with a literal character.
 */
namespace MINELIX.LanguageArts.RuleModel {
	public class GridOccupant {
		public GridOccupant() {}
		
		public GridOccupantType OccupantType { get; set; }
		public char LiteralValue { get; set; }
		

	}
}
