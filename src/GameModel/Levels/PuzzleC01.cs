/*
 * Builds a paint-by-letter level with five 8x12 start grids whose letters name the background
 * color each cell should end up with. InitializeLevelData runs from the constructor and turns on
 * color. For every grid it places a trash tile in the top-right cell and makes the number tile
 * beside it white and color-enabled, then registers the grids and builds hints and dialogs.
 * IsSolved reads two renderings: the start grid's plain text supplies the expected color letters.
 * The checked grid's plain text must hold nothing but the trash tile, and its color text must
 * match the expected letters cell by cell.
 */
using MINELIX.LanguageArts.GridModel;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    /// <summary>
    /// Puzzle that allows the user to make use of the new Color GridRule mechanics. Covers content defined for
    /// COLOR1, COLOR2, and COLOR3 Puzzle Creator lessons.
    /// </summary>
    [System.Serializable]
    public class PuzzleC01 : GameLevel
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public PuzzleC01() : base()
        {
            InitializeLevelData();
        }

        /// <summary>
        /// Checks that only the trash tile is left on the grid and that every cell's background color matches the letter it started with.
        /// </summary>
        /// <param name="gameData">Not used by this method. See the last level of the game for this kind of check.</param>
        /// <param name="startGrid">Grid holding the starting letters that name the expected colors.</param>
        /// <param name="checkGrid">Grid to check to see if it is solved.</param>
        /// <returns>True when the letters and the number tile are trashed and every cell has its expected color.</returns>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            string startNoColorString = startGrid.ToString(); // Letters of the expected colors, the number tile and the trash tile.
            string checkNoColorString = checkGrid.ToString();

            // The only tile left on the grid must be the trash tile, so the letters and the number tile have all been trashed.
            char[] charsToSplitOn = new char[] { ' ', '\n' };

            // Splitting on spaces and newlines with empty entries removed leaves one token per run
            // of adjacent tile characters. Passing needs exactly one token of one character, '*'.
            // Any leftover letter or the number tile fails, and so does a tile beside the trash
            // tile, which would make a longer token.
            string[] numberTiles = checkNoColorString.Split(charsToSplitOn, System.StringSplitOptions.RemoveEmptyEntries);
            if(numberTiles.Length != 1 || numberTiles[0].Length != 1 || numberTiles[0][0] != '*')
            {
                return false;
            }

            string checkWithColorString = checkGrid.ToColorString(); // Will have letters for colors.

            // Indexes both strings in step, so the check relies on ToString and ToColorString
            // placing each cell at the same position.
            for(int i = 0; i < startNoColorString.Length; i++)
            {
                if(startNoColorString[i] == '0' && checkWithColorString[i] != 'W') // The cell of the number tile must end up white.
                {
                    return false;
                }

                // Once the number cell's white check has run, both the trash cell and the number
                // cell are left out of the letter comparison.
                if(startNoColorString[i] == '*' || startNoColorString[i] == '0')
                {
                    continue;
                }

                // Every other position must match exactly. In the first grid, index 0 holds 'W',
                // so cell (0,0) must render as 'W' in the color string. The '0' at row 0, column
                // 10 is covered only by the white check above.
                if(startNoColorString[i] != checkWithColorString[i])
                {
                    return false;
                }
            }

            return true;
        }

        private void InitializeLevelData()
        {
            ID = "Puzzle_C01";
            Name = "Paint By Letter";
            // The color codes listed here are the same letters the grids use, because IsSolved
            // compares the grid letters directly with ToColorString output.
            Goal = "Set the background color of the cells to match the letter in the cells. Trash the letters and number. Color codes: R:Red, B:Black, Y:Yellow, G:Green, E:Blue, W:White, P:Purple, N:Brown, O:Orange. Only the number is color enabled.";
            IsColorEnabled = true;

            // Each grid's row 0 holds ten color letters, the number tile '0' at column 10 and a
            // blank at column 11 that receives the trash tile below. Rows 1 to 7 hold twelve
            // letters.
            PuzzleGrid[] grids = new PuzzleGrid[]
                {
                    PuzzleGrid.CreateFromString(8,12,
                            "WWWWOOOOWW0 \n" +
                            "WWWOOOOOOWWW\n" +
                            "WWOOYOOYOOWW\n" +
                            "WOOOOOOOOOOW\n" +
                            "WOOOOYYOOOOW\n" +
                            "WOOYOOOOYOOW\n" +
                            "WWOOYYYYOOWW\n" +
                            "WWWOOOOOOWWW"
                        ),
                   PuzzleGrid.CreateFromString(8,12,
                            "WWOWWWWWRW0 \n" +
                            "WOOOWWWRRRWW\n" +
                            "OWOWOWRWRWRW\n" +
                            "OBOBOWRBRBRW\n" +
                            "OOOOOWRRRRRW\n" +
                            "OOOOOWRRRRRW\n" +
                            "OOOOOWRRRRRW\n" +
                            "WOWOWWWRWRWW"
                        ),
                    PuzzleGrid.CreateFromString(8,12,
                           "NNGGGGGGGG0 \n" +
                           "NNGGGGGGGGNN\n" +
                           "NNGBBGGBBGNN\n" +
                           "NNGBBGGBBGNN\n" +
                           "NNGGGBBGGGNN\n" +
                           "NNGGBBBBGGNN\n" +
                           "NNGGBBBBGGNN\n" +
                           "NNGGBGGBGGNN"
                       ),
                    PuzzleGrid.CreateFromString(8,12,
                           "EGYORPEPRO0 \n" +
                           "PEGYORPRRYGE\n" +
                           "RPEGYOROYGEP\n" +
                           "ORPEGYOYGEPR\n" +
                           "ORPEGYOYGEPR\n" +
                           "RPEGYOROYGEP\n" +
                           "PEGYORPRRYGE\n" +
                           "EGYORPEPROYG"
                       ),
                    PuzzleGrid.CreateFromString(8,12,
                           "BBGBBBBBBG0 \n" +
                           "BBBGBBBBGBBB\n" +
                           "BBGGGGGGGGBB\n" +
                           "BGGBGGGGBGGB\n" +
                           "GGGGGGGGGGGG\n" +
                           "GBGGGGGGGGBG\n" +
                           "GBGBBBBBBGBG\n" +
                           "BBBGGBBGGBBB"
                       )
                };

            foreach(PuzzleGrid grid in grids)
            {
                grid.IsColorEnabled = true;

                // colorCell is the top-right cell, column 11 for these grids, and receives a new
                // Trash pawn, the one tile IsSolved expects to remain.
                GridCell colorCell = grid.GetCell(0, grid.Columns - 1);
                Pawn occupant = new Pawn();
                occupant.OccupantType = PawnType.Trash;
                colorCell.Occupant = occupant;

                GridCell numberCell = grid.GetCell(0, grid.Columns - 2);
                // Column 10 holds the '0' tile from the row string; its occupant is made
                // color-enabled and White, the same white IsSolved requires at that position.
                numberCell.Occupant.IsColorEnabled = true;
                numberCell.Occupant.Color = GridCellColor.White;

                // Each grid is registered only after its trash and number tiles are set up.
                StartGrids.Add(grid);
            }

            // Play starts on the first of the five grids.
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
                new LevelHint(Character.President,
                "I do love watching you all work, but I'm afraid I won't be a lot of help. As a layman though, I'd say you want to swap those tiles before changing the color."));

            Hints.Add(
                new LevelHint(Character.NewEmployee1,
                "I think you're just going to have to bite the bullet on this one and put a rule in for each of the colors."));

            Hints.Add(
               new LevelHint(Character.NewEmployee1,
               "You certainly don't want that number tile to mess up all your previous coloring. Don't forget that you can set it's color to Transparent."));
        }

        private void CreateIntroDialog()
        {
            IntroDialog = new DialogSession();

            // Statements are added in speaking order; the final Goal statement is the only one
            // taking player input.
            IntroDialog.Statements.Add(
               new DialogStatement(Character.NewEmployee1,
               DialogResponseType.ClickAdvance,
               null,
               "Looks like the rest of the company is on top of this new color tech. Just as soon as it pops up, we get new puzzles with colors in them."
               ));

            IntroDialog.Statements.Add(
               new DialogStatement(Character.NewEmployee2,
               DialogResponseType.ClickAdvance,
               null,
               "I'll bet some of those engineers down in R&D are active posters on the puzzle board."
               ));
         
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
            // Four statements in speaking order, ending on a PlayerInput statement.
            OutroDialog.Statements.Add(
               new DialogStatement(Character.NewEmployee1,
               DialogResponseType.ClickAdvance,
               null,
               "So cool. You have to love some of the video game references they put in these puzzles."
               ));

            OutroDialog.Statements.Add(
               new DialogStatement(Character.NewEmployee2,
               DialogResponseType.ClickAdvance,
               null,
               "Hmm. I wouldn't really know. I'm not much of a gamer. Well, unless you count Tetris. I play a lot of Tetris. I mean a lot. I might have a problem."
               ));

            OutroDialog.Statements.Add(
                new DialogStatement(Character.NewEmployee1,
                DialogResponseType.ClickAdvance,
                null,
                "You think you have a problem? I memorized all the Vogon poetry in Infocom's Hitchiker's Guide to the Galaxy."
                ));

            OutroDialog.Statements.Add(
                new DialogStatement(Character.NewEmployee2,
                DialogResponseType.PlayerInput,
                null,
                "Third worst poetry in the universe... What? I read too."
                ));
        }
    }
}
