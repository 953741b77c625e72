/*
 * Defines a sorting level in which letters queued to the right of a column of fixed reference
 * letters must be moved into rows on the left. The constructor builds four 5-by-9 start grids,
 * adds walls to each, registers them, and sets up hints and dialog. IsSolved compares a player's
 * grid with the start grid it came from in four stages, each returning false on its first failure:
 * reference letters unchanged, queue columns empty, bottom row empty, and each row's letters
 * packed left and in the correct row. The refLetterCol field fixes the column layout that both the
 * grids and the check rely on.
 */
using System.Text;
using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    public class Associate02 : GameLevel
    {
        /// <summary>
        /// Column holding the reference letters. Columns 0 to refLetterCol-1 hold each row's
        /// letters and the two columns after it hold the queue, which is why every grid is
        /// refLetterCol+3 wide. The initializer runs before the constructor body, so
        /// InitializeLevelData already sees 6.
        /// </summary>
        private int refLetterCol = 6;

        public Associate02()
        {
            InitializeLevelData();
        }

        //overrides & supporting methods
        /// <summary>
        /// Return true if the puzzle is in the game's solved state.
        /// </summary>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            //All starting row values
            for (int i = 0; i < startGrid.Rows - 1; i++)
            {
                // Rows 0 to Rows-2 are reference rows; the bottom row has none. Each must still
                // hold a literal letter in refLetterCol, and the next check requires it to be the
                // same letter as in the start grid, so a reference letter may not be moved away or
                // replaced.
                GridCell checkCell = checkGrid.GetCell(i, refLetterCol);

                if (!checkCell.HasOccupant || !checkCell.Occupant.IsLiteral)
                {
                    return false;
                }

                GridCell startCell = startGrid.GetCell(i, refLetterCol);

                // Every start grid built below places a letter at refLetterCol in each reference
                // row, so startCell has an occupant to compare against.
                if (checkCell.Occupant.LiteralValue != startCell.Occupant.LiteralValue)
                {
                    return false;
                }
            }

            //Empty space after start row space
            for (int i = 0; i < startGrid.Rows; i++)
            {
                // This loop covers every row, including the bottom one, and requires both queue
                // columns to be empty, so every queued letter must have been moved out.
                GridCell checkCell = checkGrid.GetCell(i, refLetterCol + 1);

                if (checkCell.HasOccupant)
                {
                    return false;
                }

                checkCell = checkGrid.GetCell(i, refLetterCol + 2);

                if (checkCell.HasOccupant)
                {
                    return false;
                }
            }

            //bottom space
            for (int i = 0; i < startGrid.Columns; i++)
            {
                // The bottom row starts with letters from column refLetterCol-1 to the right edge.
                // Every cell in it must end up empty, so those letters have to be placed like the
                // queued ones.
                GridCell checkCell = checkGrid.GetCell(startGrid.Rows - 1, i);
                if (checkCell.HasOccupant)
                {
                    return false;
                }
            }

            //rows sorted
            for (int i = 0; i < startGrid.Rows - 1; i++)
            {
                // Columns 0 to refLetterCol-1 are collected left to right, with a space for each
                // empty cell. After the scan, trailing spaces are trimmed, so any remaining space
                // means a gap: "AB    " passes, " AB   " and "A B   " fail, and an empty row
                // passes.
                StringBuilder rowString = new StringBuilder();
                char refChar = startGrid.GetCell(i, refLetterCol).Occupant.LiteralValue;

                for (int j = 0; j < refLetterCol; j++)
                {
                    GridCell checkCell = checkGrid.GetCell(i, j);

                    if (!checkCell.HasOccupant)
                    {
                        rowString.Append(' ');
                        continue;
                    }
                    else
                    {
                        rowString.Append(checkCell.Occupant.LiteralValue);

                        //If any character is in out of order return false immediately.
                        if (checkCell.Occupant.LiteralValue > refChar)
                            return false;

                        // A lower row whose reference letter also fits would be the right one.
                        for (int k = i + 1; k < startGrid.Rows - 1; k++)
                        {
                            // Together with the check above, a letter belongs in row i only if it
                            // is <= row i's reference letter and greater than the reference letter
                            // of every lower reference row. Comparisons use character codes. With
                            // references Z, R, J, C in rows 0 to 3, N fails in row 0 because N <=
                            // R in row 1, and passes in row 1 because N is above both J and C.
                            if (checkCell.Occupant.LiteralValue <= startGrid.GetCell(k, refLetterCol).Occupant.LiteralValue)
                                return false;
                        }
                    }
                }

                //Shouldn't be any gaps between the letters of a row, nor before them
                if (rowString.ToString().TrimEnd().Contains(" "))
                    return false;
            }

            // Reached only when all four stages pass.
            return true;
        }

        private void InitializeLevelData()
        {
            ID = "ASSOCIATE_02";
            Name = "Compared To What";
            Goal = "Move letters queued on the right to their appropriate row to the left. Reference letters sit to the right" +
                " of the rows and should not be moved. All other letters go to the far left of the first row from the bottom" +
                " where the letter is <= the reference letter.";

            //Blank grid /w starting queues
            PuzzleGrid[] startGridSetups = new PuzzleGrid[4]
            {
                PuzzleGrid.CreateFromString(5, refLetterCol + 3,
                    "      ZNA\n" +
                    "      RJP\n" +
                    "      JKX\n" +
                    "      CYC\n" +
                    "     QBDS"),

                PuzzleGrid.CreateFromString(5, refLetterCol + 3,
                    "      ZAR\n" +
                    "      TDD\n" +
                    "      LWS\n" +
                    "      FTG\n" +
                    "     LZMG"),

                PuzzleGrid.CreateFromString(5, refLetterCol + 3,
                    "      ZMS\n" +
                    "      UJP\n" +
                    "      NJR\n" +
                    "      HXY\n" +
                    "     FOOB"),

                PuzzleGrid.CreateFromString(5, refLetterCol + 3,
                    "      ZLA\n" +
                    "      QPD\n" +
                    "      MKR\n" +
                    "      GGM\n" +
                    "     BYOB")
            };

            // The first queue column. Every reference row gets a Left wall here, on the side
            // facing the reference letters.
            int leftMostColWithWalls = refLetterCol + 1;
            // The column just left of the reference letters. It gets no Down wall in any row, and
            // only its bottom-row cell gets a Left wall.
            int bottomLeftCol = refLetterCol - 1;

            foreach (PuzzleGrid grid in startGridSetups)
            {
                //Walls
                for (int row = 0; row < grid.Rows; row++)
                {
                    for (int col = 0; col < grid.Columns; col++)
                    {
                        //Anything to the left of the leftmost wall
                        //except for the bottom left cell that has a wall from the row above
                        if (col < leftMostColWithWalls &&
                            col != refLetterCol - 1 &&
                            row < grid.Rows - 1)
                        {
                            // In every row but the bottom one, each cell in columns 0 to
                            // refLetterCol gets a Down wall, except column refLetterCol-1. The
                            // reference column is included because the test is col <
                            // refLetterCol+1.
                            grid.AddWall(row, col, GridDirection.Down);
                        }

                        //Leftmost wall
                        if (col == leftMostColWithWalls && row < grid.Rows - 1)
                        {
                            grid.AddWall(row, col, GridDirection.Left);
                        }

                        //Bottom left of wall
                        if (col == bottomLeftCol && row == grid.Rows - 1)
                        {
                            grid.AddWall(row, col, GridDirection.Left);
                        }
                    }
                }

                // Each grid is added only after its walls are placed, so the stored start grids
                // carry them.
                StartGrids.Add(grid);
            }

            // Index 0 is the first setup added above. StartGrids must be filled and the index set
            // before ResetToCurrentStartGrid is called.
            CurrentStartGridIndex = 0;
            ResetToCurrentStartGrid();
            IsVisibleInLevelSelect = false;
            IsSelectableInLevelSelect = false;
            CreateHints();
            // Goal must be assigned before this call, because the intro's last statement
            // concatenates Goal's text at the moment it is built.
            CreateIntroDialog();
            CreateOutroDialog();
        }

        /// <summary>
        /// This is the text displayed in the hint panel.
        /// </summary>
        private void CreateHints()
        {
            Hints.Add(new LevelHint(Character.NewEmployee1, "You don't really have to worry about " +
                "these letter tiles banging into each other. They won't move if there isn't space for them."));
            Hints.Add(new LevelHint(Character.NewEmployee2, "Some of these letters you just don't want to " +
                "move at all. I think it's best to start with a rule for them and SKIP out of the whole thing."));
            Hints.Add(new LevelHint(Character.NewEmployee1, "These NOT rules are picky. They're not accepted " +
                "unless you wrap them in parenthesis just after you type NOT."));
        }

        /// <summary>
        /// Intro dialog presented to the user right at the beginning of the level.
        /// </summary>
        private void CreateIntroDialog()
        {
            IntroDialog = new DialogSession();
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Manager, DialogResponseType.ClickAdvance, null,
                "Your first assignments went over very well. Our customers are happy, which means I am happy, and keeping me happy tends to be very good for your annual reviews."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.NewEmployee1, DialogResponseType.ClickAdvance, reference: null,
                "Annual reviews?! I don't know if I can handle that kind of pressure."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Manager, DialogResponseType.ClickAdvance, reference: null,
                "Let me give you some advice as an experienced industry expert. Doing your best work is really all about breathing."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Manager, DialogResponseType.ClickAdvance, reference: null,
                "Bring your mind to a higher plane where only you and the work in front of you exist. Feel only the gentle air circulating inside you as you tease out the mysteries before you."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Manager, DialogResponseType.ClickAdvance, reference: null,
                "I've heard that really helps. Also I think if you were to stop breathing that would be bad for the company. Anyway, here's your next assignment."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.NewEmployee2, DialogResponseType.ClickAdvance, reference: null,
                "These are starting to get more complicated. I'm not sure about breathing, but I do think the <b>PASS</b> action may be helpful on this one."
            ));
            // This is the only PlayerInput statement in the intro, and it comes last, after all
            // the ClickAdvance statements.
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Computer, DialogResponseType.PlayerInput, reference: null,
                "Goal: " + Goal
            ));
        }

        /// <summary>
        /// Outro dialog is the conversation that is shown to the user after the level 
        /// is solved.
        /// </summary>
        private void CreateOutroDialog()
        {
            OutroDialog = new DialogSession();
            OutroDialog.Statements.Add(new DialogStatement(
                Character.NewEmployee1,
                DialogResponseType.ClickAdvance,
                reference: null,
                text: "The song that hit #50 for 1974 was The Air That I Breathe by The Hollies. I may need to go listen to that again."
            ));
            OutroDialog.Statements.Add(new DialogStatement(
                Character.NewEmployee2,
                DialogResponseType.ClickAdvance,
                reference: null,
                text: "I think things around here might be more like Every Breath You Take by The Police."
            ));
            // The outro also ends on its single PlayerInput statement.
            OutroDialog.Statements.Add(new DialogStatement(
                Character.NewEmployee1,
                DialogResponseType.PlayerInput,
                reference: null,
                text: "Wow, yeah. Number 1 in 1984. Good call."
            ));
        }
    }
}
