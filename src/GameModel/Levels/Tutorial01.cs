/*
 * Defines the first tutorial: a single 4 by 11 grid with the text CHAPTER 1 on its bottom row. It
 * is solved when that text has moved to the top row and the rest of the grid is empty. IsSolved
 * compares the level's active grid, rather than the grid arguments, with one exact string.
 * InitializeLevelData sets the level text, adds and resets to the grid, marks it visible,
 * selectable and an orientation level, and builds the hints and dialogs.
 */
using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;
using System;
using UnityEngine;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    [Serializable]
    public class Tutorial01 : GameLevel
    {
        public Tutorial01()
        {
            this.InitializeLevelData();
        }

        #region GameLevel implementation

        /// <summary>
        /// The startGrid and checkGrid arguments are not used; only ActiveGrid is read.
        /// </summary>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            var contentString = this.ActiveGrid.ToString();

            // The expected text is four rows of 11 characters joined by newlines, with no newline
            // after the last row. Row 0 is a space, CHAPTER 1 and a trailing space; rows 1 to 3
            // are 11 spaces each. The characters must keep columns 1 through 9 and change only
            // their row. Any sideways shift, or any character left below, makes the strings
            // differ.
            return contentString == " CHAPTER 1 \n           \n           \n           ";
        }

        #endregion

        #region Level Definition
        private void InitializeLevelData()
        {
            this.ID = "TUTORIAL_01";
            this.Name = "Heading Up";
            this.Goal = "Move all the characters to the top line.";
            
            // Three leading newlines leave rows 0 to 2 empty and put CHAPTER 1 on row 3, the last
            // of the four rows. The text starts at column 1 after the leading space. Nine
            // characters plus that space fit in the 11 columns.
            var levelGrid = PuzzleGrid.CreateFromString(4, 11,
                "\n\n"
                + "\n CHAPTER 1");

            // With only one start grid, index 0 is the only valid index.
            this.StartGrids.Add(levelGrid);
            this.CurrentStartGridIndex = 0;
            this.ResetToCurrentStartGrid();

            this.IsVisibleInLevelSelect = true;
            this.IsSelectableInLevelSelect = true;
            this.IsOrientationLevel = true;

            this.CreateHints();

            this.CreateIntroDialog();
            this.CreateOutroDialog();
        }

        /// <summary>
        /// Both hints come from the instructor and lead to the exact rule ALWAYS MOVE UP.
        /// </summary>
        private void CreateHints()
        {
            this.Hints.Add(new LevelHint(Character.Instructor, "The only thing you need to type in here is what I said in the introduction."));
            this.Hints.Add(new LevelHint(Character.Instructor, "Just type 'ALWAYS MOVE UP' then run your solution with the play button above the grid."));
        }

        private void CreateIntroDialog()
        {
            // Statements play in order. Only the last waits for player input, and unlike the
            // senior levels no goal statement is added.
            var statements = new DialogStatement[]
            {
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "Alright, it looks like we are all sorted with our new computers. Not to worry if this is all new for you. You'll get the hang of it soon enough, and we will work through this together."),
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "Now, our little starting exercise is much like the work you will be doing here at Crystal Clear. If you look at the top right of your screen you will see the first page of a manuscript."),
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "Take a look and see if you can tell what is wrong."),
                new DialogStatement(Character.NewEmployee1, DialogResponseType.ClickAdvance, null, "Oh, oh, I know. A title should always be at the top of a page."),
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "That's right! {NPC:NE1}, isn't it? So nice to see you again. And how do we fix such an egregious mess? Why with rules of course."),
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "It is your job to enter in the rule or rules needed to fix these problems. So let's get to it. Now then, a rule always has two parts to it: a condition and an action."),
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "There are many types of conditions. The simplest two are <b>Always</b> and <b>Never</b>. There are also several kinds of actions, but for now we just need <b>Move</b>."),
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "So let's try to solve or first exercise by making a rule to <b>Always Move Up</b>. Enter this at the bottom left of your screen. You can test your solution with the Next or Play button above the grid."),
                new DialogStatement(Character.Instructor, DialogResponseType.PlayerInput, null, "Also, should you ever get stuck or just want to read ahead a bit, the Language Arts program is always ready to provide some requested <b>Help</b>."),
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
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "Fantastic work! You have created your first solution of many, and have made your first step toward making future communication Crystal Clear."),
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "Completing these exercises opens up brand new experiences for us to solve together."),
                new DialogStatement(Character.Instructor, DialogResponseType.PlayerInput, null, "Feel free to experiment more if you like. When you are ready to move on, just type the <b>Exit</b> command into your computer or press the Exit button, then select the next exercise."),
            };

            this.OutroDialog = new DialogSession();

            foreach (var statement in statements)
            {
                this.OutroDialog.Statements.Add(statement);
            }
        }
        #endregion
    }
}
