using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;
using System;
using UnityEngine;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    public class Tutorial03 : GameLevel
    {
        public Tutorial03()
        {
            this.InitializeLevelData();
        }

        #region GameLevel implementation

        /// <summary>
        /// Only the checked grid is read. Example: BELIEVE and RECEIVE give two words, and both
        /// pass.
        /// </summary>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            var checkGridContents = checkGrid.ToString();
            // Splitting on spaces and newlines and dropping empty entries leaves only the words,
            // so row padding and blank rows disappear.
            var words = checkGridContents.Split(new char[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            // A word broken by a gap, or two words run together, changes the count from 2 and
            // fails at once.
            if (words.Length != 2)
            {
                return false;
            }

            return IsWordSolved(words[0]) && IsWordSolved(words[1]);
        }

        private bool IsWordSolved(string word)
        {
            var lastChar = '\0';

            for (var i = 0; i < word.Length; i++)
            {
                if (word[i] == 'E')
                {
                    if (lastChar != 'C' && i < word.Length - 1 && word[i + 1] == 'I')
                    {
                        return false;
                    }
                }
                else if (word[i] == 'I')
                {
                    if (lastChar == 'C' && i < word.Length - 1 && word[i + 1] == 'E')
                    {
                        return false;
                    }
                }

                // lastChar is updated for every letter, not only E and I, so it always holds the
                // letter just before the next one.
                lastChar = word[i];
            }

            return true;
        }
        #endregion

        #region Level Definition
        private void InitializeLevelData()
        {
            this.ID = "TUTORIAL_03";
            this.Name = "Except After C";
            this.Goal = "When I and E are adjacent, I must come before E unless the pair is directly preceeded by a C.";

            var levelGrids = new PuzzleGrid[]
            {
                PuzzleGrid.CreateFromString(4, 8,
                    "BELEIVE "
                    + "\n        "
                    + "\nRECEIVE"),

                PuzzleGrid.CreateFromString(4, 8,
                    "PEICE   "
                    + "\n        "
                    + "\nCIELING"),

                PuzzleGrid.CreateFromString(4, 8,
                    "FRIEND  "
                    + "\n        "
                    + "\nRECIEPT"),
            };

            foreach (var levelGrid in levelGrids)
            {
                this.StartGrids.Add(levelGrid);
            }

            // Index 0 is the BELEIVE and RECEIVE grid, the first one added.
            this.CurrentStartGridIndex = 0;
            this.ResetToCurrentStartGrid();

            this.IsVisibleInLevelSelect = true;
            // Visible in level select but not selectable from it, like the previous tutorial.
            this.IsSelectableInLevelSelect = false;
            this.IsOrientationLevel = true;

            this.CreateHints();

            this.CreateIntroDialog();
            this.CreateOutroDialog();
        }

        private void CreateHints()
        {
            this.Hints.Add(new LevelHint(Character.Instructor, "The solution here is pretty similar to your last exercise. There are just a few more cases to check."));
            this.Hints.Add(new LevelHint(Character.Instructor, "You just need to get to a correct solution once. Even if there are more rules that would move things, the solution player stops once you satisfy the goal of the assignment."));
        }

        private void CreateIntroDialog()
        {
            // Statements play in order. Only the last waits for player input, and no goal
            // statement is added.
            var statements = new DialogStatement[]
            {
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "Alright Rising Stars, it is my pleasure to introduce to you our President and CEO, {NPC:CEO}."),
                new DialogStatement(Character.President, DialogResponseType.ClickAdvance, null, "Let me start by saying it is truly my pleasure to welcome all of you here to Crystal Clear Communications. Without each and every one of you there would be no way to fulfill our vision and mission."),
                new DialogStatement(Character.President, DialogResponseType.ClickAdvance, null, "And what is that vision? It's simple. We strive to remove the ambiguity and chaos so prevelant in our daily communication, especially that found in the communications of our corporate partners."),
                new DialogStatement(Character.President, DialogResponseType.ClickAdvance, null, "Clear communication brings stability and efficiency to our interactions and our marketplaces, and we make use of the most cutting edge technology to bring this about... Yes, you have a question?"),
                new DialogStatement(Character.NewEmployee2, DialogResponseType.ClickAdvance, null, "Um... at the university they let us use spells to get things done, why can't we just do that?"),
                new DialogStatement(Character.President, DialogResponseType.ClickAdvance, null, "What? You mean like those Arithmancers? Their antiquated ways belong in the past. Here we embrace the future: logic, order, and the precision of rules. These are the true foundations of the English language."),
                new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null, "Precisely. Precisely. Even when the rules at first do not seem complete, such as in your last exercise, this is really just an opportunity to create a more complete set of rules."),
                new DialogStatement(Character.Instructor, DialogResponseType.PlayerInput, null, "Let's do that now by fixing these words so that I comes before E, except after C. And remember if at anytime you want a reminder of the goal of the exercise, just enter <b>Help Goal</b>."),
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
            // Two outro statements. The second waits for player input.
            var statements = new DialogStatement[]
            {
                new DialogStatement(Character.President, DialogResponseType.ClickAdvance, null, "Remarkable. When I look at you I see a bright future, both for our company and for the world. Please carry on, and remember the future of communication is Crystal Clear."),
                new DialogStatement(Character.NewEmployee2, DialogResponseType.PlayerInput, null, "I don't mean to inveigh, but scientifically speaking, don't these rules weirdly veil the complex evolution of language in our society? Oh never mind, I just need more caffeine."),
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
