/*
 * Plays the example from its start through scripted terminal input and checks the printed dialog
 * and screen dumps. It covers the new-game intro, level select, creating and loading solutions,
 * typed rules and commands, the grid player controls, judging across several start grids, trivia
 * and debug commands, and input history. Scripts mix /click, /wait, /key and /screen steps with
 * typed lines. ExampleRun.Run accepts one or more scripts played in order, and Screens splits the
 * output into dumps in that order.
 */
using System.Linq;
using Xunit;

namespace MINELIX.LanguageArts.Tests
{
    /// <summary>
    /// The jobs of the start: each plays the example from a terminal and reads what it prints.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// Opens I Before E, which has three start grids, once Heading Up is solved.
        /// </summary>
        internal static readonly string[] IBeforeE = ExampleRun.HeadingUpSolved
            .Concat(new[] { "/click I Before E", "/click Create", "/wait" })
            .Concat(Enumerable.Repeat("/click Next...", 10)).ToArray();

        [Fact]
        public void NewGameIntroTakesANameAndAYear()
        {
            // The first two names get different refusal replies before the third is accepted. 1980
            // is then typed as the year.
            string output = ExampleRun.Run(new[]
            {
                "/click Splash Screen", "/click Next...", "Bob123", "Maximilian Von", "Lisa", "/click Next...", "/click Next...", "/click Next...", "1980",
                "/click Next...", "/click Next...", "/click Next...", "/click Next...", "/click Next...", "/click Next...", "/screen",
            });
            Assert.Contains("Betsy: Well, that is an interesting name for sure.", output);
            Assert.Contains("Betsy: I am sorry about this, but the rules are the rules", output);
            Assert.Contains("Betsy: Lisa... Lisa...", output);
            Assert.Contains("Lisa has appeared in the top 100 names for baby girls 21 times in the past 20 years. As high as #3.", output);
            // The year answer ties the typed 1980 to names for that year.
            Assert.Contains("Lawrence: Yeah, so the top boy and girl names for 1980 are Michael and Jennifer.", output);
            string screen = ExampleRun.LastScreen(output);
            Assert.Contains("Orientation", screen);
            Assert.Contains("  Heading Up", screen);
            // [gray] marks a locked entry. I Before E stays locked until Heading Up is solved.
            Assert.Contains("[gray]   I Before E", screen);
        }

        [Fact]
        public void LevelSelectMarksTheClickedLevelAndIgnoresALockedOne()
        {
            // A locked level is clicked first. It must not get the green marker, which only the
            // second dump shows beside Heading Up.
            string output = ExampleRun.Run(ExampleRun.Intro, new[] { "/click I Before E", "/screen", "/click Heading Up", "/screen" });
            // Everything before the last dump must lack the marker.
            string before = output.Substring(0, output.LastIndexOf("---- screen ----"));
            Assert.DoesNotContain("<b><color=green>></color></b>", before);
            string screen = ExampleRun.LastScreen(output);
            Assert.Contains("<b><color=green>></color></b> Heading Up", screen);
            Assert.DoesNotContain("> I Before E", screen);
            // '--' for rules, cycles and steps means the level has no solution yet.
            Assert.Contains("Solution: Rules Cycles Steps\nCreate\n--\n--\n--\nCreate", screen);
        }

        [Fact]
        public void CreateShowsTheIntroAndLoadBringsBackTheRules()
        {
            // A rule typed before Exit is kept, and Load brings it back into the rule view.
            string output = ExampleRun.Run(ExampleRun.HeadingUp, new[] { "ALWAYS MOVE DN", "Exit", "/click Heading Up", "/screen", "/click Load", "/wait", "/screen" });
            Assert.Contains("Phil: Alright, it looks like we are all sorted with our new computers.", output);
            Assert.Contains("Phil: Also, should you ever get stuck", output);
            Assert.Contains("Solution: Rules Cycles Steps\nLoad\n--", output);
            Assert.Contains("Language Arts: The goal for this exercise: Move all the characters to the top line.", output);
            Assert.Contains("<b> 1. </b> ALWAYS MOVE DN", ExampleRun.LastScreen(output));
        }

        [Fact]
        public void TypedRulesFillTheRuleSets()
        {
            string output = ExampleRun.Run(ExampleRun.HeadingUp, new[]
            {
                "ALWAYS MOVE UP", "C:", "IF LT = A MOVE RT", "NEVER MOVE UP", "2. ALWAYS MOVE LT", "/screen", "ALL:", "ALWAYS MOVE XX", "/screen",
            });
            // Typing "C:" switches to the C rule set, or creates it.
            Assert.Contains("Language Arts: > C:\nSwitching active rule set to 'C'.", output);
            Assert.Contains("Language Arts: > 2. ALWAYS MOVE LT\nReplaced rule 2 of rule set 'C'.", output);
            // The first dump follows the edits to C, so its two rules are checked there. NEVER
            // MOVE UP was replaced by rule 2.
            string rulesOfC = output.Substring(output.IndexOf("---- screen ----"));
            Assert.Contains("<b> 1. </b> IF LT = A MOVE RT\n<b> 2. </b> ALWAYS MOVE LT\nC\n", rulesOfC);
            Assert.Contains("Language Arts: > ALL:\nNow editing the Rule Set for all characters.", output);
            // A bad direction is rejected with a caret and a message, so ALL still holds only its
            // one rule in the last dump.
            Assert.Contains("Language Arts: > ALWAYS MOVE XX\n<color=red>              ^\nError processing new rule: Expected a direction to follow the MOVE action.</color>", output);
            Assert.Contains("<b> 1. </b> ALWAYS MOVE UP\nALL\n", ExampleRun.LastScreen(output));
        }

        [Fact]
        public void CommandsEditTheRulesAndReportTheirErrors()
        {
            string output = ExampleRun.Run(ExampleRun.HeadingUp, new[]
            {
                "ALWAYS MOVE UP", "NEVER MOVE DN", "ALWAYS MOVE LT", "Help", "Help Swap", "Help Foo", "Delete 3", "Delete 9", "Swap 1 2", "Swap 1 1",
                "Insert 1", "Insert 0", "List", "Edit 2", "/screen", "", "Edit x", "Hint", "E:", "List", "Exit", "/screen",
            });
            Assert.Contains("Language Arts: Welcome to the Language Arts Help menu.", output);
            Assert.Contains("Language Arts: <b>Usage:</b> Swap {Index_1} {Index_2}", output);
            Assert.Contains("I'm sorry, I don't know how to help you with 'Foo'.", output);
            Assert.Contains("> Delete 3\nRemoved the rule at index 3 for rule set 'ALL'.", output);
            // After Delete 3 only two rules remain, so the valid range is 1 - 2.
            Assert.Contains("> Delete 9\n<color=red>The index provided (9) is not within the current range of rules: 1 - 2</color>", output);
            Assert.Contains("> Swap 1 2\nSwapped rules 1 and 2 in rule set ALL", output);
            // Swapping a rule with itself is refused.
            Assert.Contains("> Swap 1 1\n<color=red>What is the point?</color>", output);
            Assert.Contains("> Insert 1\nInserted rule 1 of rule set 'ALL' and updated text prompt with edit for the rule.", output);
            // Insert 1 made three rules, so the range is 1 - 3. Indexes start at 1, so 0 is
            // outside it.
            Assert.Contains("> Insert 0\n<color=red>The index provided (0) is not within the current range of rules: 1 - 3</color>", output);
            Assert.Contains("> List\nCurrently defined rule sets: ALL\n", output);
            Assert.Contains("> Edit 2\nUpdated text prompt with edit for rule 2 of rule set 'ALL'.", output);
            Assert.Contains("> Edit x\n<color=red>The Edit command requires a number as the index parameter.", output);
            Assert.Contains("Phil: The only thing you need to type in here is what I said in the introduction.", output);
            // E: added a second rule set, so List now names both.
            Assert.Contains("> List\nCurrently defined rule sets: ALL, E", output);
            // After the swap and the insert, rule 2 is NEVER MOVE DN. Edit 2 puts that text in the
            // input, and the empty line submits it, replacing rule 2 with the same text.
            Assert.Contains("[input] 2. NEVER MOVE DN", output);
            Assert.Contains("> 2. NEVER MOVE DN\nReplaced rule 2 of rule set 'ALL'.", output);
            // Exit leaves the level and returns to the level select prompt.
            Assert.Contains("Select an assignment, then create or edit a solution using the buttons on the right...", ExampleRun.LastScreen(output));
        }
    

        [Fact]
        public void PlayerStepsPlaysPausesStopsAndSwitchesGrids()
        {
            // Pages through the three start grids, then steps, plays, pauses and stops one rule,
            // with a dump after each stage.
            string output = ExampleRun.Run(StartTests.IBeforeE, new[]
            {
                "/screen", "/click Next", "/click Last", "/screen", "/click Previous", "/click First", "/screen",
                "ALWAYS MOVE UP", "/click B", "/click Step", "/screen", "/click Step", "/wait", "/screen", "/click Stop", "/screen",
                "/click Play", "/click Pause", "/wait", "/screen", "/click PlayFaster", "/wait", "/screen",
                "/click Stop", "/click Play", "/click Pause", "/click Stop", "/screen", "/wait", "/screen",
            });
            string[] screens = ExampleRun.Screens(output);
            // Dumps 0 to 2 check grid paging. The level opens at 1/3 with Next and Last enabled.
            // Last shows 3/3 with First and Previous enabled. First returns to the BELEIVE grid.
            Assert.Contains("1/3", screens[0]);
            Assert.Contains("Grid buttons enabled: Next Last", screens[0]);
            Assert.Contains("3/3", screens[1]);
            Assert.Contains("  ........\n  FREIND..\n", screens[1]);
            Assert.Contains("Grid buttons enabled: First Previous", screens[1]);
            Assert.Contains("  ........\n  BELEIVE.\n", screens[2]);
            Assert.Contains("Selected pawn: B", screens[3]);
            // With one rule, every letter plans UP, and the selected pawn's line is marked green.
            Assert.Contains("Planned: B UP, E UP, L UP, E UP, I UP, V UP, E UP", screens[3]);
            Assert.Contains("<b> 1.<color=green>></color></b> ALWAYS MOVE UP", screens[3]);
            // One Step moves the word up a row and counts 1 cycle. Stop then resets to the start
            // grid and 0 cycles.
            Assert.Contains("Grid:\n  BELEIVE.\n  ........\n", screens[4]);
            Assert.Contains("Cycles: 1", screens[4]);
            Assert.Contains("Grid:\n  ........\n  BELEIVE.\n", screens[5]);
            Assert.Contains("Cycles: 0", screens[5]);
            // Play followed by Pause halts after 1 cycle with all player buttons enabled.
            // PlayFaster runs until it halts at 2 cycles with only Stop enabled.
            Assert.Contains("Cycles: 1", screens[6]);
            Assert.Contains("Player buttons enabled: Stop Step Play PlayFaster", screens[6]);
            Assert.Contains("Cycles: 2", screens[7]);
            Assert.Contains("Player buttons enabled: Stop\n", screens[7]);
            // Stop right after Play and Pause still shows 1 cycle, and the count only drops to 0
            // after the wait.
            Assert.Contains("Cycles: 1", screens[8]);
            Assert.Contains("Cycles: 0", screens[9]);
            Assert.DoesNotContain("Unable to find pawn", output);
        }

        [Fact]
        public void SolutionsAreJudgedOnEveryStartGrid()
        {
            // Four scripts play in order: Heading Up solved, a level select dump, the rest of the
            // I Before E opening, then three attempts at that level.
            string output = ExampleRun.Run(ExampleRun.HeadingUpSolved, new[] { "/click Heading Up", "/screen" }, StartTests.IBeforeE.Skip(ExampleRun.HeadingUpSolved.Length).ToArray(), new[]
                {
                    "IF UP = WALL MOVE DN", "ALWAYS MOVE UP", "/click PlayFaster", "/wait", "Delete Rule Set", "ALWAYS MOVE UP", "/click PlayFaster", "/wait",
                    "Delete Rule Set", "E:", "IF RT = I AND LT = L MOVE RT", "I:", "IF LT = E AND RT = V MOVE LT", "/click PlayFaster", "/wait",
                });
            // 1 rule, 3 cycles and 3 steps is the Heading Up solution, and it reappears in the
            // dump as Load and Best values.
            Assert.Contains("Language Arts: Congratulations. You have found a solution.\nTotal Rules: 1, Total Cycles: 3, Total Steps: 3", output);
            Assert.Contains("Phil: Fantastic work!", output);
            Assert.Contains("Phil: Feel free to experiment more if you like.", output);
            // The output is cut before later dialog, and a line of dashes is appended so
            // LastScreen returns the level select shown at that point.
            string screen = ExampleRun.LastScreen(output.Substring(0, output.IndexOf("Phil: You know, I like to come up with a name")) + "----------------");
            Assert.Contains("Heading Up <color=green>√</color>\n  I Before E\n[gray]   Except After C", screen);
            Assert.Contains("Load\n1\n3\n3\nCreate", screen);
            Assert.Contains("Best:\n1\n3\n3\n", screen);
            // Each failed attempt gets its own red message: a repeated layout, no change, and
            // solving only grid 1 of 3.
            Assert.Contains("<color=red>The current grid layout was seen earlier in this solution, indicating a loop.", output);
            Assert.Contains("<color=red>No change occurred on the last cycle.", output);
            Assert.Contains("<color=red>While the rules created a proper solution for 1/3, they did not solve 2/3.</color>", output);
        }

        [Fact]
        public void TriviaAndDebugCommands()
        {
            string output = ExampleRun.Run(ExampleRun.HeadingUp, new[]
            {
                "1980", "Vogon", "~LargerFont", "List", "~SmallerFont", "Help", "~ClearCycles", "~ClearAllColors", "/screen", "~OneOff", "Help Goal",
                "~EnableAllLevels", "Exit", "/screen",
            });
            // \1 refers back to the captured rank, so the same number must appear in all three
            // places.
            Assert.Matches(@"Lawrence: Oh, 1980\. Let's go with (\d+)\. The #\1 boy and girl baby names were \w+ and \w+\. Coming in at #\1 on the billboard charts was .+ by .+\.", output);
            Assert.Contains("Lawrence: O squelchy moon of bilious hue", output);
            // ~LargerFont prefixes later lines with the font size until ~SmallerFont.
            Assert.Contains("(font 14) Language Arts: > List", output);
            Assert.Contains("\nLanguage Arts: Welcome to the Language Arts Help menu.", output);
            // The colour-clearing command is not echoed, and ~ClearCycles shows the cycle count as
            // --.
            Assert.DoesNotContain("~ClearAllColors", output);
            Assert.Contains("Cycles: --", output);
            Assert.Contains("Language Arts: Reading the multi-line text in normal reading order", output);
            string screen = ExampleRun.LastScreen(output);
            // ~EnableAllLevels unlocks later groups, so their first levels are listed without
            // [gray].
            Assert.Contains("Associate Language Engineer\n  Sorting Things Out\n", screen);
            Assert.Contains("CCC Puzzle Club\n  Check It Out\n", screen);
        }

        [Fact]
        public void ArrowKeysBringBackEarlierLines()
        {
            // Up twice recalls the two lines newest first. A third Up stays on the oldest line,
            // and Down moves forward to NEVER MOVE DN. The empty line then submits it as rule 3.
            string output = ExampleRun.Run(ExampleRun.HeadingUp, new[] { "ALWAYS MOVE UP", "NEVER MOVE DN", "/key up", "/key up", "/key up", "/key down", "" });
            Assert.Contains("[input] NEVER MOVE DN\n[input] ALWAYS MOVE UP\n[input] ALWAYS MOVE UP\n[input] NEVER MOVE DN\n", output);
            Assert.Contains("Language Arts: > NEVER MOVE DN\nNew rule added to rule set 'ALL' at index 3.", output);
        }
    }
}
