/*
 * Defines a level that is never solved, since IsSolved returns false for any input. It has two
 * small 4 by 8 start grids, no hints, and a one-statement intro and outro. It is both visible and
 * selectable in level select.
 */
using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;
using UnityEngine;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    public class TestLevel : GameLevel
    {
        public TestLevel()
        {
            this.InitializeLevelData();
        }

        #region GameLevel implementation
        /// <summary>
        /// Returns false whatever the grids hold, so no arrangement counts as solved.
        /// </summary>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            return false;
        }
        #endregion

        #region Level Initialization
        private void InitializeLevelData()
        {
            this.ID = "TEST_LEVEL";
            this.Name = "Test";
            this.Goal = "This is only a test.";

            this.IsColorEnabled = true;

            // The first grid has A and B on row 0 and, after a leading space, an X at column 1 of
            // row 1. The second grid holds DEF on row 0 only.
            var grids = new PuzzleGrid[]
            {
                PuzzleGrid.CreateFromString(4, 8,
                "AB"
                + "\n X"),

                PuzzleGrid.CreateFromString(4, 8,
                "DEF"),
            };

            // No cell or occupant colors are set here. The grids are added as built, in array
            // order.
            foreach (var grid in grids)
            {
                this.StartGrids.Add(grid);
            }

            this.CurrentStartGridIndex = 0;
            this.ResetToCurrentStartGrid();

            this.IsVisibleInLevelSelect = true;
            this.IsSelectableInLevelSelect = true;

            this.CreateIntroDialog();
            this.CreateOutroDialog();
        }

        private void CreateIntroDialog()
        {
            this.IntroDialog = new DialogSession();
            this.IntroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.PlayerInput, null, "So you want to write a level do you?"));
        }

        private void CreateOutroDialog()
        {
            this.OutroDialog = new DialogSession();
            this.OutroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.PlayerInput, null, "Congratulations, you just solved an unsolvable puzzle."));
        }
        #endregion
    }
}
