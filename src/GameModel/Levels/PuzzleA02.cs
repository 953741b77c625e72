/*
 * Defines a logic-puzzle level on a 7x7 grid whose top row and left column hold letter labels,
 * plus a level-specific command handler that replays clue text. InitializeLevelData runs from the
 * constructor. It sets the level text, registers the Clue and Story commands, and builds and walls
 * the start grid. It then creates the hints, the clue list, the intro dialog and the outro dialog,
 * in that order. The Clues list is shared: CreateClues fills it, CreateIntroDialog reads every
 * entry, and HandleLevelCommand returns entries by index. IsSolved compares the checked grid's
 * text with one fixed answer layout.
 */
using System;
using System.Collections.Generic;

using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    /// <summary>
    /// Tutorial level to introduce the special 'Clue' command that a puzzle might include.
    /// </summary>
    public class PuzzleA02 : GameLevel
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public PuzzleA02() : base()
        {
            InitializeLevelData();
        }

        /// <summary>
        /// Clues provided by the story. Can be referenced by the user with the 'Clue' command.
        /// </summary>
        public List<string> Clues { get; private set; }

        /// <summary>
        /// Returns true when the arrival order numbers have been placed in the cells matching each person's initials.
        /// </summary>
        /// <param name="gameData">Not used by this method. See the last level of the game for this kind of check.</param>
        /// <param name="startGrid">Not used by this method.</param>
        /// <param name="checkGrid">Grid to check to see if it is solved.</param>
        /// <returns>True when the numbers 1-6 are present in the 7x7 grid at the correct first and last name initials.</returns>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            // Exact text match: the label row and label column must be unchanged, and each answer
            // row must hold one digit among X cells. Worked example: row "AXX4XXX" needs the 4 in
            // row A under column U. Across the six answer rows, each digit from 1 to 6 appears
            // once, each in a different column.
            return checkGrid.ToString()
                == " RSTUVW\n"
                 + "AXX4XXX\n"
                 + "B2XXXXX\n"
                 + "CX5XXXX\n"
                 + "DXXXXX1\n"
                 + "EXXXX6X\n"
                 + "FXXX3XX";
        }

        /// <summary>
        /// Answers the commands registered in InitializeLevelData. It always returns a PlayerInput
        /// statement, spoken by Computer with clue text on success, or by Error with a usage
        /// message otherwise.
        /// </summary>
        public override DialogStatement HandleLevelCommand(string[] userInput)
        {
            // Starts as an Error statement with empty text; each rejection below only sets Text,
            // and only the two success paths switch Speaker to Computer.
            DialogStatement response = new DialogStatement(Character.Error, DialogResponseType.PlayerInput, null, string.Empty);

            // Story is matched case-insensitively on the first word only and wins regardless of
            // extra words, so "story 5" still returns the setup. Any other first word falls
            // through and is handled as Clue.
            if(string.Equals(userInput[0], "Story", StringComparison.InvariantCultureIgnoreCase))
            {
                response.Speaker = Character.Computer;
                response.Text = Clues[0];

                return response;
            }
            // The count includes the command word itself, so a valid call such as "Clue 3" has
            // exactly two entries.
            if(userInput.Length > 2)
            {
                response.Text = "Too many parameters given to the Clue command. Please just enter <b>Clue</b> followed by the clue number.";
                return response;
            }
            if(userInput.Length < 2)
            {
                response.Text = "Please provide a clue number following the Clue command. For example: <b>Clue 1</b> or <b>Clue 2</b>. There are 6 clues in total.";
                return response;
            }

            int clueNumber = 0;
            // On failure TryParse leaves clueNumber at 0, but that value is never used because the
            // next check returns first.
            bool parseSucceeded = int.TryParse(userInput[1], out clueNumber);

            if(!parseSucceeded)
            {
                response.Text = "Please provide a number from 1 to 6 following the Clue command. Got: " + userInput[1];
                return response;
            }

            // Only 1 to 6 pass: 0 and negatives are rejected here, 7 and above by the next check,
            // each with its own message.
            if(clueNumber < 1)
            {
                response.Text = "The clue number you provided is too low. Please provide a number from 1 to 6.";
                return response;
            }

            if(clueNumber > 6)
            {
                response.Text = "The clue number you provided is too high. Please provide a number from 1 to 6.";
                return response;
            }

            response.Speaker = Character.Computer;
            // No minus one is needed, because Clues[0] holds the story setup and clue numbers 1 to
            // 6 land on indexes 1 to 6. For example, "Clue 3" returns Clues[3], the third clue
            // added after the setup.
            response.Text = Clues[clueNumber];
            return response;
        }

        private void InitializeLevelData()
        {
            ID = "PUZZLE_A02";
            Name = "Extremely Logical";
            Goal = "Solve the logic problem. Place the numbers 1-6 corresponding to the order of arrival in the grid space corresponding to the initials of the person arriving. Use the special Clue command to review the clues.";
            // Both names are listed as the level's extra commands; HandleLevelCommand tells only
            // Story apart and treats every other first word as Clue.
            LevelCommands = new List<string>();
            LevelCommands.Add("Clue");
            LevelCommands.Add("Story");

            // Row 0 and column 0 carry the letter labels; row A starts with six 9 tiles and every
            // other answer cell holds an X tile.
            PuzzleGrid[] grids = new PuzzleGrid[]
                {
                    PuzzleGrid.CreateFromString(7,7,
                            " RSTUVW\n" +
                            "A999999\n" +
                            "BXXXXXX\n" +
                            "CXXXXXX\n" +
                            "DXXXXXX\n" +
                            "EXXXXXX\n" +
                            "FXXXXXX"
                        )
                };

            foreach(PuzzleGrid grid in grids)
            {
                StartGrids.Add(grid);

                // For the 7x7 grid, every row-1 cell and every column-0 cell gets an Up wall, and
                // every column-1 cell and every row-0 cell gets a Left wall. Cells (0,0) and (1,1)
                // meet both conditions and get both walls.
                for(int r = 0; r < grid.Rows; r++)
                {
                    for(int c = 0; c < grid.Columns; c++)
                    {

                        if(r == 1 || c == 0) // Row 1 and column 0 cells will be all walled off as the apex.
                        {
                            grid.AddWall(r, c, GridDirection.Up);
                        }

                        if(c == 1 || r == 0) // Corner must also be connected to row 1 and column 0
                        {
                            grid.AddWall(r, c, GridDirection.Left);
                        }
                    }
                }
            }

            // Index 0 is the only start grid.
            CurrentStartGridIndex = 0;
            ResetToCurrentStartGrid();
            IsVisibleInLevelSelect = false; // Exclude from CCC Level Select
            IsSelectableInLevelSelect = false;

            CreateHints();
            // CreateClues must run before CreateIntroDialog, which enumerates Clues. With the
            // order swapped, Clues would still be null and that foreach would throw a
            // NullReferenceException.
            CreateClues();
            CreateIntroDialog();
            CreateOutroDialog();
        }

        private void CreateClues()
        {
            // Seven entries in a fixed order: index 0 is the story setup returned by Story, and
            // indexes 1 to 6 are the numbered clues. Inserting or reordering entries changes what
            // each Clue number returns. The 1-to-6 checks in HandleLevelCommand assume exactly six
            // clues after the setup.
            Clues = new List<string>();

            Clues.Add(
                "Six people attended a party with first names Alice, Beau, Charlie, Debbie, Erin, and Frank, and last names Rodgers, Smith, Tanner, Uldman, Vicker, and Walton. Determine the order each arrived to the party and place that number in line with their initials.");
            
            Clues.Add(
                "Mr. Uldman, a neighbor to the host, arrived at the party before Alice, a socialite who considered herself fashionably late.");

            Clues.Add(
                "The twins, Erin and Charlie, arrived at nearly the same time, but true to form, Charlie made sure he technically got there first.");

            Clues.Add(
                "Beau Rodgers, who forgot to 'fall back', arrived an hour early to the party and was the first guest to do so. He immediately appologized to the host, Mrs. Walton, and helped her prepare her home for the party.");

            Clues.Add(
                "The three guests whose last names are also professions were the last three to arrive. Of the three, Alice arrived first.");

            Clues.Add(
                "Mrs. Vicker, one of the aforementioned twins was upset with her brother when she discovered that she was the last one to the party.");

            Clues.Add(
                "Alice, fashionably late or not, arrived just after Frank and just before Mr. Smith.");
        }

        private void CreateHints()
        {
            Hints.Add(
                new LevelHint(Character.Instructor,
                "Most people have to solve this one on paper first. Then they come back and make a second solution in Language Arts."));

            Hints.Add(
               new LevelHint(Character.Instructor,
               "Don't forget that you can ask for the clues at any time. Just enter <b>Clue</b> then the clue number. There are 6 of them. Entering <b>Story</b> will repeat the story setup."));

            Hints.Add(
               new LevelHint(Character.Instructor,
               "Did you see how I was careful to frame the story around attendees of the party and not just guests. The first guest to arrive is not the first attendee since the host was already home."));

            Hints.Add(
                new LevelHint(Character.NewEmployee1,
                "Once you know the logic puzzle solution, I find it easiest to change the numbers first, then move them second."));
        }

        private void CreateIntroDialog()
        {
            IntroDialog = new DialogSession();

            IntroDialog.Statements.Add(
                new DialogStatement(Character.Instructor,
                DialogResponseType.ClickAdvance,
                null,
                "So good to see you all here. You may not have heard, but I actually started the CCC Puzzle Club. This puzzle is the first one I created. I think you'll like it."
                ));

            IntroDialog.Statements.Add(
                new DialogStatement(Character.Instructor,
                DialogResponseType.ClickAdvance,
                null,
                "The puzzle is a little different. It's really two puzzles. First you have to solve a puzzle using my clues. Then you need to create a solution to display your answer."
                ));

            IntroDialog.Statements.Add(
                new DialogStatement(Character.Instructor,
                DialogResponseType.ClickAdvance,
                null,
                "I'm going to tell you the clues now, but don't worry if you don't remember them. In this puzzle there is a new <b>CLUE</b> command. Just type CLUE then the number, like <b>CLUE 1</b> to see the clues again."
                ));

            IntroDialog.Statements.Add(
                new DialogStatement(Character.Instructor,
                DialogResponseType.ClickAdvance,
                null,
                "Also, if you want to hear the setup for the story again, there is also a new <b>STORY</b> command that will remind you."
                ));

            IntroDialog.Statements.Add(
                new DialogStatement(Character.Instructor,
                DialogResponseType.ClickAdvance,
                null,
                "So here's the story six people, whose first names are Alice, Beau, Charlie, Debbie, Erin, and Frank, and whose last names are Rodgers, Smith, Tanner, Uldman, Vicker, and Walton attended a party."
                ));

            IntroDialog.Statements.Add(
                new DialogStatement(Character.Instructor,
                DialogResponseType.ClickAdvance,
                null,
                "Each arrived to the place of the party at a different time. Use the clues provided to determine the full names of the party goers and the order in which they arrived. Here are the clues:"
                ));

            // Plays all seven Clues entries, the story setup included, as ClickAdvance statements
            // before the goal statement.
            foreach(string clue in Clues)
            {
                IntroDialog.Statements.Add(
                    new DialogStatement(Character.Computer,
                    DialogResponseType.ClickAdvance,
                    null,
                    clue
                    ));
            }

            // Goal is concatenated here, so it must already be set, which InitializeLevelData does
            // before calling this method.
            IntroDialog.Statements.Add(
               new DialogStatement(Character.Computer,
               DialogResponseType.PlayerInput,
               null,
               "Goal: " + Goal
               ));
        }

        private void CreateOutroDialog()
        {
            // Five statements in speaking order; only the last one takes player input.
            OutroDialog = new DialogSession();

            OutroDialog.Statements.Add(
                new DialogStatement(Character.Instructor,
                DialogResponseType.ClickAdvance,
                null,
                "Nicely done. I hope it wasn't too puzzling a puzzle."
                ));

            OutroDialog.Statements.Add(
                new DialogStatement(Character.NewEmployee2,
                DialogResponseType.ClickAdvance,
                null,
                "I've done a lot of logic puzzles before. They're pretty fun so long as I don't make some dumb mistake along the way."
                ));

            OutroDialog.Statements.Add(
                new DialogStatement(Character.NewEmployee1,
                DialogResponseType.ClickAdvance,
                null,
                "Have you ever noticed though that they all seem to come with some sort of story? I bet most people are so wrapped up in solving the puzzle that they mostly don't ever pay attention to the narrative."
                ));

            OutroDialog.Statements.Add(
                new DialogStatement(Character.NewEmployee2,
                DialogResponseType.ClickAdvance,
                null,
                "Or maybe the stories just aren't engaging enough."
                ));

            OutroDialog.Statements.Add(
                new DialogStatement(Character.NewEmployee1,
                DialogResponseType.PlayerInput,
                null,
                "Could be. Could be."
                ));
        }
    }
}
