/*
 * Sets up a maze level with four 8x14 start grids, each holding a single tile in the top-left cell
 * and differing only in their wall layouts. InitializeLevelData runs from the constructor and
 * registers the grids. It turns every cell and the tile white, makes the tile color-enabled, and
 * lays walls from one text map per grid, then builds hints and dialogs. IsSolved ignores the start
 * grid and checks only whether the bottom-right cell of the checked grid is occupied.
 */
using MINELIX.LanguageArts.GridModel;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    /// <summary>
    /// Puzzle that requires the user to make full use of the new Colors mechanics. Covers content defined for
    /// COLOR4 and COLOR5 Puzzle Creator lessons.
    /// </summary>
    public class PuzzleC02 : GameLevel
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public PuzzleC02() : base()
        {
            InitializeLevelData();
        }


        /// <summary>
        /// Simply checks to see is the single tile from the starting grid has been moved to the bottom-right corner
        /// making use of the path laid down by the walls.
        /// </summary>
        /// <param name="gameData">Not used by this method. See the last level of the game for this kind of check.</param>
        /// <param name="startGrid">Not used by this method.</param>
        /// <param name="checkGrid">Grid to check to see if it is solved.</param>
        /// <returns>True when the single occupant from the start tile is in the lower-right corner of the grid.</returns>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            // For an 8x14 grid this is cell (7, 13). Any occupant there passes, and nothing else
            // on the grid is checked, so the result is the same whichever start grid was used.
            GridCell checkCell = checkGrid.GetCell(checkGrid.Rows - 1, checkGrid.Columns - 1);
            return checkCell.HasOccupant;
        }

        private void InitializeLevelData()
        {
            ID = "PUZZLE_C02";
            Name = "Simply Amazing";
            Goal = "Move the only tile on the grid from the upper-left corner to the lower-right corner. Color is not important to the solution, but the tile is color enabled.";
            IsColorEnabled = true;

            // Each grid string is just "0", which places the one tile at row 0, column 0; the four
            // grids stay identical until AddWalls below.
            PuzzleGrid[] grids = new PuzzleGrid[]
                {
                     PuzzleGrid.CreateFromString(8,14,
                            "0"
                        ),
                      PuzzleGrid.CreateFromString(8,14,
                            "0"
                        ),
                      PuzzleGrid.CreateFromString(8,14,
                            "0"
                        ),
                       PuzzleGrid.CreateFromString(8,14,
                            "0"
                        )
                };

            foreach(PuzzleGrid grid in grids)
            {
                StartGrids.Add(grid);
                grid.IsColorEnabled = true;

                for(int r = 0; r < grid.Rows; r++)
                {
                    for(int c = 0; c < grid.Columns; c++)
                    {
                        GridCell cell = grid.GetCell(r, c);

                        // Only the tile's cell has an occupant, so only that tile is made
                        // color-enabled and set White.
                        if(cell.HasOccupant)
                        {
                            cell.Occupant.IsColorEnabled = true;
                            cell.Occupant.Color = GridCellColor.White;
                        }

                        // Every cell's background is set to White, the tile's cell included.
                        cell.Color = GridCellColor.White;                        
                    }
                }
            }

            // Each wall map has 8 lines of 14 characters, the same shape as the 8x14 grids. Walls
            // are added after the grids are already in StartGrids and colored.
            grids[0].AddWalls(
                ".<.<..<...<...\n" +
                ".<<^^<.X<^<X^<\n" +
                ".<^<^^.<^.<.X.\n" +
                ".<<^^<^^^^<^<^\n" +
                ".X^^<X^^X<^.X.\n" +
                "..<<<<X..X^^<^\n" +
                "^X.<<.X^.<X.<<\n" +
                "..^^.^^.X^.<^."
                );

            grids[1].AddWalls(
                "...<..<.<..<<.\n" +
                ".^X.<^<^.<<<.<\n" +
                "^.<^X.^^^.<<X^\n" +
                ".X.<<X^<X^<<.<\n" +
                ".<^<<.X.<^<.^<\n" +
                ".^X.<<<X<<^^^.\n" +
                ".<<^.<<<.X^.X^\n" +
                ".<^^^.<^X.<.^."
                );

            grids[2].AddWalls(
                "..<.<.<...<...\n" +
                ".<.<<<.<^<<^X.\n" +
                ".X^^.X.^X.^.<^\n" +
                ".<X.<<X^.X^.<<\n" +
                ".X.X<X.X^^X^.<\n" +
                "..X..<^.X.X^^<\n" +
                "X<<^X<^^^X<X.<\n" +
                "..X..^^X.<.<^."
            );

            grids[3].AddWalls(
               "...<....<...<.\n" +
               ".^<.X.<<.<^<X.\n" +
               "^.XX.X<^X.^<<^\n" +
               "^.<<^<^<X^<<^.\n" +
               ".X.X..<<.<<^X^\n" +
               "..<X^X.^X.X.<<\n" +
               "^^<<^<^<<X<^.<\n" +
               ".<^^.^.X.<^.X."
            );

            // Play starts with grids[0], the grid holding the first wall map.
            CurrentStartGridIndex = 0;
            ResetToCurrentStartGrid();
            IsVisibleInLevelSelect = false; // Exclude from CCC Level Select
            IsSelectableInLevelSelect = false;

            CreateHints();
            CreateIntroDialog();
            CreateOutroDialog();
        }

        private void CreateHints()
        {
            Hints.Add(
               new LevelHint(Character.NewEmployee2,
               "Oh, I used to love mazes as a kid. I'd often try every possible route to discover if there were any unreachable areas in the maze."));

            Hints.Add(
               new LevelHint(Character.NewEmployee2,
               "It's nice that the tile here is both a number and a color. I bet we can make use of that to keep track of what we are doing."));

            Hints.Add(
               new LevelHint(Character.NewEmployee1,
               "I think back-tracking is going to be the trickiest part. Maybe there is a way we can keep track of which directions we have tried from a particular grid cell."));

            // Hints are added in the order they are listed.
            Hints.Add(
               new LevelHint(Character.NewEmployee2,
               "{NPC:NE1} is right. If we always try the possible directions in the same order and keep track of which one we did last, I think we can do this."));
        }

        private void CreateIntroDialog()
        {
            IntroDialog = new DialogSession();

            IntroDialog.Statements.Add(
               new DialogStatement(Character.NewEmployee2,
               DialogResponseType.ClickAdvance,
               null,
               "Is it just me or are all these puzzle titles just a bunch of terrible puns?"
               ));

            IntroDialog.Statements.Add(
               new DialogStatement(Character.NewEmployee1,
               DialogResponseType.ClickAdvance,
               null,
               "Didn't you make one of the puzzles? It seems like you are just as guilty."
               ));

            IntroDialog.Statements.Add(
                new DialogStatement(Character.NewEmployee2,
                DialogResponseType.ClickAdvance,
                null,
                "What? No. I originally called my puzzle 'Regular Spacing at Intervals Across a Modulated, Rotationally Symmetric Grid'. Someone changed it before it was published on the club board."
                ));

            IntroDialog.Statements.Add(
                new DialogStatement(Character.NewEmployee1,
                DialogResponseType.ClickAdvance,
                null,
                "Can't imagine why."
                ));

            // The concatenation is evaluated now, so it uses the Goal text assigned at the top of
            // InitializeLevelData.
            IntroDialog.Statements.Add(
               new DialogStatement(Character.Computer,
               DialogResponseType.PlayerInput,
               null,
               "Goal: " + Goal
               ));
        }

        private void CreateOutroDialog()
        {
            OutroDialog = new DialogSession();
            // The outro is a single statement that takes player input.
            OutroDialog.Statements.Add(
               new DialogStatement(Character.NewEmployee1,
               DialogResponseType.PlayerInput,
               null,
               "Nice. Who said the shortest path between any two points is a straight line?"
               ));
        }
    }
}
