/*
 * Defines a 6 by 6 puzzle whose grids start with six six-letter words in rows, and which counts as
 * solved when the checked grid is the transpose of the start grid. The constructor runs
 * InitializeLevelData. That method sets the level text and builds five start grids with every cell
 * and occupant white and color enabled. It then resets to the first grid and builds the hints and
 * both dialogs. IsSolved flattens both grids into 6 by 6 character arrays through
 * CreateCharacterGrid and compares them across the diagonal.
 */
using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;
using System;
using UnityEngine;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    [Serializable]
    public class Senior04 : GameLevel
    {
        public Senior04()
        {
            this.InitializeLevelData();
        }

        #region GameLevel implementation

        /// <summary>
        /// Returns true only when the start grid's character at row i, column j is found in the
        /// checked grid at row j, column i, so that rows have become columns. Example: with ABACUS
        /// as the first start row, startChars[0,1] is B and must equal checkChars[1,0], the second
        /// row of the first column. Cells on the diagonal, where i equals j, are compared with
        /// themselves and must not move. The first mismatch returns false at once.
        /// </summary>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            // Both grids are read through their text form, so only characters are compared and the
            // colors set during initialization play no part.
            var startGridContents = startGrid.ToString();
            var checkGridContents = checkGrid.ToString();

            var startChars = CreateCharacterGrid(startGridContents);
            var checkChars = CreateCharacterGrid(checkGridContents);

            // The bounds are fixed at 6, matching the 6 by 6 grids built in InitializeLevelData
            // and the array size used in CreateCharacterGrid.
            for (var i = 0; i < 6; i++)
            {
                for (var j = 0; j < 6; j++)
                {
                    if (startChars[i, j] != checkChars[j, i])
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Fills a 6 by 6 array in row-major order: index i of the newline-free text goes to row i
        /// / 6, column i % 6, so index 7 lands at row 1, column 1. The text without newlines must
        /// hold at most 36 characters or the index runs past the array. With shorter text, the
        /// remaining cells keep the default '\0'.
        /// </summary>
        private char[,] CreateCharacterGrid(string source)
        {
            // Row breaks are removed so that a position in the string maps straight to a grid
            // cell. If they stayed, each newline would take a cell and shift every later
            // character.
            source = source.Replace("\n", string.Empty);

            var result = new char[6, 6];

            for (var i = 0; i < source.Length; i++)
            {
                result[i / 6, i % 6] = source[i];
            }

            return result;
        }
        #endregion

        #region Level Initialization
        /// <summary>
        /// Sets the level's text and flags, loads the start grids, and builds the hints and
        /// dialogs. Goal is assigned before CreateIntroDialog runs, because that method copies it
        /// into the last intro statement.
        /// </summary>
        private void InitializeLevelData()
        {
            this.ID = "Senior_04";
            this.Name = "Top to Bottom";
            this.Goal = "Six six-letter words are written to read left to right then top to bottom. Rearrange the words to read top to bottom then left to right. Color is not important for the goal, but all characters are color enabled.";

            this.IsColorEnabled = true;

            // Five alternative start grids, each six rows of six letters. The word read along a
            // row here is what IsSolved expects to find down the matching column.
            var grids = new PuzzleGrid[]
            {
                PuzzleGrid.CreateFromString(6, 6,
                "ABACUS"
                + "\nABBOTS"
                + "\nALASKA"
                + "\nANGELS"
                + "\nANGLES"
                + "\nARCTIC"),

                PuzzleGrid.CreateFromString(6, 6, 
                "BABBLE"
                + "\nBAFFLE"
                + "\nBAGLES"
                + "\nBEDPAN"
                + "\nBENDER"
                + "\nBENIGN"),

                PuzzleGrid.CreateFromString(6, 6, 
                "CLEARS"
                + "\nCARRIE"
                + "\nCALMLY"
                + "\nCLEVER"
                + "\nCLIENT"
                + "\nCHOICE"),

                PuzzleGrid.CreateFromString(6, 6, 
                "DABBLE"
                + "\nDAEMON"
                + "\nDEFORM"
                + "\nDEPICT"
                + "\nDIDIES"
                + "\nDOLLOP"),

                PuzzleGrid.CreateFromString(6, 6, 
                "EAGLES"
                + "\nECLAIR"
                + "\nELAPSE"
                + "\nENERGY"
                + "\nERRANT"
                + "\nZOOMED"),
            };

            // Each cell is set to white, and each occupied cell's character is color enabled and
            // set to white, so every grid starts in one uniform color. Empty cells skip the
            // occupant step after their cell color is set, since they have nothing to update.
            foreach (var grid in grids)
            {
                grid.IsColorEnabled = true;

                for (var row = 0; row < grid.Rows; row++)
                {
                    for (var col = 0; col < grid.Columns; col++)
                    {
                        var cell = grid.GetCell(row, col);
                        cell.Color = GridCellColor.White;

                        if (!cell.HasOccupant)
                        {
                            continue;
                        }

                        cell.Occupant.IsColorEnabled = true;
                        cell.Occupant.Color = GridCellColor.White;
                    }
                }

                // Grids are added in array order, so the ABACUS grid takes index 0.
                this.StartGrids.Add(grid);
            }

            // Index 0, the ABACUS grid, is chosen before ResetToCurrentStartGrid is called.
            this.CurrentStartGridIndex = 0;
            this.ResetToCurrentStartGrid();

            this.IsVisibleInLevelSelect = false;
            this.IsSelectableInLevelSelect = false;

            this.CreateHints();

            this.CreateIntroDialog();
            this.CreateOutroDialog();
        }

        /// <summary>
        /// Hints are kept in the order added. The first two note that some characters stay in place
        /// and the rest move diagonally, which fits the diagonal mirror test in IsSolved.
        /// </summary>
        private void CreateHints()
        {
            this.Hints.Add(new LevelHint(Character.NewEmployee2, "Well one of the things I notice right away is that some of the characters don't have to move at all."));
            this.Hints.Add(new LevelHint(Character.NewEmployee1, "You're right about that, and it looks like the ones that do have to move only have to move diagonally."));
            this.Hints.Add(new LevelHint(Character.NewEmployee1, "Maybe you can use the colors as a way to determine how far each character has to move."));
            this.Hints.Add(new LevelHint(Character.NewEmployee2, "Well sure, but if you do that, you'll also have to be careful to do it such that you don't run out of available colors."));
        }

        private void CreateIntroDialog()
        {
            // Statements play in array order. All but the last advance on a click, and the last
            // one, which shows the goal, waits for player input.
            var statements = new DialogStatement[]
            {
                new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null, "Come on everyone! The CEO's holding an all hands meeting. I think we may have missed most of it. These darn memos. I wish there was a faster way to communicate in the office."),

                new DialogStatement(Character.President, DialogResponseType.ClickAdvance, null, "... and it is thanks to that success, success delivered by the dilligent efforts of everyone here today, that we have the opportunity to grow this company into new markets around the world."),

                new DialogStatement(Character.President, DialogResponseType.ClickAdvance, null, "Today I am announcing that Crystal Clear Communications is establishing a presence in Asia. That presence will start in the economic power-house of the region, where we are setting up a new branch office in Tokyo."),

                new DialogStatement(Character.President, DialogResponseType.ClickAdvance, null, "While it will take some time to build our new office in Japan, our business contacts have already begun. Several of you will find new work assignments available to help our sales teams show off the global potential of our technology."),

                new DialogStatement(Character.President, DialogResponseType.ClickAdvance, null, "Thank you all once again for accompanying me on this journey and contributing to our growing success. Now, let's all get back to work."),

                new DialogStatement(Character.Computer, DialogResponseType.PlayerInput, null, "Goal: " + this.Goal)
            };

            // A new DialogSession is assigned, and the statements are added to its Statements list
            // one by one in order.
            this.IntroDialog = new DialogSession();

            foreach (var statement in statements)
            {
                this.IntroDialog.Statements.Add(statement);
            }
        }

        private void CreateOutroDialog()
        {
            // Four outro statements. Only the last uses PlayerInput rather than ClickAdvance.
            var statements = new DialogStatement[]
            {
                new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null, "Fantastic work. I think. Honestly, I don't understand a word of what you did there. No matter. The important thing is that it is finally time to deliver your performance reviews."),
                new DialogStatement(Character.NewEmployee1, DialogResponseType.ClickAdvance, null, "Oh, I can't look."),
                new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null, "You'll find the reviews in the Reports menu of your Language Arts program. Congratulations of course on getting this far. I think you've earned a little time for a break."),
                new DialogStatement(Character.Manager, DialogResponseType.PlayerInput, null, "I've cleared out any new work assignments for the time being. Feel free to look over your past assignments for any efficiency gains you can find, or just take some time to recuperate. You've all done a fine, fine job."),
            };

            // Built the same way as the intro: a new session, filled in array order.
            this.OutroDialog = new DialogSession();

            foreach (var statement in statements)
            {
                this.OutroDialog.Statements.Add(statement);
            }
        }
        #endregion
    }
}
