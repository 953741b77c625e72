/*
 * Sets up four text grids of five rows by twelve columns, in which every cell and every literal
 * tile starts White. The check requires each word's cells to be Red when the word spans at least
 * bigWordSize occupied cells, and Yellow otherwise. IsSolved first requires the two grids'
 * ToString results to match, then scans each row left to right. An unoccupied cell is a gap: it
 * must stay White, and it ends the current word. At each word's first cell CheckForBigWord decides
 * between Red and Yellow, and that decision holds for every cell until the next gap.
 */
using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;
using UnityEngine;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    [System.Serializable]
    public class Senior02 : GameLevel
    {
        public Senior02()
            : base()
        {
            InitializeLevelData();
        }

        /// <summary>
        /// Minimum number of occupied cells for a word to need Red. The Goal text states five on
        /// its own, so the two must be changed together.
        /// </summary>
        static int bigWordSize = 5;

        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            // Check that the data hasn't changed first
            //
            string startString = startGrid.ToString();
            // A difference in the ToString results of the two grids fails the level before any
            // color is examined.
            string checkString = checkGrid.ToString();

            if (!string.Equals(startString, checkString))
            {
                return false;
            }

            // Now check the colors
            //
            bool isWord = false;
            bool needsBigColor = false;

            for (int i = 0; i < startGrid.Rows; i++)
            {
                // Word state resets at the start of each row, so a word never carries across rows
                // even when a row ends on a letter.
                isWord = false;
                needsBigColor = false;

                for (int j = 0; j < startGrid.Columns; j++)
                {
                    GridCell startCell = startGrid.GetCell(i, j);
                    GridCell checkCell = checkGrid.GetCell(i, j);

                    if (startCell.HasOccupant != checkCell.HasOccupant)
                    {
                        return false;
                    }

                    // If we don't have an occupant, then the color should be white still
                    if (startCell.HasOccupant == false)
                    {
                        // Gaps and word cells alike are judged by the cell's Color, not the
                        // occupant's.
                        if (checkCell.Color != GridCellColor.White)
                        {
                            return false;
                        }

                        isWord = false;
                        needsBigColor = false;
                    }
                    else
                    {
                        // Start or continue a word
                        if (!isWord)
                        {
                            // The big-word test runs only at a word's first cell. For example,
                            // "LIKE" in row 1 of the first grid checks columns 0 to 4, finds the
                            // space at column 4 unoccupied, and all four letters then need Yellow.
                            isWord = true;

                            // Check to see if we have a big word coming up!
                            needsBigColor = CheckForBigWord(startGrid, i, j);
                        }

                        // Depending on the word size, we are colored red or yellow
                        if (needsBigColor)
                        {
                            // The Red requirement covers the whole run, so "LITTLE", six cells
                            // from column 0, must be Red in all six cells, not just the first
                            // five.
                            if (checkCell.Color != GridCellColor.Red)
                            {
                                return false;
                            }
                        }
                        else if (checkCell.Color != GridCellColor.Yellow)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private bool CheckForBigWord(PuzzleGrid grid, int row, int col)
        {
            // A run that would pass the right edge cannot be big. With 12 columns, a word starting
            // at column 7 checks columns 7 to 11, because 7 + 5 = 12 is not greater than 12. A
            // word starting at column 8 returns false at once.
            if (col + bigWordSize > grid.Columns)
                return false;

            // See if next x characters are occupants
            //
            for (int i = col; i < col + bigWordSize; i++)
            {
                GridCell cell = grid.GetCell(row, i);

                if (!cell.HasOccupant)
                {
                    return false;
                }
            }

            return true;
        }

        private void InitializeLevelData()
        {
            ID = "Senior_02";
            Name = "Child's Play";
            Goal = "All letters are color enabled and colored White to begin. Color Red all words that are five or more letters long. All other words should be colored Yellow.";

            IsColorEnabled = true;

            PuzzleGrid[] puzzleGrids = new PuzzleGrid[]
                { PuzzleGrid.CreateFromString(5, 12,
                    "LITTLE WORDS\n" +
                    "LIKE IF AND \n" +
                    "IT MY FATHER\n" +
                    "CAN READ    \n" +
                    "BIG WORDS   "),
                  PuzzleGrid.CreateFromString(5, 12,
                    "I WOULD NOT \n" +
                    "LIKE THEM   \n" +
                    "HERE OR     \n" +
                    "THERE I     \n" +
                    "WOULD NOT   "),
                  PuzzleGrid.CreateFromString(5, 12,
                    "COME INSIDE \n" +
                    "MR BIRD SAID\n" +
                    "THE MOUSE   \n" +
                    "I'LL SHOW   \n" +
                    "YOU WHAT'S  "),
                  PuzzleGrid.CreateFromString(5, 12,
                    "I SAT THERE \n" +
                    "WITH SALLY  \n" +
                    "WE SAT THERE\n" +
                    "WE TWO AND I\n" +
                    "SAID HOW I  ")};

            foreach (PuzzleGrid newGrid in puzzleGrids)
            {
                newGrid.IsColorEnabled = true;
                for (int i = 0; i < newGrid.Rows; i++)
                {

                    for (int j = 0; j < newGrid.Columns; j++)
                    {
                        GridCell cell = newGrid.GetCell(i, j);
                        // Cells start White here, and IsSolved requires every gap cell to still be
                        // White at the end.
                        cell.Color = GridCellColor.White;
                        // Only literal occupants are made color enabled and given a White color.
                        if (cell.HasOccupant && cell.Occupant.IsLiteral)
                        {
                            cell.Occupant.IsColorEnabled = true;
                            cell.Occupant.Color = GridCellColor.White;
                        }
                    }
                }
                // Each grid is colored before it joins StartGrids, and the reset after the loop
                // selects the first grid.
                StartGrids.Add(newGrid);
            }
            CurrentStartGridIndex = 0;
            ResetToCurrentStartGrid();

            IsVisibleInLevelSelect = false;
            IsSelectableInLevelSelect = false;

            CreateHints();
            CreateIntroDialog();
            CreateOutroDialog();
        }

        private void CreateHints()
        {
            Hints.Add(new LevelHint(Character.NewEmployee1,
                "Well, there aren't any numbers this time around. Do you think there might be another way to count?"));
            Hints.Add(new LevelHint(Character.NewEmployee2,
                "White, Red, and Yellow might not be the only colors we need to use to get this done."));
            Hints.Add(new LevelHint(Character.NewEmployee1,
                "This looks like another one of this times when checking your own color may come in handy."));
        }

        private void CreateIntroDialog()
        {
            // The session ends with a PlayerInput statement showing the Goal, which
            // InitializeLevelData sets before calling this.
            IntroDialog = new DialogSession();

            IntroDialog.Statements.Add(new DialogStatement(Character.Manager,
                DialogResponseType.ClickAdvance, null,
                "It's time to start pulling some assignments off the backlog - that is if I'm not too <i>in your way</i>."));

            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee2,
                DialogResponseType.ClickAdvance, null,
                "Don't worry about what the higher ups say too much. I think you've actually been a pretty good manager, {NPC:BOS}."));

            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee2,
                DialogResponseType.ClickAdvance, null,
                "What is this backlog, though?"));

            IntroDialog.Statements.Add(new DialogStatement(Character.Manager,
                DialogResponseType.ClickAdvance, null,
                "Old orders - paid in advance of course - but ones our technology wasn't ready to handle yet. Now that we have this color tech though, I'm sure you all can get through them in no time."));

            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee1,
                DialogResponseType.ClickAdvance, null,
                "Um, why were we taking payments on orders that we knew our software couldn't handle?"));

            IntroDialog.Statements.Add(new DialogStatement(Character.Manager,
                DialogResponseType.ClickAdvance, null,
                "Well, you know how marketing is. They hear about the work being done in R&D and they get a little excited. No need to fret about it. Happens all the time."));

            IntroDialog.Statements.Add(new DialogStatement(Character.Manager,
                DialogResponseType.ClickAdvance, null,
                "Looks like this one is from some children's author. Says here he was worried about making things too complicated and wanted the longer words he wrote highlighted so he could consider alternative wording."));

            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee2,
                DialogResponseType.ClickAdvance, null,
                "We'll get right on it. How old is this work order anyway?"));

            IntroDialog.Statements.Add(new DialogStatement(Character.Manager,
                DialogResponseType.ClickAdvance, null,
                "This one? Hmmm... looks like just over three years."));

            IntroDialog.Statements.Add(new DialogStatement(Character.Computer,
                DialogResponseType.PlayerInput, null,
                "Goal: " + Goal));
        }

        private void CreateOutroDialog()
        {
            // The last outro statement switches to PlayerInput.
            OutroDialog = new DialogSession();

            OutroDialog.Statements.Add(new DialogStatement(Character.NewEmployee2,
                DialogResponseType.ClickAdvance, null,
                "I feel bad for this children's author, having to wait all that time. What was his name by the way?"));

            OutroDialog.Statements.Add(new DialogStatement(Character.Manager,
                DialogResponseType.ClickAdvance, null,
                "Some nobody. Name's Theodore Geisel. Never heard of him."));

            OutroDialog.Statements.Add(new DialogStatement(Character.NewEmployee1,
                DialogResponseType.PlayerInput, null,
            "Theodore Geisel?! Oh no! And I'm pretty sure he died about a year ago. I can't believe we've failed Dr. Seuss. My childhood will never forgive me."));

        }
    }
}
