/*
 * Defines a character-counting level. Each start grid has a row holding '00' above a short
 * passage, and the player must clear the passage and leave a single number equal to how many
 * non-space characters it held. IsSolved counts the start grid's characters, ignoring newlines,
 * spaces, '0' and '*'. It then requires the check grid to reduce to exactly one token that parses
 * as that integer. InitializeLevelData builds six grids, puts a trash pawn in the top-right cell
 * of each, selects the first grid and sets up hints and dialogs.
 */
using System;
using System.Collections.Generic;
using MINELIX.LanguageArts.GridModel;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    [Serializable]
    public class Engineer03 : GameLevel
    {
        public Engineer03()
        {
            InitializeLevelData();
        }

        /// <summary>
        /// The expected count is recomputed from the start grid on every call rather than stored
        /// with the grid.
        /// </summary>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            string startText = startGrid.ToString();
            string checkText = checkGrid.ToString();
            int charCount = 0;
            // Letters and punctuation both count, while every '0' is skipped, so the '00' row adds
            // nothing. For the last grid, 'TO BE' gives 4 and 'OR NOT TO BE' gives 9, so the
            // expected answer is 13.
            foreach (char c in startText) {
                switch (c) {
                    case '\n':
                    case ' ':
                    case '0':
                    case '*':
                        break;
                    default: charCount++; break;
                }
            }

            // Splitting also on '*' keeps '*' characters in the result from forming tokens. Any
            // letter left behind, or digits split into two groups, yields more than one token and
            // fails.
            string[] checkPieces = checkText.Split(new char[] { ' ', '\n', '*' }, StringSplitOptions.RemoveEmptyEntries);
            if (checkPieces.Length != 1) return false;

            int counted = -1;
            // int.TryParse accepts forms such as '013' for 13. A token with letters mixed in fails
            // to parse and returns false.
            if (!int.TryParse(checkPieces[0], out counted)) return false;

            // Only the value is compared, so the number may end up in any cell of the grid.
            return counted == charCount;
        }

        private void InitializeLevelData() {

            ID = "Engineer_03";
            Name = "Character Counts";
            Goal = "Count the characters in the paragraph, not including the numbers. Trash the characters and leave the number count in place.";

            // Each layout's first row holds '00' at columns 12 and 13 and leaves column 14 blank.
            // The second row is empty and the passage starts on the third row, padded with spaces.
            List<PuzzleGrid> allGrids = new List<PuzzleGrid>
            {
                PuzzleGrid.CreateFromString(6, 15,
"            00 \n" +
"\n" +
"FOUR SCORE AND \n" +
"SEVEN YEARS AGO\n" +
"OUR FATHERS    \n" +
"BROUGHT FORTH  "),
                PuzzleGrid.CreateFromString(6, 15,
"            00 \n" +
"\n" +
"ASK NOT WHAT   \n" +
"YOUR COUNTRY   \n" +
"CAN DO FOR YOU.\n" +
"ASK WHAT YOU   "),
                PuzzleGrid.CreateFromString(6, 15,
"            00 \n" +
"\n" +
"GIVE ME LIBERTY\n" +
"OR GIVE ME     \n" +
" DEATH.        \n" +
"               "),
                PuzzleGrid.CreateFromString(6, 15,
"            00 \n" +
"\n" +
"I HAVE A DREAM \n" +
"THAT MY FOUR   \n" +
"LITTLE CHILDREN\n" +
"WILL ONE DAY   "),
                PuzzleGrid.CreateFromString(6, 15,
"            00 \n" +
"\n" +
"WE CHOOSE TO GO\n" +
"TO THE MOON AND\n" +
"THESE OTHER    \n" +
"THINGS, NOT    "),
                PuzzleGrid.CreateFromString(6, 15,
"            00 \n" +
"\n" +
"          TO BE\n" +
"               \n" +
"               \n" +
"OR NOT TO BE   "),
            };

            foreach (var grid in allGrids) {
                // The trash pawn takes the last column of the first row, the blank cell just right
                // of the '00'.
                GridCell cell = grid.GetCell(0, grid.Columns - 1);
                Pawn trash = new Pawn();
                trash.OccupantType = PawnType.Trash;
                cell.Occupant = trash;
                StartGrids.Add(grid);
            }
            // The first grid is selected only after all six are added, and the reset then starts
            // the level from it.
            CurrentStartGridIndex = 0;
            ResetToCurrentStartGrid();

            IsVisibleInLevelSelect = true;
            // The level is listed in level select but cannot be chosen there.
            IsSelectableInLevelSelect = false;

            CreateHints();
            // The intro embeds Goal in its last statement, so Goal has to be assigned before this
            // call, as it is above.
            CreateIntroDialog();
            CreateOutroDialog();

        }

        private void CreateHints() {
            // Hints are kept in list order, and each names the character who speaks it.
            Hints.Add(new LevelHint(Character.NewEmployee2, "Don't forget that you have to move all the letters to the trash eventually."));
            Hints.Add(new LevelHint(Character.NewEmployee1, "I suppose we either move the numbers to the letters or the letters to the numbers. Which do you suppose would be easier?"));
            Hints.Add(new LevelHint(Character.NewEmployee2, "Seems like it's a matter of getting the letters in a place where both numbers can see them."));
        }

        private void CreateIntroDialog() {
            // A new session replaces any earlier intro; every statement advances on click except
            // the closing Goal prompt.
            IntroDialog = new DialogSession();
            IntroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null,
                "Come on over here a minute. Take a look at this new program on my computer screen."));
            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee1, DialogResponseType.ClickAdvance, null,
                "Looks a bit like Language Arts, sir. What is it?"));
            IntroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null,
                "They call it a Word Processor. Which is kind of funny since that basically describes your jobs."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null,
                "Hmm, I wonder if that means the company won't be needing you all now."));
            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee2, DialogResponseType.ClickAdvance, null,
                "Well if that's true, I suppose the company wouldn't be needing a manager for all of us either."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null,
                "That would definitely be something we should discourage."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null,
                "Alright, let's show this Word Processor thing that it's the one that's redundant. See how it counts the characters on the screen. Let's show them you can do that to."));

            IntroDialog.Statements.Add(new DialogStatement(Character.Computer, DialogResponseType.PlayerInput, null,
                "Goal: " + Goal));
        }

        private void CreateOutroDialog() {
            // The outro ends on a PlayerInput statement, matching the intro's closing step.
            OutroDialog = new DialogSession();
            OutroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null,
                "Excellent. Yes. Excellent work. I will be sure to note how efficient and cost effective your solution is compared to all the other alternatives."));
            OutroDialog.Statements.Add(new DialogStatement(Character.NewEmployee2, DialogResponseType.ClickAdvance, null,
                "This Word Processor is just another program written by engineers like us, just at another company. The upside with us though is you get to control what we work on."));
            OutroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.PlayerInput, null,
                "Control. Exactly right again. Imagine what you would be up to if you didn't have such forward thinking management. This will all be in my evaulation report."));
        }

    }
}
