/*
 * Exercises the rule parser and the cycle loop directly, without the terminal. Parse feeds text
 * through a RuleTokenizer into a fresh Rule. CyclesToSolve copies a start grid into the level,
 * then repeats find-actions, run-actions and the solved check, so rule sets must be filled before
 * it is called. The theories compare the printed form of parsed rules and the index carried by
 * parse errors, and the facts solve two tutorial levels.
 */
using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.GameModel.Levels;
using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;
using Xunit;

namespace MINELIX.LanguageArts.Tests
{
    public class RuleEngineTests
    {
        /// <summary>
        /// Parse errors are not caught here, so RuleParsingException reaches the callers that
        /// assert on it.
        /// </summary>
        internal static Rule Parse(string text)
        {
            var rule = new Rule();
            rule.ParseRule(new RuleTokenizer(text));
            return rule;
        }

        /// <summary>
        /// Runs cycles the way GameControllerScript.CheckSolutionOnAllLevels does and returns the
        /// cycle on which the level counts as solved, or -1.
        /// </summary>
        internal static int CyclesToSolve(GameLevel level, PuzzleGrid startGrid)
        {
            // Runs on a copy so startGrid stays untouched and can still be passed to IsSolved as
            // the reference.
            level.ActiveGrid = new PuzzleGrid(startGrid);
            // Cycles count from 1, so a return of 3 means the check first passed after the third
            // run. Fifty cycles is the cut-off before giving up with -1.
            for (int cycle = 1; cycle <= 50; cycle++)
            {
                // Planning comes before running on every cycle, in the same order as the game's
                // own check.
                level.ActiveGrid.FindActiveActions(level);
                level.ActiveGrid.RunAllOccupantActions();
                if (level.IsSolved(GameData.GetInstance(), startGrid, level.ActiveGrid))
                {
                    return cycle;
                }
            }
            return -1;
        }

        /// <summary>
        /// Expected text is the printed form of the rule. HERE prints as HR, while the other rules
        /// round-trip unchanged.
        /// </summary>
        [Theory]
        [InlineData("ALWAYS MOVE UP", "ALWAYS MOVE UP")]
        [InlineData("IF LT = A MOVE RT", "IF LT = A MOVE RT")]
        [InlineData("IF NOT (UP = WALL) MOVE UP", "IF NOT (UP = WALL) MOVE UP")]
        [InlineData("IF HERE = RED COLOR BLUE", "IF HR = RED COLOR BLUE")]
        [InlineData("ALWAYS ADD 3", "ALWAYS ADD 3")]
        public void TypedRulesParse(string text, string expected)
        {
            Assert.Equal(expected, Parse(text).ToString());
        }

        /// <summary>
        /// The index is the character position where parsing failed. JUMP starts at 7. "IF LT = A
        /// MOVE" is 14 long, so 14 is its end. At 18 MOVE begins where ')' was expected.
        /// </summary>
        [Theory]
        [InlineData("ALWAYS JUMP UP", 7)]
        [InlineData("IF LT = A MOVE", 14)]
        [InlineData("IF NOT (UP = WALL MOVE UP", 18)]
        public void BadRuleRaisesAtItsIndex(string text, int index)
        {
            var error = Assert.Throws<RuleParsingException>(() => Parse(text));
            Assert.Equal(index, error.Index);
        }

        [Fact]
        public void AlwaysMoveUpSolvesHeadingUp()
        {
            var level = new Tutorial01();
            level.GetUniversalRuleSet().Rules.Add(Parse("ALWAYS MOVE UP"));
            // Three is the exact cycle on which this start grid first counts as solved.
            Assert.Equal(3, CyclesToSolve(level, level.CurrentStartGrid));
        }

        [Fact]
        public void RuleSetsPerLetterSolveIBeforeE()
        {
            var level = new Tutorial02();
            // Rule sets are keyed by letter name, and each set gets its own rule.
            level.Rules["E"] = new RuleSet("E");
            level.Rules["E"].Rules.Add(Parse("IF RT = I MOVE RT"));
            level.Rules["I"] = new RuleSet("I");
            level.Rules["I"].Rules.Add(Parse("IF LT = E MOVE LT"));
            // Only success is checked here, not the cycle count.
            Assert.True(CyclesToSolve(level, level.CurrentStartGrid) > 0);
        }
    }
}
