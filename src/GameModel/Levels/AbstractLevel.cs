/*
 * A level with no content of its own, whose IsSolved reports success for any grid and ignores its
 * arguments.
 */
using MINELIX.LanguageArts.RuleModel;
using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.GridModel;

namespace MINELIX.LanguageArts.GameModel.Levels
{
	public class AbstractLevel : GameLevel
	{
		public AbstractLevel ()
            : base()
		{
		}

        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            return true;
        }
    }
}
