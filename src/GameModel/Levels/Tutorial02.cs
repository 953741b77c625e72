using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;
using System;
using System.Linq;
using UnityEngine;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    [Serializable]
    public class Tutorial02 : GameLevel
    {
        public Tutorial02()
        {
            this.InitializeLevelData();
        }

        /// <summary>
        /// Visits every cell of every start grid. For each of the cell's four sides that does not
        /// face the grid edge, it adds a wall in that direction when random.Next(5) returns 3, a 1
        /// in 5 chance. Each side of each cell is rolled on its own, so the border between two
        /// neighbours is rolled twice, once from each cell. Example: in a 3 by 8 grid, the cell at
        /// row 0, column 0 rolls only for Down and Right.
        /// </summary>
        private void AddRandomWalls()
        {
            // One Random instance serves every roll made during this call.
            var random = new System.Random();

            foreach (var grid in this.StartGrids)
            {
                for (var row = 0; row < grid.Rows; row++)
                {
                    for (var col = 0; col < grid.Columns; col++)
                    {
                        // Row 0 has nothing above it, so no Up wall is tried there. The checks
                        // below apply the same rule to the last row, the first column and the last
                        // column.
                        if(row != 0)
                        {
                            if (random.Next(5) == 3)
                            {
                                grid.AddWall(row, col, GridDirection.Up);
                            }
                        }

                        if (row != grid.Rows - 1)
                        {
                            if (random.Next(5) == 3)
                            {
                                grid.AddWall(row, col, GridDirection.Down);
                            }
                        }

                        if (col != 0)
                        {
                            if (random.Next(5) == 3)
                            {
                                grid.AddWall(row, col, GridDirection.Left);
                            }
                        }

                        if (col != grid.Columns - 1)
                        {
                            if (random.Next(5) == 3)
                            {
                                grid.AddWall(row, col, GridDirection.Right);
                            }
                        }
                    }
                }
            }
        }

        #region GameLevel implementation

        /// <summary>
        /// Each pair ties a word in the start grid to its corrected spelling in the checked grid.
        /// Example: for the FREIND grid, the start text contains FREIND and the check must contain
        /// FRIEND. Contains matches the word anywhere in the checked text, so other characters
        /// around it do not matter. A start grid holding none of the three words always gives
        /// false.
        /// </summary>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            var startGridContents = startGrid.ToString();
            var checkGridContents = checkGrid.ToString();

            if ((startGridContents.Contains("BELEIVE") && checkGridContents.Contains("BELIEVE"))
                || (startGridContents.Contains("PEICE") && checkGridContents.Contains("PIECE"))
                || (startGridContents.Contains("FREIND") && checkGridContents.Contains("FRIEND")))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Level Definition
        private void InitializeLevelData()
        {
            // The intro here does not use Goal, so its position relative to CreateIntroDialog does
            // not matter.
            this.ID = "TUTORIAL_02";
            this.Name = "I Before E";
            this.Goal = "Swap all instances where E comes directly before I";
            
            // The empty string before the newline leaves row 0 blank, so each word sits on row 1
            // of the three rows. BELEIVE, the longest at seven letters, fits in the eight columns.
            this.StartGrids.Add(PuzzleGrid.CreateFromString(3, 8,
                "" + "\nBELEIVE"));

            this.StartGrids.Add(PuzzleGrid.CreateFromString(3, 8,
                "" + "\nPEICE"));

            this.StartGrids.Add(PuzzleGrid.CreateFromString(3, 8,
                "" + "\nFREIND"));

            // Index 0 is the BELEIVE grid, the first one added.
            this.CurrentStartGridIndex = 0;
            this.ResetToCurrentStartGrid();

            this.IsVisibleInLevelSelect = true;
            // The level shows in level select but cannot be picked from it.
            this.IsSelectableInLevelSelect = false;
            this.IsOrientationLevel = true;

            this.CreateHints();

            this.CreateIntroDialog();
            this.CreateOutroDialog();
        }

        private void CreateHints()
        {
            this.Hints.Add(new LevelHint(Character.Instructor, "The easiest way to do this is to create separate rules for I and for E. You can do this with 'I:' and 'E:'"));
            this.Hints.Add(new LevelHint(Character.NewEmployee1, "It looks like the letters won't move if another letter is blocking their way."));
            this.Hints.Add(new LevelHint(Character.Instructor, "That's right, {NPC:NE1}. However two neighbors will move if they are attempting swap places with each other."));
        }

        private void CreateIntroDialog()
        {
            // Ten statements played in order. Only the last waits for player input, and no goal
            // statement is added.
            var statements = new DialogStatement[]
            {
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "You know, I like to come up with a name for each class to come through orientation. You all did so well on that last exercise, that I think your name should be 'Rising Stars'."),
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "So welcome Rising Stars to our next exercise. In this case we need to fix a common misspelling with another rule - putting I before E. I'm sure you've heard of this one."),
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "Rules can be made for individual letters or characters. For example, if you want to make rules that apply only to I, enter <b>I:</b> first and notice the rule set change on the lower right."),
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "Once the active rule set changes, enter in your rules just like before. Each cycle Language Arts will look for a rule set matching the character on the tile."),
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "If no rule set is found for the character, the rules in the <b>ALL</b> rule set are used as a fallback. In each cycle only one rule is applied per character. Your manual has more details on all of this."),
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "We used directions in the first exercise, but it would be good to learn a bit more about them now. In a minute type <b>Help Directions</b> into your computer."),
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "In this exercise we will also introduce the <b>IF</b> condition. You can use IF to check all kinds of things. The best way to learn all about it is to read your manual."),
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "Let's look at some examples. 'IF LEFT = X' checks to see if the space to the characer's left is an X. 'IF LEFT = RIGHT' checks to see if the space to the left has the same thing as the space to the right."),
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "Try using this new information to create rules for <b>I</b> and <b>E</b> to solve the exercise. I know you can do it. If you truly get stuck you can certainly ask for a <b>HINT</b>. Try to get it on your own first though."),
                new DialogStatement(Character.Instructor, DialogResponseType.PlayerInput, null, "Oh, one last thing. In this exercise you only need one rule per letter, but remember if your rule set has more than one rule, each cycle only the first rule in the set whose condition is true will have its action taken."),
            };

            // A new session is created and filled in array order.
            this.IntroDialog = new DialogSession();

            foreach (var statement in statements)
            {
                this.IntroDialog.Statements.Add(statement);
            }
        }

        private void CreateOutroDialog()
        {
            // Three outro statements. Only the last waits for player input.
            var statements = new DialogStatement[]
            {
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "See, you really are Rising Stars. That really wasn't too difficult once you get the idea of how rules can help."),
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "You really are a lucky class. Before we start our next exercise, our President and CEO will be taking the time from his busy schedule to come talk to you all."),
                new DialogStatement(Character.Instructor, DialogResponseType.PlayerInput, null, "Unfortunately this means we won't have time for our normal trust falls. We do have some time if you still want to work on this exercise. Go ahead and <b>Exit</b> out when you are done."),
            };

            // Filled the same way as the intro session.
            this.OutroDialog = new DialogSession();

            foreach (var statement in statements)
            {
                this.OutroDialog.Statements.Add(statement);
            }
        }
        #endregion
    }
}
