/*
 * Sets up the fourth tutorial level: four start grids of British -OUR words, each with a walled
 * trash pawn, plus its hints and its intro and outro dialog. The constructor runs
 * InitializeLevelData, so the level is complete once built. IsSolved works out which start grid is
 * in play from that grid's text. It then checks the tokens left on the player's board against the
 * American spelling for that grid.
 */
using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    public class Tutorial04 : GameLevel
    {
        public Tutorial04()
        {
            InitializeLevelData();
        }

        /// <summary>
        /// Both grids are turned into text. The board's text is split on spaces and newlines with
        /// empty entries removed, so only runs of other characters remain, in string order.
        /// </summary>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            string solution = startGrid.ToString();
            string check    = checkGrid.ToString();
            
            string[] produced  = check.Split(new[] { ' ', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
            
			// The final token must be "*", or the board is rejected before any word is compared.
			// InitializeLevelData puts the trash pawn in cell (3, 8) of every grid.
			if(produced[produced.Length - 1] != "*")
			{
				return false;
			}
			
            // The length checks reject boards holding extra words or leftover letters beside the
            // expected ones, e.g. "COLOR" plus the trash gives exactly 2 tokens.
            // RECOLOUR contains COLOUR, so COLOUR must start the grid.
            if (solution.StartsWith("COLOUR") && produced[0] == "COLOR" && produced.Length == 2)
                return true;
            // For the two-word grid the token order matters: "HONOR COURT *" passes, while "COURT
            // HONOR *" fails. produced[1] is read only when produced[0] is "HONOR". The "*" check
            // above means such a board has at least two tokens.
            if (solution.Contains("HONOUR") && produced[0] == "HONOR" && produced[1] == "COURT" && produced.Length == 3)
                return true;
            if (solution.Contains("UNFAVOUR") && produced[0] == "UNFAVOR" && produced.Length == 2)
                return true;
            // Example: from RECOLOUR the board must give exactly "RECOLOR *". "RECOLOR" alone
            // fails the "*" check, and "RECOLOR U *" fails the length test.
            if (solution.Contains("RECOLOUR") && produced[0] == "RECOLOR" && produced.Length == 2)
                return true;
            // A start grid matched by none of the cases above is never solved.
            return false;
        }

        private void InitializeLevelData()
        {
            ID                          = "TUTORIAL_04";
            Name                        = "Brexit";
            Goal                        = "Words ending in -OUR should instead end in -OR.";

            // The order of this array sets the order of StartGrids, and so which grid index 0
            // shows first.
            var grids = new[]
                        {
                            PuzzleGrid.CreateFromString(4, 9, "COLOUR"),
                            PuzzleGrid.CreateFromString(4, 9, "HONOUR\n\nCOURT"),
                            PuzzleGrid.CreateFromString(4, 9, "UNFAVOUR"),
                            PuzzleGrid.CreateFromString(4, 9, "RECOLOUR")
                        };

            // Each grid gets its own wall and trash pawn. The wall goes on the left side of cell
            // (3, 8), the same cell the trash occupies.
            foreach (var grid in grids)
            {
                // Add in trash bin
                grid.AddWall(3, 8, GridDirection.Left);
                var trash       = grid.GetCell(3, 8);
                trash.Occupant  = new Pawn();
                trash.Occupant.OccupantType = PawnType.Trash;

                StartGrids.Add(grid);
            }
            // Index 0 is the COLOUR grid, the first one added. The reset comes only after the loop
            // has filled StartGrids.
            CurrentStartGridIndex = 0;
            ResetToCurrentStartGrid();

            IsVisibleInLevelSelect      = true;
            // Listed in level select but not selectable from it.
            IsSelectableInLevelSelect   = false;
            IsOrientationLevel          = true;

            // CreateHints only appends to Hints, and the two dialog methods each assign a new
            // session, so their order does not matter.
            CreateHints();
            CreateIntroDialog();
            CreateOutroDialog();
        }

        private void CreateHints()
        {
            Hints.Add(new LevelHint(Character.Instructor, "This one is slightly more complicated than the last one, but not much more. Consider moving up or down and not just left and right."));
            Hints.Add(new LevelHint(Character.NewEmployee1, "Ooh. That's kind of cool how the trash bulges when you move a character into it."));
            Hints.Add(new LevelHint(Character.NewEmployee2, "Gah, I did it backwards. I forgot about not being able to move through those walls. Not a problem. I can fix this."));
            Hints.Add(new LevelHint(Character.Instructor, "If you truly get stuck, we've provided answers to all the exercises in the Orientation inside your New Employee Handbook."));
        }

        private void CreateIntroDialog()
        {
            IntroDialog = new DialogSession();
            // Every intro statement except the last advances on click. Only the final one uses
            // PlayerInput, the same shape that UserDefinedLevel.AddIntroDialog builds.
            IntroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null,
                "Well, we are reaching the end of our time together, but before we go there are just a few more things I want to teach you."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null,
                "Once you start your workplace assignments, you may find that these assignments have some additional challenges."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null,
                "For instance, in this exercise there is a wall inside the grid. The characters on the grid can neither move through walls nor detect objects on the other side."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null,
                "While you cannot detect things on the other side of a wall you can check in your conditions to see if there is a wall. As in, <b>IF LEFT = WALL</b>."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null,
                "Fortunately there are also often items that will help you. You probably also noticed the trash can in the grid of this exercise."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null,
                "Moving characters to the trash will permamently remove them from the grid."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null,
                "That's going to come in very handy this time around, as you need to convert these words crafted using British spellings to their proper American spellings."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null,
                "Specifically, any word ending in -OUR should instead end in -OR. So you'll need to trash those extra U characters."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null,
                "One last important note: your solution need only get to the right answer once. Even if the tiles would move out of that solution the next cycle you need not worry; you're already done."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.PlayerInput, null,
                "And there's really no reason to ever be shy about asking for a <b>HINT</b> from those around you."));
        }

        private void CreateOutroDialog()
        {
            OutroDialog = new DialogSession();
            OutroDialog.Statements.Add(new DialogStatement(Character.NewEmployee1, DialogResponseType.ClickAdvance, null,
                "That was kind of fun, but I still don't understand what a 'Brexit' is."));
            OutroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null,
                "Ah, hah, that's just a clever play on words that I came up with. British Exit, Brexit. Get it?"));
            OutroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null,
                "I know the whole thing sounds a bit preposterous, but I figured enough people would go along with it that I could stretch it out for a bit."));
            // As in the intro, only the closing statement waits for PlayerInput.
            OutroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.PlayerInput, null,
                "Well, let me say it has truly been a pleasure getting to know all of you in our brief time together. I look forward to all the things the Rising Stars will accomplish. Goodbye."));
        }

    }
}
