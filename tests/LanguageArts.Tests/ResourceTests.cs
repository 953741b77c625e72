/*
 * Checks the shipped text resources as read by TriviaData and EvaluationReport. SceneController
 * makes sure a GameControllerScript exists first, since TriviaData looks up its resources through
 * it. The assembly attribute turns off parallel runs for every test class, which matters because
 * ReportFor and MenuTests change the shared GameData singleton and the process environment.
 * ReportFor leaves its changed statistics in place, and each call resets them before use.
 */
using System.Linq;
using MINELIX.LanguageArts.GameModel;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MINELIX.LanguageArts.Tests
{
    public class ResourceTests
    {
        /// <summary>
        /// TriviaData finds its resources through the GameControllerScript of the scene.
        /// </summary>
        internal static GameControllerScript SceneController()
        {
            // Reuses a controller that is already in the scene, so repeated calls in one process
            // keep a single one.
            return Object.FindObjectOfType<GameControllerScript>() ?? new GameObject("Game Controller").AddComponent<GameControllerScript>();
        }

        [Fact]
        public void TriviaReadsTheShippedNamesAndSongs()
        {
            SceneController();
            var trivia = new TriviaData();
            Assert.Equal("Jennifer", trivia.BabyNames[1980].GirlNames[0]);
            Assert.Equal("Michael", trivia.BabyNames[1980].BoyNames[0]);
            Assert.Equal("Call Me", trivia.Songs[1980].Titles[0]);
            Assert.Equal("Blondie", trivia.Songs[1980].Artists[0]);
            // 21 years of names and 20 of songs are shipped.
            Assert.Equal(21, trivia.BabyNames.Count);
            Assert.Equal(20, trivia.Songs.Count);
        }

        [Fact]
        public void VogonPoetryComesInOrderThenTheFixedReply()
        {
            SceneController();
            var trivia = new TriviaData();
            // TrimEnd drops the final newline, so the split yields no empty last line. Each later
            // call must return the next line in file order.
            string[] lines = Resources.Load<TextAsset>("VogonPoetry").text.TrimEnd('\n').Split('\n');
            Assert.True(lines.Length >= 3);
            Assert.Equal(lines, lines.Select(_ => trivia.GetNextVogonPoetryLine()).ToArray());
            // Once every line has been given, further calls return this fixed sentence.
            Assert.Equal("I'm afraid I've already told you all the Vogon poetry that I know.", trivia.GetNextVogonPoetryLine());
        }

        /// <summary>
        /// Gives the work levels (groups 1 to 3) fresh statistics with the given totals, and
        /// returns the report made from them.
        /// </summary>
        internal static string ReportFor(int entries, int errors, int hints)
        {
            GameData data = GameData.GetInstance();
            // Every level of groups 1 to 3 gets fresh statistics, so only the first level of group
            // 1 adds to the totals below.
            foreach (GameLevel level in data.AllLevels.Skip(1).Take(3).SelectMany(g => g.Levels))
            {
                level.Stats = new LevelStats();
            }
            data.AllLevels[1].Levels[0].Stats.InputEntered = entries;
            data.AllLevels[1].Levels[0].Stats.ParseErrors = errors;
            data.AllLevels[1].Levels[0].Stats.LargestInputError = "MOVE UP ALWAYS";
            data.Progress.TotalHintsCount = hints;
            var report = new EvaluationReport(data, Resources.Load<TextAsset>("Evaluation").text);
            return report.GenerateReport();
        }

        [Theory]
        [InlineData(10, 5, "away 5 entries, an error rate of 50.0%", "Please be kinder to the machines")]
        [InlineData(100, 10, "away 10 entries, an error rate of 10.0%", "second cup of coffee")]
        [InlineData(100, 1, "1 entries were turned away, an error rate of just 1.0%", "tidy one")]
        public void EvaluationPicksTheErrorRateLine(int entries, int errors, string numbers, string line)
        {
            // 5 errors in 10 entries gives 50.0% and the harshest line. 10 in 100 gives 10.0%. 1
            // in 100 gives 1.0%, which uses a different sentence form with "just".
            string report = ReportFor(entries, errors, 0);
            Assert.Contains(numbers, report);
            Assert.Contains(line, report);
            Assert.Contains("\"MOVE UP ALWAYS\"", report);
            // GenerateReport also stores the text in GameData.EvaluationReport.
            Assert.Equal(report, GameData.GetInstance().EvaluationReport);
        }

        [Theory]
        [InlineData(14, "self-reliant")]
        [InlineData(15, "independent thinking")]
        public void EvaluationFeedbackFollowsTheHintCount(int hints, string line)
        {
            // 14 hints still count as self-reliant, while 15 switches to the independent-thinking
            // line.
            Assert.Contains(line, ReportFor(10, 0, hints));
        }
    }
}
