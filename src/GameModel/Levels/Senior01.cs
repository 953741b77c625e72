/*
 * Defines a four-grid underlining level. Each grid has text on the even rows and an underline row
 * below each text row; every underline row starts with a color-enabled '0' tile at the left and a
 * Trash pawn at the right end. InitializeLevelData makes every cell White, prepares those tiles,
 * adds the grids to StartGrids and resets to the first one. IsSolved compares a start grid with
 * the checked grid cell by cell. Text rows must keep the same tiles and stay White, digits need a
 * Blue cell directly below and punctuation an Orange one, and underline rows may hold only Trash
 * pawns.
 */
using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;
using UnityEngine;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    [System.Serializable]
    public class Senior01 : GameLevel
    {
        public Senior01() : base()
        {
            InitializeLevelData();
        }

        /// <summary>
        /// Walks the start grid's dimensions, reads the same coordinates from the checked grid, and
        /// returns false at the first broken rule; a grid whose every cell passes is solved.
        /// </summary>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            for (int i = 0; i < startGrid.Rows; i++)
            {
                for (int j = 0; j < startGrid.Columns; j++)
                {
                    GridCell startCell = startGrid.GetCell(i, j);
                    GridCell checkCell = checkGrid.GetCell(i, j);

                    // Rows 0, 2 and 4 are text rows and rows 1, 3 and 5 are the underline rows
                    // beneath them. The i + 1 lookup further down stays inside these six-row grids
                    // because every text row is followed by an underline row.
                    if (i % 2 == 0)
                    {
                        // These rows (should) have the original values from start grid

                        // Have the tiles been moved?  Letter removed?  Did someone put down
                        // a new one or move one to the cell?
                        if (startCell.HasOccupant != checkCell.HasOccupant)
                        {
                            return false;
                        }
                        // Did the letter change?  Maybe someone rearranged the letters when they
                        // shouldn't have?
                        if (startCell.HasOccupant && (startCell.Occupant.LiteralValue != checkCell.Occupant.LiteralValue))
                        {
                            // The occupant comparison reads checkCell.Occupant only when both
                            // cells are occupied, since any occupancy mismatch has already
                            // returned false.
                            return false;
                        }
                        // The text rows themselves must stay White.
                        if (checkCell.Color != GridCellColor.White)
                        {
                            // This checks the cell's own Color, not the occupant's, so the letter
                            // cells must never have been painted.
                            return false;
                        }
                        // Numbers need a Blue underline, punctuation an Orange one.
                        if (startCell.HasOccupant == true)
                        {
                            // The underline cell is the one directly below in the checked grid.
                            // For example, the '1' at row 0, column 0 of the first grid needs Blue
                            // at row 1, column 0, and the '.' beside it needs Orange at row 1,
                            // column 1.
                            GridCell underlineCell = checkGrid.GetCell(i + 1, j);

                            // A character that is neither a digit nor punctuation puts no
                            // condition on the cell below it. char.IsPunctuation is true for '.',
                            // ',', '-', '!', '?', ':' and '"', so each of those needs Orange.
                            if (char.IsDigit(startCell.Occupant.LiteralValue) && underlineCell.Color != GridCellColor.Blue)
                            {
                                return false;
                            }

                            if (char.IsPunctuation(startCell.Occupant.LiteralValue) && underlineCell.Color != GridCellColor.Orange)
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // Only trash tiles may remain on the underline rows
                        if (checkCell.HasOccupant && checkCell.Occupant.OccupantType != PawnType.Trash)
                        {
                            // Any occupant other than a Trash pawn fails the level, so the
                            // starting '0' tiles must be gone by the end, while the Trash pawns at
                            // the right end may stay. Underline-row colors are checked only
                            // through the digit and punctuation rules above.
                            return false;
                        }

                    }
                }
            }
            return true;
        }

        private void InitializeLevelData()
        {
            ID = "Senior_01";
            Name = "Drawing a Line";
            // Goal is assigned before CreateIntroDialog, whose last statement copies it.
            Goal = "Underlines are created by coloring the space immediately below a letter. Underline all numbers with Blue and all punctuation with Orange. Trash the color enabled tiles that begin under the lines of text.";

            IsColorEnabled = true;

            PuzzleGrid[] puzzleGrids = new PuzzleGrid[]
                { PuzzleGrid.CreateFromString(6, 18,
                    "1. A PERIOD SOUNDS\n" +
                    "0\n" +
                    "LIKE THIS... 2. AN\n" +
                    "0\n" +
                    "EXPLANATION  MARK \n" +
                    "0"),
                  PuzzleGrid.CreateFromString(6, 18,
                    "IS A STRAIGHT LINE\n" +
                    "0\n" +
                    "LWITH A PERIOD 3. \n" +
                    "0\n" +
                    "HERE IS A COMMA:, \n" +
                    "0"),
                  PuzzleGrid.CreateFromString(6, 18,
                    "HERE IT IS ON PAGE\n" +
                    "0\n" +
                    "9 - NO, PAGE 6.   \n" +
                    "0\n" +
                    "ONCE UPON A TIME- \n" +
                    "0"),
                  PuzzleGrid.CreateFromString(6, 18,
                    "SUDDENLY, HE SAW  \n" +
                    "0\n" +
                    "A DRAGON! \"WHAT  \n" +
                    "0\n" +
                    "IS THIS?\" HE SAID\n" +
                    "0") };

             foreach (PuzzleGrid newGrid in puzzleGrids)
             {
                newGrid.IsColorEnabled = true;
                for (int i = 0; i < newGrid.Rows; i++)
                {
                    for (int j = 0; j < newGrid.Columns; j++)
                    {
                        GridCell cell = newGrid.GetCell(i, j);

                        // Every cell, text and underline alike, starts White, which already meets
                        // the White rule for text rows.
                        cell.Color = GridCellColor.White;

                        // cell.Occupant is read at column 0 of each odd row, so the source text
                        // must place a tile there, which each "0" line does.
                        if (i % 2 == 1)
                        {
                            if (j == 0)
                            {
                                cell.Occupant.IsColorEnabled = true;
                                cell.Occupant.Color = GridCellColor.White;
                            }

                            // The last column of each underline row gets a new Trash pawn,
                            // replacing whatever occupied that cell.
                            if (j == newGrid.Columns - 1)
                            {
                                Pawn pawn = new Pawn();
                                pawn.OccupantType = PawnType.Trash;
                                cell.Occupant = pawn;
                            }
                        }
                    }
                }

                // Each grid joins StartGrids only after it is prepared. The reset below runs once
                // all four are added and index 0 is selected.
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
            Hints.Add(new LevelHint(Character.President,
                "I do love watching you all work, but I'm afraid I won't be a lot of help. I do know you can always use the HELP command to learn more about Color."));
            Hints.Add(new LevelHint(Character.NewEmployee1,
                "Not all of these tiles can affect color it seems. The ones that are able to do so look a bit different than the ones that aren't."));
            Hints.Add(new LevelHint(Character.NewEmployee2,
                "You certainly don't want those number tiles to mess up all your previous coloring. Don't forget that you can set a color to Transparent."));
        }

        private void CreateIntroDialog()
        {
            // Every statement but the last is ClickAdvance; the last is PlayerInput and echoes the
            // Goal.
            IntroDialog = new DialogSession();

            IntroDialog.Statements.Add(new DialogStatement(Character.President,
                DialogResponseType.ClickAdvance, null,
                "I hear congratulations are in order. I just had to come see our three newest Senior Language Engineers and offer that congratulations in person."));

            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee1,
                DialogResponseType.ClickAdvance, null,
                "Wow, thanks."));

            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee2,
                DialogResponseType.ClickAdvance, null,
                "Yes, thank you sir."));

            IntroDialog.Statements.Add(new DialogStatement(Character.President,
                DialogResponseType.ClickAdvance, null,
                "That's not the only thing I came here for. I also wanted to tell you the latest feature in Language Arts that our R&D department has just cooked up."));

            IntroDialog.Statements.Add(new DialogStatement(Character.President,
                DialogResponseType.ClickAdvance, null,
                "It's all about colors. New computer technology has been adding support for better color, so why can't our communications?"));

            IntroDialog.Statements.Add(new DialogStatement(Character.President,
                DialogResponseType.ClickAdvance, null,
                "From here on out certain characters in your work assignments will support placing colors into the background. The conditions in your rules can also detect those colors."));

            IntroDialog.Statements.Add(new DialogStatement(Character.President,
                DialogResponseType.ClickAdvance, null,
                "So for instance, a color enabled tile could take the action <b>ALWAYS COLOR RED</b>. This would change the tile to start painting any cell position it occupied to red."));

            IntroDialog.Statements.Add(new DialogStatement(Character.President,
                DialogResponseType.ClickAdvance, null,
                "Any character can ask about colors in the conditions of the rules, like <b>IF LEFT = BLACK</b>. There are a limited number of colors, and each one has an abbreviation as well as a full name."));

            IntroDialog.Statements.Add(new DialogStatement(Character.President,
                DialogResponseType.ClickAdvance, null,
                "This stuff is so new, we haven't even had time to update the manual with the details. Fortunately, you can now use <b>HELP COLOR</b> for more info on the command and <b>HELP COLORS</b> for a list of all the colors."));

            IntroDialog.Statements.Add(new DialogStatement(Character.President,
                DialogResponseType.ClickAdvance, null,
                "As Senior Engineers you are the lucky ones to get a first crack at this new system. Use this first assignment to familiarize yourself with it all. I'm looking forward to seeing what you can do with it all!"));

            IntroDialog.Statements.Add(new DialogStatement(Character.Computer,
                DialogResponseType.PlayerInput, null,
                "Goal: " + Goal));
        }

        private void CreateOutroDialog()
        {
            // Like the intro, the outro ends on a PlayerInput statement.
            OutroDialog = new DialogSession();

            OutroDialog.Statements.Add(new DialogStatement(Character.Manager,
                DialogResponseType.ClickAdvance, null,
                "Thank you so much for coming down and seeing all of the productive contributions that we are making down here in Language Department section G."));

            OutroDialog.Statements.Add(new DialogStatement(Character.President,
                DialogResponseType.ClickAdvance, null,
                "Yes, yes, of course... You'll excuse me, but who are you again?"));

            OutroDialog.Statements.Add(new DialogStatement(Character.Manager,
                DialogResponseType.ClickAdvance, null,
                "{NPC:BOS} Michaels, sir, Senior Management Professional overseeing engineering."));

            OutroDialog.Statements.Add(new DialogStatement(Character.President,
                DialogResponseType.PlayerInput, null,
                "Yes, well, great work here Michael. Be sure to stay out of their way, alright?"));
        }
    }
}
