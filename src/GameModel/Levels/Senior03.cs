/*
 * Builds four word-count grids. Each has a top row holding '0' count tiles, with a Trash pawn
 * placed in each top corner, and text rows below for the player to count and then discard. Setup
 * makes every cell and every occupant White and makes every occupant color enabled. IsSolved
 * derives the expected word and character counts from the start grid's ToString text. It then
 * requires the checked grid's text to split into exactly two integers: the first must equal the
 * word count and the second the character count.
 */
using System;
using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;
using UnityEngine;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    [System.Serializable]
    public class Senior03 : GameLevel
    {
        public Senior03()
            : base()
        {
            InitializeLevelData();
        }

        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            // First line is the words and their lengths.  We count them again
            // and compare against the current value.
            //
            string startString = startGrid.ToString();
            string checkString = checkGrid.ToString();

            // Counts every character that is not a newline, space, '*' or '0', so the '0' count
            // tiles are excluded. For the first grid's text, TWINKLE TWINKLE, LITTLE STAR HOW, I
            // WONDER WHAT, YOU ARE. UP, this gives 47, with the period after ARE counted.
            int charCount = 0;

            for (int i = 0; i < startString.Length; i++)
            {
                if (startString[i] != '\n' && startString[i] != ' ' && startString[i] != '*' && startString[i] != '0')
                {
                    charCount++;
                }
            }

            // Words are the runs between the same four separators. Empty entries are dropped, so
            // repeated spaces or newlines add no words, and the first grid's text gives 11.
            char[] separators = new char[] { ' ', '\n', '*', '0' };
            string[] startWords = startString.Split(separators, StringSplitOptions.RemoveEmptyEntries);

            int wordCount = startWords.Length;


            // Now check the values of the word count and character count
            //
            char[] checkSeparators = new char[] { ' ', '\n', '*' };
            // '0' is not a separator here, so counts built from the digit tiles stay whole tokens
            // such as "11" and "47".
            string[] checkVals = checkString.Split(checkSeparators, StringSplitOptions.RemoveEmptyEntries);

            // Exactly two tokens are allowed, so any leftover text tile, or a count split apart by
            // a space, fails the check.
            if (checkVals.Length != 2)
            {
                return false;
            }

            int checkCharCount = -1;
            int checkWordCount = -1;

            // The first token is read as the word count and the second as the character count.
            // int.TryParse accepts a leading zero, so "05" counts as 5, and a token that is not a
            // number fails.
            if (!int.TryParse(checkVals[0], out checkWordCount))
            {
                return false;
            }

            if (!int.TryParse(checkVals[1], out checkCharCount))
            {
                return false;
            }

            // Only the two counts decide the result; no color is read, which matches the Goal.
            return (checkCharCount == charCount) && (wordCount == checkWordCount);
        }



        private void InitializeLevelData()
        {
            ID = "Senior_03";
            Name = "Word Counts";
            Goal = "Count the characters (the right numbers) and the words (the left numbers) in the paragraph, not including the numbers. Trash the characters and leave the number count in place. Color does not matter for the goal but all characters are color enabled.";

            IsColorEnabled = true;

            PuzzleGrid[] puzzleGrids = new PuzzleGrid[]
                {
                    PuzzleGrid.CreateFromString(6, 15,
                        " 00         00 " +
                        "\n\nTWINKLE TWINKLE" +
                        "\nLITTLE STAR HOW" +
                        "\nI WONDER WHAT  " +
                        "\nYOU ARE. UP    "),
                    PuzzleGrid.CreateFromString(6, 15,
                        " 00         00 " +
                        "\n\nBA BA BLACK    " +
                        "\nSHEEP HAVE YOU " +
                        "\nANY WOOL. YES  " +
                        "\nSIR YES SIR    "),
                    PuzzleGrid.CreateFromString(6, 15,
                        " 00         00 " +
                        "\n\nMERCURY VENUS  " +
                        "\nEARTH AND MARS " +
                        "\nTHESE ARE      " +
                        "\nPLANETS AND NOT"),
                    PuzzleGrid.CreateFromString(6, 15,
                        " 00         00 " +
                        "\n\nA B C D E F G H" +
                        "\nI J K L M N O P" +
                        "\nQ R S T U V W X" +
                        "\nY AND Z. NOW I ")
                };

            foreach (PuzzleGrid newGrid in puzzleGrids)
            {
                newGrid.IsColorEnabled = true;

                for (int i = 0; i < newGrid.Rows; i++)
                {
                    for (int j = 0; j < newGrid.Columns; j++)
                    {
                        GridCell cell = newGrid.GetCell(i, j);
                        // Every cell, and every occupant including the '0' count tiles, starts
                        // White, and every occupant is made color enabled.
                        cell.Color = GridCellColor.White;

                        if (cell.HasOccupant)
                        {
                            cell.Occupant.IsColorEnabled = true;
                            cell.Occupant.Color = GridCellColor.White;
                        }
                    }
                }
                // After coloring, Trash pawns go into the top-left and top-right cells, replacing
                // whatever occupied those cells.
                GridCell topLeft = newGrid.GetCell(0, 0);
                GridCell topRight = newGrid.GetCell(0, newGrid.Columns - 1);
                Pawn leftPawn = new Pawn();
                Pawn rightPawn = new Pawn();
                leftPawn.OccupantType = PawnType.Trash;
                rightPawn.OccupantType = PawnType.Trash;

                topLeft.Occupant = leftPawn;
                topRight.Occupant = rightPawn;

                StartGrids.Add(newGrid);
            }

            // The reset runs once all four grids are in StartGrids, with the first one selected.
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
                "Even though the colors don't matter for the final solution, I think you can get some pretty good use out of them."));
            Hints.Add(new LevelHint(Character.NewEmployee2,
                "What's a good way to distinguish the numbers that are counting words from the numbers that are counting characters?"));
            Hints.Add(new LevelHint(Character.NewEmployee1,
               "Oh, I've got it. It should be pretty easy to mark the characters at the start of a word."));
        }

        private void CreateIntroDialog()
        {
            // The session ends with a PlayerInput statement showing the Goal, so Goal must be set
            // before this runs.
            IntroDialog = new DialogSession();
            IntroDialog.Statements.Add(new DialogStatement(Character.Manager,
                DialogResponseType.ClickAdvance, null,
                "Well, we have a problem. Remember that Word Processor thing? It looks like the competition is improving."));

            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee1,
                DialogResponseType.ClickAdvance, null,
                "Improving? In what way, sir?"));

            IntroDialog.Statements.Add(new DialogStatement(Character.Manager,
                DialogResponseType.ClickAdvance, null,
                "Here take a look at this picture of their screen. Do you see it? Not only do they count the characters, but soon they are going to be counting the words as well."));

            IntroDialog.Statements.Add(new DialogStatement(Character.Manager,
                DialogResponseType.ClickAdvance, null,
                "We have to get ahead of this. {PlayerName}, forget the backlog work for now. I want you on this pronto."));

            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee2,
                DialogResponseType.ClickAdvance, null,
                "{PlayerName} always gets the good stuff. Ah, well, back to the backlog for me."));

            IntroDialog.Statements.Add(new DialogStatement(Character.Manager,
                DialogResponseType.ClickAdvance, null,
                "We can't just keep mimicking these features. We've got to get ahead of this thing some how. {PlayerName}, make sure you don't just do this right - you do it better. I need to get back to my office and breathe. Yes, breathe. That would be good."));

            IntroDialog.Statements.Add(new DialogStatement(Character.Computer,
                DialogResponseType.PlayerInput, null,
                "Goal: " + Goal));
        }

        private void CreateOutroDialog()
        {
            // Only the final statement waits for PlayerInput.
            OutroDialog = new DialogSession();

            OutroDialog.Statements.Add(new DialogStatement(Character.Manager,
                DialogResponseType.ClickAdvance, null,
                "Excellent work once again. You are a service to the company, {PlayerName}. This will be noted in your performance review for sure."));

            OutroDialog.Statements.Add(new DialogStatement(Character.NewEmployee2,
                DialogResponseType.ClickAdvance, null,
                "{NPC:BOS}, have you seen the progress we've been making on the backlog. There's some pretty good work in here too."));

            OutroDialog.Statements.Add(new DialogStatement(Character.Manager,
                DialogResponseType.PlayerInput, null,
                "Hmmm? Um, yes. I'm sure there's someone that values your work as well. Carry on everyone."));
        }

    }
}
