/*
 * Plays the menu bar, its windows, help bubbles and the clock by feeding scripted lines to the
 * example through ExampleRun, then checks the printed output and the screens split from it. Each
 * input line is a command such as /click, /hover, /leave, /wait or /screen, or text typed at the
 * prompt. Parts passed to Run are joined in order, so screen indices count every /screen across
 * all the parts. One theory drives CalculatorWindowScript directly under a swapped thread culture.
 * SeniorSave changes the shared GameData singleton and an environment variable, and restores them
 * before returning.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MINELIX.LanguageArts.Tests
{
    /// <summary>
    /// The menu bar, its windows, help bubbles and the clock, played from the example.
    /// </summary>
    public class MenuTests
    {
        [Fact]
        public void MenusOpenFollowThePointerAndCloseWithDisabledItemsGray()
        {
            // Intro and HeadingUp hold no /screen, so screens 0 to 2 come from before the level
            // and screens 3 and 4 from inside it.
            string[] screens = ExampleRun.Screens(ExampleRun.Run(new[]
            {
                "/click Edit", "/screen", "/hover File", "/screen", "/click Save", "/leave", "/wait 500", "/screen",
            }, ExampleRun.HeadingUp, new[] { "/click Edit", "/screen", "/click Help", "/leave", "/wait 500", "/screen" }));
            Assert.Contains("[white] Edit\n", screens[0]);
            // Before a level is open, Copy, Paste and Help are gray. Screen 3 shows them without
            // the gray mark once Heading Up is running.
            Assert.Contains("[gray] Copy\n[gray] Paste\n[gray] Help\nToggle Font Size\n", screens[0]);
            Assert.Contains("[white] File\n", screens[1]);
            Assert.Contains("[gray] Save\nQuit\n", screens[1]);
            Assert.DoesNotContain("Copy", screens[1]);
            // Clicking the disabled Save item and leaving for 500 ms leaves the File menu closed.
            Assert.DoesNotContain("Save", screens[2]);
            Assert.DoesNotContain("Welcome to the Language Arts Help menu", screens[2]);
            Assert.Contains("\nCopy\nPaste\nHelp\nToggle Font Size\n", screens[3]);
            Assert.Contains("Welcome to the Language Arts Help menu", screens[4]);
            Assert.DoesNotContain("Toggle Font Size", screens[4]);
        }

        [Fact]
        public void AMenuLeftBrieflyStillWaitsBeforeClosing()
        {
            string[] screens = ExampleRun.Screens(ExampleRun.Run(new[]
            {
                "/click File", "/leave", "/wait 150", "/hover File", "/wait 300", "/leave", "/screen", "/wait 500", "/screen",
            }));
            // Hovering within 150 ms starts the wait again at the second /leave, so right after
            // that leave the menu is still open. It is gone 500 ms later.
            Assert.Contains("Quit", screens[0]);
            Assert.DoesNotContain("Quit", screens[1]);
        }

        [Fact]
        public void AboutTheCalculatorAndWindowsThatCloseAndDrag()
        {
            string output = ExampleRun.Run(new[]
            {
                "/click Orange", "/click About This Computer...", "/screen", "/drag About This Computer Header 30 20", "/drag About This Computer Header 3000 0",
                "/click Close About This Computer", "/click Orange", "/click Calculator", "/click 1", "/click 2", "/click +", "/click 7", "/click =", "/screen",
                "/click 1", "/click /", "/click 0", "/click =", "/screen", "/click C", "/screen", "/click Close Calculator", "/screen",
            });
            string[] screens = ExampleRun.Screens(output);
            Assert.Contains("About This Computer\nValentia by Orange Computers\nv 1.1.191015\n", screens[0]);
            // The first drag moves the header by (30, 20) to (542, 522). The second drag asks for
            // 3000 more in x but stops at 852, so the window's x is held at a limit.
            Assert.Contains("About This Computer Header is now at (542, 522)", output);
            Assert.Contains("About This Computer Header is now at (852, 522)", output);
            Assert.DoesNotContain("Valentia by Orange Computers", screens[1]);
            // 12 + 7 = shows 19. Dividing 1 by 0 shows Error, C returns the display to 0, and
            // after the window closes neither its header text nor a digit line remains.
            Assert.Contains("Calculator\t\t\t78K\n19\n", screens[1]);
            Assert.Contains("78K\nError\n", screens[2]);
            Assert.Contains("78K\n0\n", screens[3]);
            Assert.DoesNotContain("78K", screens[4]);
            Assert.DoesNotContain("\n7\n", screens[4]);
        }

        /// <summary>
        /// ± after 3 and before .5 keeps the sign, giving -3.5. ± after a result negates it,
        /// turning 19 into -19. Under de-DE, whose decimal separator is a comma, the display still
        /// shows a point.
        /// </summary>
        [Theory]
        [InlineData("3±.5", "en-US", "-3.5")]
        [InlineData("12+7=±", "en-US", "-19")]
        [InlineData("2.55", "de-DE", "2.55")]
        public void TheCalculatorKeepsTheSignAndTheDecimalPoint(string keys, string culture, string shown)
        {
            // The culture is a per-thread setting shared with the rest of the run, so the finally
            // block restores it even when an assertion fails.
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            try
            {
                // No scene is loaded here, so the display Text is attached and wired into
                // displayText by hand before any key is pressed.
                var calculator = new GameObject("Calculator").AddComponent<CalculatorWindowScript>();
                calculator.displayText = calculator.gameObject.AddComponent<Text>();
                foreach (char key in keys)
                {
                    calculator.ButtonClick(key);
                }
                Assert.Equal(shown, calculator.displayText.text);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }
        }

        /// <summary>
        /// A save of a player whose senior group is open and who has solved its last level, written
        /// by the game's own save.
        /// </summary>
        private static string SeniorSave()
        {
            // The save goes to the folder named by LANGUAGEARTS_DATA.
            // GameControllerScript.SaveGameData runs only while that variable points at the fresh
            // folder.
            string folder = ExampleRun.NewDataFolder();
            GameControllerScript controller = ResourceTests.SceneController();
            GameData data = GameData.GetInstance();
            GameLevel senior = data.AllLevels[3].Levels[3];
            string name = data.PlayerName;
            string report = data.EvaluationReport;
            Environment.SetEnvironmentVariable("LANGUAGEARTS_DATA", folder);
            try
            {
                // Level 4 of group 3 gets a best solution of 12 rules and groups 1 to 3 are made
                // visible, which is the senior state the save must hold. A null report is saved,
                // so the first Personal Evaluation has none to show.
                senior.BestSolution.Rules = 12;
                data.AllLevels.Skip(1).Take(3).ToList().ForEach(g => g.IsVisibleInLevelSelect = true);
                data.PlayerName = "Dana";
                data.EvaluationReport = null;
                controller.SaveGameData();
            }
            finally
            {
                // Restores the singleton for later tests in the same process. It writes back -1
                // and false rather than the earlier values, so it assumes those were the starting
                // state. This relies on the assembly's disabled test parallelization.
                senior.BestSolution.Rules = -1;
                data.AllLevels.Skip(1).Take(3).ToList().ForEach(g => g.IsVisibleInLevelSelect = false);
                data.PlayerName = name;
                data.EvaluationReport = report;
                Environment.SetEnvironmentVariable("LANGUAGEARTS_DATA", null);
            }
            return folder;
        }

        [Fact]
        public void CareerProgressAndPersonalEvaluationWindows()
        {
            string[] reports = { "/click Reports", "/click Personal Evaluation...", "/screen", "/click Close Personal Evaluation" };
            // The reports sequence runs twice: once on the loaded save (screen 0) and once after
            // solving Heading Up with two rules and the ~RegenerateEvaluationReport line (screen
            // 1). Career Progress is screen 2.
            string output = ExampleRun.Run(MenuTests.SeniorSave(), new[] { "/click Splash Screen" }.Concat(reports)
                .Concat(new[] { "/click Heading Up", "/click Create", "/wait" }).Concat(Enumerable.Repeat("/click Next...", 8))
                .Concat(new[] { "NEVER MOVE DN", "ALWAYS MOVE UP", "/click PlayFaster", "/wait", "/click Next...", "/click Next...", "~RegenerateEvaluationReport" }).Concat(reports)
                .Concat(new[] { "/click Reports", "/click Career Progress...", "/screen" }));
            Assert.Contains("Evan: What a fantastic day to solve new problems and shape the world's future.", output);
            string[] screens = ExampleRun.Screens(output);
            Assert.Contains("<b>Name:</b> Dana\n", screens[0]);
            // The loaded save carries no report, so the rating is N/A and the comments say none is
            // available.
            Assert.Contains("<b>Rating:</b> N/A\n", screens[0]);
            Assert.Contains("<b>Manager's Comments:</b>\n\nReport not yet available.", screens[0]);
            Assert.Contains("<b>Rating:</b> Exceeds Expectations\n", screens[1]);
            Assert.Contains("<b>Manager's Comments:</b>\n\nDana has now completed a full round of assignments", screens[1]);
            Assert.Contains("[gray] <b>Rising Star</b>\nComplete all of the exercises in the New Employee Orientation.\n[gray] <b>All In a Day's Work</b>", screens[2]);
            Assert.Contains("\n<b>Completely Pointless</b>\n<i>From Scott:</i> For thinking outside the box", screens[2]);
            Assert.Contains("[gray] <i>This commendation has yet to be given</i>", screens[2]);
        }

        [Fact]
        public void CopyAndPasteRules()
        {
            string output = ExampleRun.Run(ExampleRun.HeadingUp, new[]
            {
                "ALWAYS MOVE UP", "C:", "NEVER MOVE DN", "/click Edit", "/click Copy", "Delete Rule Set", "Delete Rule Set", "/screen",
                "/click Edit", "/click Paste", "/screen", "List", "/copy MOVE IT\\nNOW", "/click Edit", "/click Paste",
            });
            string[] screens = ExampleRun.Screens(output);
            // Deleting the rule set twice removes ALWAYS MOVE UP from screen 0. Pasting the copied
            // set brings it back as rule 1 of ALL.
            Assert.DoesNotContain("ALWAYS MOVE UP\nALL", screens[0]);
            Assert.Contains("<b> 1. </b> ALWAYS MOVE UP\nALL\n", screens[1]);
            // The "C:" line defined a second rule set, C, which List reports next to ALL.
            Assert.Contains("> List\nCurrently defined rule sets: ALL, C", output);
            // The /copy text does not open with a rule set definition, so pasting it gives this
            // message instead of a new rule set.
            Assert.Contains("Language Arts: The pasted value did not start with a rule set definition.", output);
        }

        [Fact]
        public void SaveQuitHelpFontSizeAndLabels()
        {
            string saved = ExampleRun.NewDataFolder();
            ExampleRun.Run(saved, ExampleRun.Intro.Concat(new[] { "/click File", "/click Save" }));
            // File then Save writes LanguageArts.dat into the data folder that LANGUAGEARTS_DATA
            // names.
            Assert.True(File.Exists(Path.Combine(saved, "LanguageArts.dat")));

            string quit = ExampleRun.NewDataFolder();
            string output = ExampleRun.Run(quit, ExampleRun.HeadingUp.Concat(new[]
            {
                "/click Edit", "/click Help", "/click Edit", "/click Toggle Font Size", "List", "/click Labels", "/click Hot", "/screen",
                "/click Labels", "/click None", "/screen", "/click File", "/click Quit", "ALWAYS MOVE UP",
            }));
            Assert.Contains("Language Arts: Welcome to the Language Arts Help menu.", output);
            // Toggle Font Size takes effect on output printed after it, so the echoed List command
            // carries the font 14 tag.
            Assert.Contains("(font 14) Language Arts: > List", output);
            string[] screens = ExampleRun.Screens(output);
            Assert.Contains("✓ [white] Hot\n", screens[0]);
            Assert.DoesNotContain("✓", screens[1]);
            // After File then Quit, later typed input is no longer echoed. The data file exists in
            // this fresh folder although Save was never clicked.
            Assert.DoesNotContain("> ALWAYS MOVE UP", output);
            Assert.True(File.Exists(Path.Combine(quit, "LanguageArts.dat")));
        }

        [Fact]
        public void HelpBubblesShowOnlyWithHelpOn()
        {
            string[] screens = ExampleRun.Screens(ExampleRun.Run(ExampleRun.Intro, new[]
            {
                "/click Heading Up", "/hover Solution 1", "/screen", "/click Help Toggle", "/hover Solution 1", "/screen", "/leave", "/screen",
                "/click Create", "/wait",
            }, Enumerable.Repeat("/click Next...", 8).ToArray(), new[]
            {
                "/hover Step", "/screen", "/hover Last", "/screen", "/hover Rules Panel", "/screen", "/click Help Toggle", "/hover Play", "/screen",
            }));
            // Screen 0 is the hover with help off, screen 1 the same hover after Help Toggle, and
            // screen 2 after /leave. Help stays on through Create and the intro, so screens 3 to 5
            // show bubbles inside the level. Screen 6 comes after help is toggled off again.
            Assert.DoesNotContain("Opens up the level editor.", screens[0]);
            Assert.Contains("Opens up the level editor.", screens[1]);
            Assert.DoesNotContain("Opens up the level editor.", screens[2]);
            Assert.Contains("The Next button of the Solution Player advances the solution one half step at a time.", screens[3]);
            Assert.Contains("Changes the displayed grid to the last one for this level.", screens[4]);
            Assert.Contains("The rules of the displayed rule set, in the order they are tried.", screens[5]);
            Assert.DoesNotContain("The Play button", screens[6]);
        }

        [Fact]
        public void TheClockShowsTheTimeAndBrieflyTheDate()
        {
            // Screen 0 shows the time under Reports. Clicking the clock shows a date with 1993,
            // and 3500 ms later screen 2 is back to the time.
            string[] screens = ExampleRun.Screens(ExampleRun.Run(new[] { "/wait 100", "/screen", "/click Clock", "/screen", "/wait 3500", "/screen" }));
            Assert.Matches(@"\nReports\n\d{1,2}:\d{2}", screens[0]);
            Assert.Contains("1993", screens[1]);
            Assert.DoesNotContain("1993", screens[2]);
            Assert.Matches(@"\nReports\n\d{1,2}:\d{2}", screens[2]);
        }
    }
}
