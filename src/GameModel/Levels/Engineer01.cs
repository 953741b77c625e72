/*
 * Defines an arithmetic level whose start grids hold two single-digit equations on each of rows 1
 * and 4, each with 0 where the answer goes. Four start grids are built from text and registered
 * with hints and dialog. IsSolved rebuilds the expected final text from the start grid by walking
 * its characters and replacing each answer position with the computed sum or difference. The
 * player's grid text must then equal it exactly, so operands, operators and every other cell must
 * stay as they were.
 */
using System;
using System.Text;

using MINELIX.LanguageArts.GridModel;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    /// <summary>
    /// Marks the type for runtime serializers that require this attribute.
    /// </summary>
    [Serializable]
    public class Engineer01 : GameLevel
    {
        public Engineer01()
        {
            InitializeLevelData();
        }

        //overrides & supporting methods
        /// <summary>
        /// Return true if the puzzle is in the game's solved state.
        /// </summary>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            string start = startGrid.ToString();
            string check = checkGrid.ToString();

            //Check every math expression in both strings.
            StringBuilder mathSolution = new StringBuilder();
            //start string format offsets
            int firstValue = 0;
            // These carry values from earlier columns of a row to its answer position. Columns 0
            // to 2 feed column 4, and then columns 6 to 8 overwrite them to feed column 10.
            int secondValue = 0;
            bool isAdd = true;

            for (int i = 0; i < start.Length; i++)
            {
                // Each row of the text is taken to be 12 characters: the 11 grid columns plus a
                // line break. For example, i = 27 maps to row 2, column 3.
                int row = i / 12;
                int col = (i - (row*12));

                //In one of the math row spaces
                if (row == 1 || row == 4)
                {
                    // Subtracting '0' turns a digit character into its value, so '7' becomes 7.
                    // Operand and operator characters are only recorded here and still fall
                    // through to the default append, so they are copied unchanged into the
                    // expected text.
                    if (col == 0 || col == 6)
                    {
                        //convert text char to int
                        firstValue = (start[i] - '0');
                    }
                    else if (col == 1 || col == 7)
                    {
                        // Any character other than '+' counts as subtraction. The start grids use
                        // only '+' and '-'.
                        isAdd = start[i] == '+';
                    }
                    else if (col == 2 || col == 8)
                    {
                        //convert text char to int
                        secondValue = (start[i] - '0');
                    }
                    else if(col == 4 || col == 10)
                    {
                        //= position, add or subtract
                        mathSolution.Append(isAdd ? (firstValue + secondValue) : (firstValue - secondValue));
                        // Skipping the default append replaces the start's 0 at the answer
                        // position instead of keeping it. For "2+1=0 5-3=0" the expected row is
                        // "2+1=3 5-3=2". Every shown start grid gives results from 0 to 9, so each
                        // answer stays one character and later columns stay aligned.
                        continue;
                    }

                }

                //Default behavior
                mathSolution.Append(start[i]);
            }

            // This is an exact ordinal comparison, so any difference in any cell, including a
            // changed operand or a stray character, fails.
            return string.Equals(mathSolution.ToString(), check);
        }

        private void InitializeLevelData()
        {
            ID = "Engineer_01";
            Name = "Homework";
            Goal = "Solve the arithmetic problems.";

            //Distinct starting positions
            PuzzleGrid[] gridStarters = new PuzzleGrid[4]
            {
                PuzzleGrid.CreateFromString(6, 11,
                    "\n" +
                    "2+1=0 5-3=0\n" +
                    "\n" +
                    "\n" +
                    "9-8=0 7+1=0"),

                PuzzleGrid.CreateFromString(6, 11,
                    "\n" +
                    "8+0=0 9-4=0\n" +
                    "\n" +
                    "\n" +
                    "5-5=0 6+3=0"),

                PuzzleGrid.CreateFromString(6, 11,
                    "\n" +
                    "0+5=0 7-2=0\n" +
                    "\n" +
                    "\n" +
                    "3+3=0 0-0=0"),

                PuzzleGrid.CreateFromString(6, 11,
                    "\n" +
                    "2+4=0 0+0=0\n" +
                    "\n" +
                    "\n" +
                    "7+1=0 4-0=0")
            };

            // The 6-by-11 grids each begin with a line break, which places the equations on rows 1
            // and 4 starting at columns 0 and 6, the positions IsSolved reads. They need no walls
            // and are added as built.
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
            CreateHints();
           CreateIntroDialog();
            CreateOutroDialog();
        }

        /// <summary>
        /// This is the text displayed in the hint panel.
        /// </summary>
        private void CreateHints()
        {
            Hints.Add(new LevelHint(Character.NewEmployee1, "You know I think I could do this faster " +
                "by hand. Definitely going to need rules just for the 0 character here. Don't forget " +
                "you can start that by typing '<b>0:</b>'."));
            Hints.Add(new LevelHint(Character.NewEmployee2, "Well this is not intuitive. Did you know " +
                "you can write conditions like 'IF UP = ='. Who wrote this stuff anyway? Programmers " +
                "are weird."));
            Hints.Add(new LevelHint(Character.NewEmployee1, "Here's another little trick I learned. " +
                "You can write rules in the ALL rule set then make an empty rule set for a particular " +
                "character so it ignores them."));
            
        }

        /// <summary>
        /// Intro dialog presented to the user right at the beginning of the level.
        /// </summary>
        private void CreateIntroDialog()
        {
            IntroDialog = new DialogSession();
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Instructor, DialogResponseType.ClickAdvance, null,
                "{NPC:NE2}, {NPC:NE1}, and {PlayerName}, so nice to see you all once again."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.NewEmployee2, DialogResponseType.ClickAdvance, null,
                "{NPC:INS}! Hi. It's been so long. What brings you out of the classroom and into the back offices?"
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Instructor, DialogResponseType.ClickAdvance, null,
                "Well, I thought I would congratulate you all on your recent promotions."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.NewEmployee1, DialogResponseType.ClickAdvance, null,
                "Thanks, {NPC:INS}. 'Up Where We Belong' - that's #27 in 1983 you know, Joe Cocker and Jennifer Warnes."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Instructor, DialogResponseType.ClickAdvance, null,
                "It's good to know some things never change. I do have a change to tell you all about though."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Instructor, DialogResponseType.ClickAdvance, null,
                "Now that you have moved past Associate level engineers, the solutions to your assignments " +
                "may require you to use some additional tools."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Instructor, DialogResponseType.ClickAdvance, null,
                "Digit characters, 0 through 9 that is, support two additional actions: <b>Add</b> and <b>Subtract</b>, or just <b>Sub</b>."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Instructor, DialogResponseType.ClickAdvance, null,
                "You can add a fixed number like <b>Add 5</b> or use one with a direction " +
                "like <b>Add Up</b>. It's all in the manual, we just haven't told you about it " +
                "because you haven't needed it so far."
            ));
            // The intro ends on this single PlayerInput statement. It does not include the goal
            // text.
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Instructor, DialogResponseType.PlayerInput, null,
                "I've got to get off to my next class now, but good luck on your new assignments."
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
                text: "These remind me of elementary school."
            ));
            OutroDialog.Statements.Add(new DialogStatement(
                Character.NewEmployee2,
                DialogResponseType.ClickAdvance,
                reference: null,
                text: "Hey wait a minute. This one is signed at the top, Daisy Hollister. Are we doing {NPC:BOS}'s daughter's homework?"
            ));
            // The outro's last statement is its only PlayerInput one.
            OutroDialog.Statements.Add(new DialogStatement(
                Character.Manager,
                DialogResponseType.PlayerInput,
                reference: null,
                text: "Just testing out a new potential market space with some real world data is all. Nothing to see here. Why do they make elementary school so hard these days anyway?"
            ));
        }
    }
}
