/*
 * Defines a puzzle of three 6 by 10 grids, each holding six words one per row. It counts as solved
 * when the checked grid lists the start grid's rows in sorted order from top to bottom. IsSolved
 * builds that order from the start grid's text lines with a SortedList and compares it line by
 * line with the checked grid's text. InitializeLevelData sets the level text, makes every cell and
 * occupant white and color enabled, resets to the first grid, and adds the hints and both dialogs.
 */
using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    [Serializable]
    public class Senior05 : GameLevel
    {
        public Senior05()
        {
            this.InitializeLevelData();
        }

        #region GameLevel implementation

        /// <summary>
        /// Whole text rows are compared, so any padding that ToString puts on a row is part of both
        /// the sort key and the match. Example: in the COLOSSAL grid, COLON must come before
        /// COLOSSAL because N sorts before S at the fifth letter. Checked row 0 must be the
        /// ADVENTURE row and row 1 the AFTER row, and so on down.
        /// </summary>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            var startGridContents = startGrid.ToString();
            var checkGridContents = checkGrid.ToString();

            // Splitting on '\n' gives one string per grid row, top to bottom.
            var startLines = startGridContents.Split('\n');
            var checkLines = checkGridContents.Split('\n');

            // SortedList orders its keys with the default string comparer, which follows the
            // current culture. Assigning through the indexer means a repeated line overwrites its
            // own entry, so duplicate rows count once in the sorted keys.
            var sortedLines = new SortedList<string, string>();

            foreach (var line in startLines)
            {
                sortedLines[line] = line;
            }

            // i walks the checked grid's lines in step with the sorted keys. Only as many checked
            // lines as there are distinct start lines are examined, so the checked text must have
            // at least that many lines for checkLines[i] to stay in range.
            var i = 0;

            foreach (var key in sortedLines.Keys)
            {
                // The first row out of place returns false. Reaching the end of the keys means
                // every sorted line matched its row.
                if (checkLines[i] != key)
                {
                    return false;
                }

                i++;
            }

            return true;
        }

        #endregion

        #region Level Initialization

        /// <summary>
        /// Goal is set before CreateIntroDialog, which copies it into the last intro statement.
        /// </summary>
        private void InitializeLevelData()
        {
            this.ID = "Senior_05";
            this.Name = "Word Up";
            this.Goal = "Sort the words in alphabetical order from top to bottom. Color is not important for the goal, but all characters are color enabled.";

            this.IsColorEnabled = true;

            // Each grid is 6 rows by 10 columns. ADVENTURE, the longest word at nine letters, fits
            // on one row, and the six words fill all six rows.
            var grids = new PuzzleGrid[]
            {
                PuzzleGrid.CreateFromString(6, 10, 
                "THERE"
                + "\nIS"
                + "\nA"
                + "\nSMALL"
                + "\nMAILBOX"
                + "\nHERE"),

                PuzzleGrid.CreateFromString(6, 10, 
                "COLOSSAL"
                + "\nCAVE"
                + "\nADVENTURE"
                + "\nCOLON"
                + "\nAFTER"
                + "\nCAVERN"),

                PuzzleGrid.CreateFromString(6, 10,
                "SINGING"
                + "\nATUNE"
                + "\nTREMBLE"
                + "\nTREBLE"
                + "\nTUNE"
                + "\nSINGER"),
            };

            // Each cell is made white, and each occupied cell's character is color enabled and
            // made white. Empty cells stop after the cell color because they have no occupant.
            foreach (var grid in grids)
            {
                grid.IsColorEnabled = true;

                for (var row = 0; row < grid.Rows; row++)
                {
                    for (var col = 0; col < grid.Columns; col++)
                    {
                        var cell = grid.GetCell(row, col);
                        cell.Color = GridCellColor.White;

                        if (!cell.HasOccupant)
                        {
                            continue;
                        }

                        cell.Occupant.IsColorEnabled = true;
                        cell.Occupant.Color = GridCellColor.White;
                    }
                }

                // Grids are added in array order, so the THERE IS A SMALL MAILBOX HERE grid is
                // index 0.
                this.StartGrids.Add(grid);
            }

            // Index 0, the first grid added, is chosen before ResetToCurrentStartGrid is called.
            this.CurrentStartGridIndex = 0;
            this.ResetToCurrentStartGrid();

            this.IsVisibleInLevelSelect = false;
            this.IsSelectableInLevelSelect = false;

            this.CreateHints();

            this.CreateIntroDialog();
            this.CreateOutroDialog();
        }

        private void CreateHints()
        {
            this.Hints.Add(new LevelHint(Character.NewEmployee2, "Sorting only by the first letter is unlikely to be enough."));
            this.Hints.Add(new LevelHint(Character.NewEmployee1, "I think we can keep track of which letter belongs to which word by giving each word a unique color to start."));
            this.Hints.Add(new LevelHint(Character.NewEmployee1, "Add Hint"));
            this.Hints.Add(new LevelHint(Character.NewEmployee2, "Add Hint"));
        }

        private void CreateIntroDialog()
        {
            // Statements play in order. Each advances on a click except the last, which shows the
            // goal and waits for player input.
            var statements = new DialogStatement[]
            {
                new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null, "Well, we're nearing the end."),
                new DialogStatement(Character.NewEmployee2, DialogResponseType.ClickAdvance, null, "The end? That sounds ominous."),
                new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null, "Yes. The end of review season. Metrics are being gathered. Feedback has been collected. Oh, it's just like Christmas."),
                new DialogStatement(Character.NewEmployee2, DialogResponseType.ClickAdvance, null, "Is that what those surveys were? Don't worry, {NPC:NE1}, I didn't say anything too critical about you."),
                new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null, "I think you have time for one last assignment while I type these all up."),
                new DialogStatement(Character.Computer, DialogResponseType.PlayerInput, null, "Goal: " + this.Goal)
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
            // Four outro statements. Only the last waits for player input.
            var statements = new DialogStatement[]
            {
                new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null, "Fantastic work. I think. Honestly, I don't understand a word of what you did there. No matter. The important thing is that it is finally time to deliver your performance reviews."),
                new DialogStatement(Character.NewEmployee1, DialogResponseType.ClickAdvance, null, "Oh, I can't look."),
                new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null, "You'll find the reviews in the Reports menu of your Language Arts program. Congratulations of course on getting this far. I think you've earned a little time for a break."),
                new DialogStatement(Character.Manager, DialogResponseType.PlayerInput, null, "I've cleared out any new work assignments for the time being. Feel free to look over your past assignments for any efficiency gains you can find, or just take some time to recuperate. You've all done a fine, fine job."),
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
