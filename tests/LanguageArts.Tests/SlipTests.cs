/*
 * Checks specific behaviours of typed commands, rule parsing, arithmetic actions, rule-set
 * locking, level solved checks, a story line and the evaluation report. Some tests drive the
 * example through ExampleRun. Others call the parser, grid and level types directly, or borrow the
 * scene controller from ResourceTests. Values changed on the GameData instance are set back in
 * finally blocks.
 */
using System.IO;
using System.Linq;
using System.Text;
using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.GameModel.Levels;
using MINELIX.LanguageArts.GridModel;
using Xunit;

namespace MINELIX.LanguageArts.Tests
{
    /// <summary>
    /// Slips in typed input, rules, levels and the report, each seen to give a wrong result.
    /// </summary>
    public class SlipTests
    {
        [Fact]
        public void TypedRenameColonAndReplacementCaret()
        {
            string folder = ExampleRun.NewDataFolder();
            // After the rename, a lone ':' and a numbered replacement with a bad direction are
            // typed to check their error output.
            string output = ExampleRun.Run(folder, ExampleRun.HeadingUp.Concat(new[] { "ALWAYS MOVE UP", "~ChangeName:Zoe", ":", "1. ALWAYS MOVE XX" }));
            // Only output from after the rule was added is searched, so the rename command must
            // not be echoed there.
            string afterRename = output.Substring(output.IndexOf("New rule added to rule set 'ALL' at index 1."));
            Assert.DoesNotContain("~ChangeName", afterRename);
            Assert.Contains("\"playerName\":\"Zoe\"", Encoding.UTF8.GetString(File.ReadAllBytes(Path.Combine(folder, "LanguageArts.dat"))));
            Assert.Contains("> :\n<color=red>When requesting to switch or create rule sets, you need to provide a rule set name before the ':'</color>", output);
            // The caret line marks the column of the error within the echoed input.
            Assert.Contains("> 1. ALWAYS MOVE XX\n<color=red>" + new string(' ', 17) + "^\n", output);
        }

        [Theory]
        [InlineData("ALWAYS ADD X", "ADD")]
        [InlineData("ALWAYS SUB WALL", "SUB")]
        public void ArithmeticErrorsNameTheAction(string text, string action)
        {
            // The message names the arithmetic action whose operand was wrong.
            var error = Assert.Throws<RuleParsingException>(() => RuleEngineTests.Parse(text));
            Assert.Equal(string.Format("Expected either a direction or a digit to follow the {0} action.", action), error.Message);
        }

        [Theory]
        [InlineData("ALWAYS ADD UP")]
        [InlineData("ALWAYS SUB UP")]
        public void ArithmeticWithACellOffTheGridCountsItAsZero(string text)
        {
            // A bare AbstractLevel supplies an empty universal rule set to add to.
            var level = new AbstractLevel();
            level.GetUniversalRuleSet().Rules.Add(RuleEngineTests.Parse(text));
            // A 2x3 grid with 5 in the top-left cell. UP from row 0 points off the grid.
            PuzzleGrid grid = PuzzleGrid.CreateFromString(2, 3, "5");
            grid.FindActiveActions(level);
            grid.RunAllOccupantActions();
            // The off-grid operand counts as zero, so both ADD and SUB leave the 5 as it was.
            Assert.Equal('5', grid.GetCell(0, 0).Occupant.LiteralValue);
        }

        [Fact]
        public void DeleteRuleSetKeepsASetTheLevelLocks()
        {
            GameControllerScript controller = ResourceTests.SceneController();
            RulesControllerScript rules = controller.rulesController;
            GameData data = GameData.GetInstance();
            GameLevel current = data.CurrentLevel;
            var level = new PuzzleC03();
            controller.rulesController = controller.gameObject.AddComponent<RulesControllerScript>();
            controller.rulesController.rulesView = controller.gameObject.AddComponent<RulesViewScript>();
            controller.rulesController.rulesView.DisplayRuleSet = level.Rules["I"];
            data.CurrentLevel = level;
            CommandHandler.GetInstance().GameController = controller;
            try
            {
                // Routed as a Delete command with "Rule Set" as its words, the same as typing it.
                DialogStatement reply = CommandHandler.GetInstance().ProcessCommand("Delete Rule Set", Command.Delete, new[] { "Rule", "Set" });
                Assert.Contains("Changes to the I rule set are not allowed.", reply.Text);
                Assert.True(level.Rules.ContainsKey("I"));
            }
            finally
            {
                controller.rulesController = rules;
                data.CurrentLevel = current;
            }
        }

        [Fact]
        public void ChildsPlayRefusesPaintedEmptyCells()
        {
            var level = new Senior02();
            PuzzleGrid start = level.StartGrids[0];
            var check = new PuzzleGrid(start);
            // Builds a coloured copy the level should accept. In each row, every run of
            // consecutive occupied cells is painted red when it is 5 or more long and yellow
            // otherwise. For example, a 3-letter run turns yellow and a 6-letter run turns red.
            for (int row = 0; row < check.Rows; row++)
            {
                for (int column = 0; column < check.Columns;)
                {
                    int end = column;
                    while (end < check.Columns && check.GetCell(row, end).HasOccupant)
                    {
                        end++;
                    }
                    for (int c = column; c < end; c++)
                    {
                        check.GetCell(row, c).Color = end - column >= 5 ? GridCellColor.Red : GridCellColor.Yellow;
                    }
                    // An empty cell gives a run of length zero, so the scan moves one column on;
                    // otherwise it jumps past the run.
                    column = end == column ? column + 1 : end;
                }
            }
            Assert.True(level.IsSolved(GameData.GetInstance(), start, check));
            // Changing the colour of this one cell must make the same grid fail.
            check.GetCell(3, 11).Color = GridCellColor.Blue;
            Assert.False(level.IsSolved(GameData.GetInstance(), start, check));
        }

        [Fact]
        public void CutItOutWantsThePageNumberRemoved()
        {
            var level = new Engineer04();
            // A 6x15 grid with text only on rows 3 and 5. The leading spaces push "MORE *" nine
            // columns to the right.
            PuzzleGrid check = PuzzleGrid.CreateFromString(6, 15, "\n\n\nVIP ARRIVAL IN\n\n         MORE *");
            Assert.True(level.IsSolved(GameData.GetInstance(), level.StartGrids[0], check));
        }

        [Fact]
        public void ExtremelyLogicalStoryNamesErin()
        {
            DialogStatement story = new PuzzleA02().HandleLevelCommand(new[] { "Story" });
            Assert.Contains("Debbie, Erin, and Frank", story.Text);
        }

        [Fact]
        public void EvaluationCountsOnlySolvedLevelsInTheBestRules()
        {
            // Gives the first level of the second group a best solution of 4 rules, then resets it
            // to -1 afterwards.
            GameLevel level = GameData.GetInstance().AllLevels[1].Levels[0];
            level.BestSolution.Rules = 4;
            try
            {
                Assert.Contains("The best solutions used 4 rules in all, an average of 0.33 per assignment", ResourceTests.ReportFor(10, 1, 0));
            }
            finally
            {
                level.BestSolution.Rules = -1;
            }
        }
    }
}
