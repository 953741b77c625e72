/*
 * Sets up a single 8x8 checkerboard level whose O and X tokens start packed at the left of their
 * rows, and treats it as solved when the tokens sit on the red squares of those same rows.
 * InitializeLevelData runs from the constructor. It builds the start grid, paints its alternating
 * Red and Black cells, registers it, and then fills the hints and the intro and outro dialogs.
 * IsSolved needs only the grid being checked, whose text rendering it compares with one fixed
 * eight-row layout.
 */
using MINELIX.LanguageArts.GridModel;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    /// <summary>
    /// Tutorial level that doesn't require the user to place characters, but provides a good exposure to a puzzle created by a company co-worker.
    /// </summary>
    public class PuzzleA01 : GameLevel
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public PuzzleA01() : base()
        {
            // Runs after the base constructor has finished, so every level field this class sets
            // is in place once construction returns.
            InitializeLevelData();
        }

        /// <summary>
        /// Returns true when the O and X tokens occupy only the red squares on their original rows.
        /// </summary>
        /// <param name="gameData">Not used by this method. See the last level of the game for this kind of check.</param>
        /// <param name="startGrid">Not used by this method.</param>
        /// <param name="checkGrid">Grid to check to see if it is solved.</param>
        /// <returns>True when the expected O and X tokens are present in the 8x8 grid on the red colored spaces.</returns>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            // The match is exact on the whole string: eight lines of eight characters joined by
            // newlines, with no trailing newline. Any extra token, missing token or token on
            // another row fails. Every O and X in the expected layout sits where row plus column
            // is odd, which is exactly where InitializeLevelData paints Red. For example, row 0
            // needs O at columns 1, 3, 5 and 7, and row 5 needs X at columns 0, 2, 4 and 6.
            return checkGrid.ToString()
                == " O O O O\n"
                 + "O O O O \n"
                 + " O O O O\n"
                 + "        \n"
                 + "        \n"
                 + "X X X X \n"
                 + " X X X X\n"
                 + "X X X X ";
        }

        private void InitializeLevelData()
        {
            ID = "PUZZLE_A01";
            Name = "Check It Out";
            // CreateIntroDialog copies Goal into its last statement, so Goal must be assigned
            // before that call further down.
            Goal = "Rearrange the X and O checker tokens so that they occupy only the red colored squares on their original horizontal line.";

            // The one start grid holds twelve O tokens in rows 0 to 2, empty rows 3 and 4, and
            // twelve X tokens in rows 5 to 7, each row's four tokens written from the left edge.
            PuzzleGrid[] grids = new PuzzleGrid[]
                {
                    PuzzleGrid.CreateFromString(8,8,
                            "OOOO\n" +
                            "OOOO    \n" +
                            "OOOO\n" +
                            "\n" +
                            "\n" +
                            "XXXX\n" +
                            "XXXX\n" +
                            "XXXX"
                        )
                };

            foreach(PuzzleGrid grid in grids)
            {
                StartGrids.Add(grid);
                grid.IsColorBackgroundEnabled = true;

                // Starts true only so that the flip at the top of row 0 makes column 0 Black.
                bool isAlternatingColor = true;

                for(int r = 0; r < grid.Rows; r++)
                {
                    // With 8 columns the inner loop flips the flag eight times, which returns it
                    // to its row-start value, so this extra flip is what shifts each row by one
                    // square. Trace: row 0 starts false (column 0 Black, column 1 Red) and row 1
                    // starts true (column 0 Red). The result is Red wherever row plus column is
                    // odd.
                    isAlternatingColor = !isAlternatingColor;

                    for(int c = 0; c < grid.Columns; c++)
                    {
                        GridCell cell = grid.GetCell(r, c);
                        // Background color is set per cell on the grid object already added to
                        // StartGrids above, with IsColorBackgroundEnabled turned on for it.
                        cell.Color = isAlternatingColor ? GridCellColor.Red : GridCellColor.Black;
                        isAlternatingColor = !isAlternatingColor;
                    }
                }
            }

            // Index 0 names the only grid in the array above.
            CurrentStartGridIndex = 0;
            ResetToCurrentStartGrid();
            IsVisibleInLevelSelect = false; // Exclude from CCC Level Select
            IsSelectableInLevelSelect = false; // PuzzleA01 is the initial game start level, so user can't chose to select at level select.

            // Hints and dialogs are built last, after the grid and Goal are in place.
            CreateHints();
            CreateIntroDialog();
            CreateOutroDialog();
        }

        private void CreateHints()
        {
            Hints.Add(
                new LevelHint(Character.Manager,
                "Well, I don't know how this stuff works. That's not really my job. Did you make sure everything was on the top line?"));

            Hints.Add(
               new LevelHint(Character.NewEmployee2,
               "We never really had to use the comparison operators > or < in Orientataion, but I think I see how they work."));

            Hints.Add(
               new LevelHint(Character.NewEmployee1,
               "I think you guys are a little ahead of me. I had to look in the manual to see how compare letters using directions like Left and Right."));

            Hints.Add(
                new LevelHint(Character.NewEmployee2,
                "Don't forget that HERE is a direction too. It's abbreviated as HR. I wonder if Human Resources knows about that?"));
        }

        private void CreateIntroDialog()
        {
            IntroDialog = new DialogSession();

            // Statements are appended in speaking order; only the final Goal statement uses
            // PlayerInput instead of ClickAdvance.
            IntroDialog.Statements.Add(
               new DialogStatement(Character.NewEmployee2,
               DialogResponseType.ClickAdvance,
               null,
               "Hey, {PlayerName}, welcome to the CCC Puzzle Club. {NPC:NE1} and I learned about this when we were first interns here. It's a lot of fun."
               ));

            IntroDialog.Statements.Add(
               new DialogStatement(Character.NewEmployee1,
               DialogResponseType.ClickAdvance,
               null,
               "Yeah. Everything here was created by company employees like us. It's a good way to blow off steam from time to time. Sometimes you even learn a thing or two."
               ));

            IntroDialog.Statements.Add(
               new DialogStatement(Character.NewEmployee2,
               DialogResponseType.ClickAdvance,
               null,
               "This first puzzle is one that I created. I hope you like it. If you want to make your own puzzles you can do that too. There are details in the manual."
               ));

            IntroDialog.Statements.Add(
               new DialogStatement(Character.NewEmployee1,
               DialogResponseType.ClickAdvance,
               null,
               "I've been working on one too, but it hasn't been approved by the puzzle club yet. Before the puzzles are approved they show up in the CCC Creator's Club instead of here in the Puzzle Club."
               ));

            IntroDialog.Statements.Add(
               new DialogStatement(Character.NewEmployee2,
               DialogResponseType.ClickAdvance,
               null,
               "I hope you like this one. I based it loosely on the game of checkers."
               ));

            IntroDialog.Statements.Add(
               new DialogStatement(Character.NewEmployee1,
               DialogResponseType.ClickAdvance,
               null,
               "These colors are cool. You'll have to show me how you did that."
               ));

            // The concatenation is evaluated now, so a later change to Goal would not reach this
            // statement's text.
            IntroDialog.Statements.Add(
               new DialogStatement(Character.Computer,
               DialogResponseType.PlayerInput,
               null,
               "Goal: " + Goal
               ));
        }

        private void CreateOutroDialog()
        {
            // The outro, like the intro, ends on a PlayerInput statement.
            OutroDialog = new DialogSession();

            OutroDialog.Statements.Add(
                new DialogStatement(Character.NewEmployee2,
                DialogResponseType.ClickAdvance,
                null,
                "You did it! I hope you had as much fun solving the puzzle as I did creating it."
                ));

            OutroDialog.Statements.Add(
                new DialogStatement(Character.NewEmployee2,
                DialogResponseType.PlayerInput,
                null,
                "A lot of work goes into creating these puzzles and it's just so rewarding when you get to see someone put their own time into solving them."
                ));
        }
    }
}
