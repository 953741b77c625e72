/*
 * Defines a date-format level. Each start grid holds two month/day/year dates on separate rows,
 * and a date's first two fields are to be swapped only when its second field exceeds 12. Five
 * start grids are built and registered with hints and dialog. IsSolved splits both grids' text
 * into tokens, requires exactly two tokens in the player's grid, checks each against the start
 * date in the same position with IsDateSolved, and then requires column 0 to be occupied in
 * exactly the same rows as in the start grid.
 */
using System;

using MINELIX.LanguageArts.GridModel;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    public class Associate04 : GameLevel
    {
        public Associate04()
        {
            InitializeLevelData();
        }

        //overrides & supporting methods
        /// <summary>
        /// Return true if the puzzle is in the game's solved state.
        /// </summary>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            // Dates are found as tokens of the text, not by cell position.
            string start = startGrid.ToString();
            string check = checkGrid.ToString();

            // Splitting on spaces and line breaks and dropping empty entries leaves one token per
            // run of adjacent characters, in the order they appear in the text. The upper date
            // therefore comes first.
            string[] splitStartText = start.Split(new char[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            string[] splitCheckText = check.Split(new char[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            // A date broken by a gap, or a stray character, yields more than two tokens. A lost
            // date yields fewer.
            if (splitCheckText.Length != 2)
                return false;

            // Tokens are paired by position. Every start grid yields two tokens, so indexes 0 and
            // 1 exist in splitStartText.
            if(!IsDateSolved(splitStartText[0], splitCheckText[0]))
            {
                return false;
            }

            if(!IsDateSolved(splitStartText[1], splitCheckText[1]))
            {
                return false;
            }

            // Each date must start its original line, at the far left.
            for (int i = 0; i < startGrid.Rows; i++)
            {
                // In the start text only rows 1 and 4 have a character at column 0. Both dates
                // must therefore begin at column 0 of those rows, and no other row may have a
                // character there.
                if (startGrid.GetCell(i, 0).HasOccupant != checkGrid.GetCell(i, 0).HasOccupant)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares one start date with the player's version as '/'-separated text fields. The year
        /// must be identical, and the first two fields must be unchanged or swapped depending on
        /// the start date's second field.
        /// </summary>
        private bool IsDateSolved(string dateStart, string dateSolution)
        {
            string[] splitStart = dateStart.Split(new char[] { '/' });
            string[] splitSolution = dateSolution.Split(new char[] { '/' });

            // A missing or extra '/' on either side gives a field count other than three and
            // fails.
            if(splitStart.Length != 3 || splitSolution.Length != 3)
            {
                return false;
            }

            //yr can't change
            if(!string.Equals(splitStart[2], splitSolution[2]))
            {
                // The year is compared as text, so 870 must stay exactly 870.
                return false;
            }

            //Possible first of month
            int dayOrMonth = int.Parse(splitStart[1]);

            // The parsed value comes from the start date, not the player's, so player moves cannot
            // make int.Parse throw. For 12/30/1890, 30 is above 12 and the player must show
            // 30/12/1890. For 06/06/1950, 6 is at most 12 and the date must stay unchanged.
            if(dayOrMonth <= 12)
            {
                //In this case the first of month day is possible so
                //just check that they are the same value
                if (!string.Equals(splitStart[1], splitSolution[1]))
                {
                    return false;
                }
                if (!string.Equals(splitStart[0], splitSolution[0]))
                {
                    return false;
                }
            }
            else
            {
                // In the swapped case, the start's first field must appear second and its second
                // field first, text for text. For example, 10/13/862 must become 13/10/862, with
                // leading zeros kept.
                if (!string.Equals(splitStart[0], splitSolution[1]))
                {
                    return false;
                }
                if (!string.Equals(splitStart[1], splitSolution[0]))
                {
                    return false;
                }
            }

            return true;
        }

        private void InitializeLevelData()
        {
            ID = "ASSOCIATE_04";
            Name = "It's a Date";
            Goal = "Swap the digits in the day and month portion of the American date, but only if the day " +
                "portion is > 12. The date should stay on its original line all the way to the left with " +
                "no gaps.";

            // Each grid is 6 rows by 10 columns. The text starts with a line break, so the first
            // date lands on row 1 and, after two blank rows, the second on row 4. Dates shorter
            // than ten characters, such as 01/25/870, are padded with a space.
            PuzzleGrid[] gridStarters = new PuzzleGrid[5]
            {
                PuzzleGrid.CreateFromString(6, 10,
                        "\n" +
                        "12/12/1978\n" +
                        "          \n" +
                        "          \n" +
                        "12/30/1890"),
                
                PuzzleGrid.CreateFromString(6, 10,
                        "\n" +
                        "01/25/870 \n" +
                        "          \n" +
                        "          \n" +
                        "06/06/1950"),

                PuzzleGrid.CreateFromString(6, 10,
                        "\n" +
                        "10/13/862 \n" +
                        "          \n" +
                        "          \n" +
                        "09/11/1543"),

                PuzzleGrid.CreateFromString(6, 10,
                        "\n" +
                        "01/07/1492\n" +
                        "          \n" +
                        "          \n" +
                        "11/17/1111"),

                PuzzleGrid.CreateFromString(6, 10,
                        "\n" +
                        "05/10/1900\n" +
                        "          \n" +
                        "          \n" +
                        "07/21/1990")

            };

            // These grids need no walls or extra pawns, so they are added as built.
            foreach (PuzzleGrid grid in gridStarters)
            {
                StartGrids.Add(grid);
            }

            // Index 0 selects the first grid added above, and the reset follows once StartGrids is
            // filled.
            CurrentStartGridIndex = 0;
            ResetToCurrentStartGrid();
            IsVisibleInLevelSelect = false;
            IsSelectableInLevelSelect = false;
            IsOptionalStoryLevel = true;
            CreateHints();
            // Goal was set above, before this call, because the intro's last statement embeds it.
            CreateIntroDialog();
            CreateOutroDialog();
        }

        /// <summary>
        /// This is the text displayed in the hint panel.
        /// </summary>
        private void CreateHints()
        {
            Hints.Add(new LevelHint(Character.NewEmployee2, "An easy way to check that a tile is not the / " +
                "character is to see if it '= NUMBER'."));
            Hints.Add(new LevelHint(Character.NewEmployee1, "Um, is dating prohibited at work? What do you think, " +
                "{NPC:NE2}? I do think we may have to treat numbers near a 1 or 2 differently."));
            Hints.Add(new LevelHint(Character.NewEmployee2, "You only can't date your boss, and that is <b>not</b> " +
                "going to happen. {NPC:NE1}, you're cute, but I think we need to stick to professional around here. " +
                "Oh, did you need help?"));
            Hints.Add(new LevelHint(Character.NewEmployee1, "Sorry I got a bit distracted there. Maybe try moving " +
                "some of the numbers up and over and some of them down and over?"));
            Hints.Add(new LevelHint(Character.NewEmployee2, "Even numbers that are not supposed to move can move... " +
                "just so long as they end up back in the correct spot."));
        }

        /// <summary>
        /// Intro dialog presented to the user right at the beginning of the level.
        /// </summary>
        private void CreateIntroDialog()
        {
            IntroDialog = new DialogSession();
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Manager, DialogResponseType.ClickAdvance, null,
                "{PlayerName}, did you know that the Europeans write their dates with the day of the month before " +
                "the number of the month?"
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Manager, DialogResponseType.ClickAdvance, null,
                "It makes things so confusing. Why can't they just write them like normal people?"
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.NewEmployee2, DialogResponseType.ClickAdvance, null,
                "Wait. Are you saying that people in Europe are not normal?"
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Manager, DialogResponseType.ClickAdvance, null,
                "Well not if they write everything backwards. Fortunately {PlayerName}'s next assignment looks to " +
                "fix all of that with some of our famous rules."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Manager, DialogResponseType.ClickAdvance, null,
                "You have to love how our company makes things right again. Well, get to work and we'll soon have " +
                "those months in their proper position: in the front."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.NewEmployee2, DialogResponseType.ClickAdvance, null,
                "I'm not so sure this is the kind of rule we want to be applying everywhere."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Manager, DialogResponseType.ClickAdvance, null,
                "Look here. I know what's right when I see it, and we never, ever question the needs of our customer."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.NewEmployee2, DialogResponseType.ClickAdvance, null,
                "You mean this customer whose headquarters are based in London?"
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Manager, DialogResponseType.ClickAdvance, null,
                "What? Let me see that. Um... yes. Right. All those things I said before, but in reverse. Just " +
                "like I meant in the first place."
            ));
            // This is the intro's last statement and its only PlayerInput one.
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Computer, DialogResponseType.PlayerInput, null,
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
                text: "This is kind of fun. I really like numbers better than letters anyway."
            ));
            OutroDialog.Statements.Add(new DialogStatement(
                Character.NewEmployee2,
                DialogResponseType.ClickAdvance,
                reference: null,
                text: "Hey, did you guys hear about the puzzle club started by some of the older engineers here?"
            ));
            OutroDialog.Statements.Add(new DialogStatement(
                Character.NewEmployee2,
                DialogResponseType.PlayerInput,
                reference: null,
                text: "I'll ask them to add you to the group."
            ));
        }
    }
}
