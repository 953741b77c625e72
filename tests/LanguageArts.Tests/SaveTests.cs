/*
 * Plays the example through scripted input in a fresh data folder, then runs it again on the same
 * folder to check what persisted. ExampleRun supplies the folder and the runner, and Screens and
 * LastScreen split the captured output so assertions can target one screen dump. Orientation is a
 * reusable script that solves four levels. WallsLevel and PaintLevel are level-file texts written
 * beside the save. StartWith reuses a captured save with chosen level files to check the loader's
 * messages, and one fact checks that a progress snapshot merges its hint count back.
 */
using System.IO;
using System.Linq;
using System.Text;
using MINELIX.LanguageArts.GameModel;
using Xunit;

namespace MINELIX.LanguageArts.Tests
{
    /// <summary>
    /// Saved progress and player-made levels, played across restarts of the example.
    /// </summary>
    public class SaveTests
    {
        /// <summary>
        /// Solves the four orientation levels from the level select that follows the intro.
        /// </summary>
        internal static readonly string[] Orientation = ExampleRun.HeadingUpSolved.Concat(new[] { "/click I Before E", "/click Create", "/wait" })
            .Concat(Enumerable.Repeat("/click Next...", 10))
            .Concat(new[] { "E:", "IF RT = I MOVE RT", "I:", "IF LT = E MOVE LT", "/click PlayFaster", "/wait" })
            .Concat(Enumerable.Repeat("/click Next...", 5))
            .Concat(new[] { "Exit", "/click Except After C", "/click Create", "/wait" })
            .Concat(Enumerable.Repeat("/click Next...", 7))
            .Concat(new[]
            {
                "E:", "IF RT = I AND NOT (LT = C) MOVE RT", "IF LT = I MOVE LT", "I:", "IF LT = C AND RT = E MOVE RT", "IF LT = E MOVE LT",
                "/click PlayFaster", "/wait", "/click Next...", "Exit", "/click Brexit", "/click Create", "/wait",
            })
            .Concat(Enumerable.Repeat("/click Next...", 9))
            .Concat(new[]
            {
                "U:", "IF DN = TRASH MOVE DN", "IF RT = WALL MOVE DN", "IF RT = R AND UP = WALL MOVE DN", "IF LT = EMPTY MOVE RT", "R:", "IF LT = EMPTY MOVE LT",
                "/click PlayFaster", "/wait", "/click Next...", "/click Next...", "/click Next...", "Exit",
            }).ToArray();

        /// <summary>
        /// A 2x3 level. The start grid has a wall '/' to the right of the A in the top-left cell,
        /// and the end grid wants the A in the top-right cell. The intro's _PlayerName_ is shown
        /// with the typed name when played.
        /// </summary>
        internal const string WallsLevel = "Name: Around the Wall\nGoal: Bring the A to the top right corner.\nRows: 2\nColumns: 3\nColored: No\n"
            + "Intro: Phil, Welcome back, _PlayerName_. The A can't get through that wall.\nOutro: Phil, Well walked.\nGrids: 1\n"
            + "CharactersStart1\n+-+-+-+\n|A/ | |\n+-+-+-+\n| | | |\n+-+-+-+\nCharactersEnd1\n+-+-+-+\n| / |A|\n+-+-+-+\n| | | |\n+-+-+-+\n";

        /// <summary>
        /// A coloured 1x3 level. The start has the A on a red cell. The end wants the A at the
        /// right, red at both ends and '~' in the middle, which the parser test reads as a
        /// wildcard.
        /// </summary>
        internal const string PaintLevel = "Name: Red Trail\nGoal: Paint a red trail to the right.\nRows: 1\nColumns: 3\nColored: Yes\nGrids: 1\n"
            + "CharactersStart1\n+-+-+-+\n|A| | |\n+-+-+-+\nColorsStart1\n+-+-+-+\n|r| | |\n+-+-+-+\n"
            + "CharactersEnd1\n+-+-+-+\n| | |A|\n+-+-+-+\nColorsEnd1\n+-+-+-+\n|r|~|r|\n+-+-+-+\n";

        [Fact]
        public void ProgressIsKeptAcrossARestart()
        {
            string folder = ExampleRun.NewDataFolder();
            // The first run types two rules and solves Heading Up, so the save has progress to
            // restore.
            ExampleRun.Run(folder, ExampleRun.HeadingUp.Concat(new[] { "NEVER MOVE DN", "ALWAYS MOVE UP", "/click PlayFaster", "/wait", "Exit" }));
            // The second run starts from that save. It opens the file menu, the level select and
            // the career report, then reloads the solution, with a screen dump after each.
            string output = ExampleRun.Run(folder, new[]
            {
                "/click Splash Screen", "/click File", "/screen", "/click Heading Up", "/screen", "/click Reports", "/click Career Progress...", "/screen",
                "/click Close Career Progress", "/click Load", "/wait", "/screen", "Exit",
            });
            Assert.Contains("Betsy: Oh, hello dear. Welcome back from your little break.", output);
            // Screens follow the order of the /screen steps: 0 is the file menu, 1 the level
            // select, 2 the career report and 3 the loaded rules.
            string[] screens = ExampleRun.Screens(output);
            Assert.Contains("[white] File\n", screens[0]);
            Assert.Contains("\nSave\nQuit\n", screens[0]);
            Assert.Contains("Heading Up <color=green>√</color>", screens[1]);
            // 2, 3 and 6 are the rules, cycles and steps of the solution played in the first run.
            Assert.Contains("Load\n2\n3\n6\nCreate", screens[1]);
            Assert.Contains("Best:\n2\n3\n6\n", screens[1]);
            Assert.Contains("\n<b>Completely Pointless</b>\n<i>From Scott:</i>", screens[2]);
            Assert.Contains("[gray] <b>Rising Star</b>", screens[2]);
            Assert.Contains("<b> 1. </b> NEVER MOVE DN\n<b> 2. </b> ALWAYS MOVE UP", screens[3]);
            // The save is read as UTF-8 text and must hold the name typed in the intro as a quoted
            // key-value pair.
            Assert.Contains("\"playerName\":\"Lisa\"", Encoding.UTF8.GetString(File.ReadAllBytes(Path.Combine(folder, "LanguageArts.dat"))));
        }

        [Fact]
        public void PlayerMadeLevelsArePlayedAndKept()
        {
            string folder = ExampleRun.NewDataFolder();
            // Level files sit beside the save in the data folder and are read when the game
            // starts.
            File.WriteAllText(Path.Combine(folder, "walls.lvl"), SaveTests.WallsLevel);
            File.WriteAllText(Path.Combine(folder, "paint.lvl"), SaveTests.PaintLevel);
            ExampleRun.Run(folder, SaveTests.Orientation);
            // The save captured after orientation is reused by each StartWith call below, so those
            // starts begin with progress already made.
            byte[] save = File.ReadAllBytes(Path.Combine(folder, "LanguageArts.dat"));
            // The first wall attempt, ALWAYS MOVE RT, stalls against the wall. The rule set is
            // then deleted and a three-rule solution is typed before the paint level is played.
            string output = ExampleRun.Run(folder, new[]
            {
                "/click Splash Screen", "/screen", "/click Around the Wall", "/click Create", "/wait", "/click Next...", "ALWAYS MOVE RT", "/click PlayFaster", "/wait",
                "Delete Rule Set", "IF UP = EMPTY AND RT = WALL MOVE UP", "IF RT = WALL MOVE DN", "ALWAYS MOVE RT", "/click PlayFaster", "/wait", "Exit",
                "/click Red Trail", "/click Create", "/wait", "/click Next...", "IF HERE = RED MOVE RT", "/click PlayFaster", "/wait", "Exit",
            });
            Assert.Contains("Language Arts: Successfully read all user defined levels. Total: 2", output);
            Assert.Contains("Scott: There's never a better time than now to make a good impression.", output);
            Assert.Contains("CCC Creators Club\n", output);
            Assert.Contains("Phil:  Welcome back, Lisa. The A can't get through that wall.", output);
            Assert.Contains("<color=red>No change occurred on the last cycle.", output);
            // Three rules over 4 cycles and 9 steps is the wall solution. The next line's 1 rule,
            // 2 cycles and 2 steps is the paint solution.
            Assert.Contains("Total Rules: 3, Total Cycles: 4, Total Steps: 9", output);
            Assert.Contains("Total Rules: 1, Total Cycles: 2, Total Steps: 2", output);
            // A third run checks that both user levels are still marked solved after another
            // restart.
            string screen = ExampleRun.LastScreen(ExampleRun.Run(folder, new[] { "/click Splash Screen", "/screen" }));
            Assert.Contains("Around the Wall <color=green>√</color>", screen);
            Assert.Contains("Red Trail <color=green>√</color>", screen);

            // A Rows value of 40 is above the limit of 12, so that file is refused with both
            // numbers quoted.
            Assert.Contains("Language Arts: There was a problem reading user defined level in file bad.lvl:\nThe Rows value expects a maximum value of 12. Found: 40",
                SaveTests.StartWith(save, "bad.lvl", SaveTests.WallsLevel.Replace("Rows: 2", "Rows: 40")));
            // Two files carrying the same level name stop the reading at the duplicate.
            Assert.Contains("Language Arts: The user defined level with name 'Around the Wall' already exists. Halting reads of user defined levels.",
                SaveTests.StartWith(save, "a.lvl", SaveTests.WallsLevel, "b.lvl", SaveTests.WallsLevel));
            // Nine files named Wall 1 to Wall 9 exceed the limit of 8, so reading halts.
            Assert.Contains("Language Arts: A maximum of 8 user defined levels is allowed. Halting further reads of user defined levels.",
                SaveTests.StartWith(save, Enumerable.Range(1, 9).SelectMany(i => new[] { i + ".lvl", SaveTests.WallsLevel.Replace("Around the Wall", "Wall " + i) }).ToArray()));
        }

        [Fact]
        public void LoadingASaveRestoresItsHintCount()
        {
            // Progress belongs to the shared GameData instance, so the original count is put back
            // in finally.
            ObjectivesProgress progress = GameData.GetInstance().Progress;
            int hints = progress.TotalHintsCount;
            try
            {
                progress.TotalHintsCount = 3;
                // The snapshot is taken at 3 and the live value is then set to 5. Merging must
                // bring it back to 3.
                var saved = new SerializableProgress(progress);
                progress.TotalHintsCount = 5;
                saved.Merge(progress);
                Assert.Equal(3, progress.TotalHintsCount);
            }
            finally
            {
                progress.TotalHintsCount = hints;
            }
        }

        /// <summary>
        /// Starts a game from the save with the given level files beside it.
        /// </summary>
        private static string StartWith(byte[] save, params string[] files)
        {
            string folder = ExampleRun.NewDataFolder();
            File.WriteAllBytes(Path.Combine(folder, "LanguageArts.dat"), save);
            // files holds name and contents pairs, so it steps by two. For example, {"a.lvl",
            // text} writes one file.
            for (int i = 0; i < files.Length; i += 2)
            {
                File.WriteAllText(Path.Combine(folder, files[i]), files[i + 1]);
            }
            // Clicking past the splash screen is enough for the level files to be read and their
            // messages printed.
            return ExampleRun.Run(folder, new[] { "/click Splash Screen" });
        }
    }
}
