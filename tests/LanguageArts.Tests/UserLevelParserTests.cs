/*
 * Checks the user level parser on texts built from the level strings in SaveTests. Parse writes
 * the text to a temporary file and parses it under a fixed file name and level id. The tests cover
 * how outro lines are counted, walls in the first row and column, colour grids and their
 * wildcards, and refusal of text that ends early.
 */
using System.IO;
using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.GameModel.Levels;
using MINELIX.LanguageArts.RuleModel;
using Xunit;

namespace MINELIX.LanguageArts.Tests
{
    public class UserLevelParserTests
    {
        private static UserDefinedLevel Parse(string source)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, source);
            return new UserLevelParser().Parse(file, "test.lvl", "UserDefined_0");
        }

        [Fact]
        public void OutroLinesAreCountedOnTheirOwn()
        {
            string intros = "Intro: Phil, One.\nIntro: Phil, Two.\nIntro: Phil, Three.\nIntro: Phil, Four.\n";
            // The four added intro lines must not count toward the outro limit, so one outro
            // statement remains.
            UserDefinedLevel level = UserLevelParserTests.Parse(SaveTests.WallsLevel.Replace("Outro: Phil, Well walked.\n", intros + "Outro: Phil, Well walked.\n"));
            Assert.Single(level.OutroDialog.Statements);
            // Five outro lines are one more than the four allowed.
            var error = Assert.Throws<UserLevelParseException>(() => UserLevelParserTests.Parse(
                SaveTests.WallsLevel.Replace("Outro: Phil, Well walked.\n", "Outro: Scott, A.\nOutro: Scott, B.\nOutro: Scott, C.\nOutro: Scott, D.\nOutro: Scott, E.\n")));
            Assert.Equal("A maximum of 4 outro dialog lines is allowed per level.", error.Message);
        }

        [Fact]
        public void InteriorWallsInTheFirstRowAndColumnAreRead()
        {
            // '=' in the border below the first cell marks a wall between rows 0 and 1 in column
            // 0. The '/' after the A is the wall on the left of cell (0,1).
            UserDefinedLevel level = UserLevelParserTests.Parse(SaveTests.WallsLevel.Replace("|A/ | |\n+-+-+-+\n| | | |", "|A/ | |\n+=+-+-+\n| | | |"));
            Assert.True(level.StartGrids[0].HasWall(0, 1, GridDirection.Left));
            Assert.True(level.StartGrids[0].HasWall(1, 0, GridDirection.Up));
            // The plain '-' below column 1 means no wall there.
            Assert.False(level.StartGrids[0].HasWall(1, 1, GridDirection.Up));
        }

        [Fact]
        public void ColoredLevelsHaveColorGridsAndReadColorIdsAndWildcards()
        {
            UserDefinedLevel level = UserLevelParserTests.Parse(SaveTests.PaintLevel.Replace("|r|~|r|", "|r|~| |"));
            Assert.True(level.IsColorEnabled);
            Assert.True(level.StartGrids[0].IsColorEnabled);
            // The colour solution is keyed by the start grid's text. 'r' reads as R, '~' stays a
            // wildcard and a blank stays a space.
            Assert.Equal("R~ ", level.ColorSolutions[level.StartGrids[0].ToString()]);
        }

        /// <summary>
        /// Neither text has grid data. One stops before the Grids line, and the other declares one
        /// grid but gives none.
        /// </summary>
        [Theory]
        [InlineData("Name: Short\nGoal: Nothing.\nRows: 2\nColumns: 3\nColored: No\n")]
        [InlineData("Name: Short\nGoal: Nothing.\nRows: 2\nColumns: 3\nColored: No\nGrids: 1\n")]
        public void ALevelThatEndsEarlyIsRefused(string source)
        {
            Assert.Throws<UserLevelParseException>(() => UserLevelParserTests.Parse(source));
        }
    }
}
