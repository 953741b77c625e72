/*
 * Turns a parsed console command into the DialogStatement the player sees, and for the editing
 * commands changes the rule set currently shown in the rules view. ProcessCommand builds a
 * response that echoes the typed input and passes it to one handler per command. Each editing
 * handler checks its arguments in a fixed order, stops at the first failure, and appends either a
 * red error (which also makes Character.Error the speaker) or a confirmation to that same
 * statement. Help ignores the echo and returns a new statement, and Exit returns null. The class
 * is used as a single instance from GetInstance, and GameController must be assigned before any
 * command that reads the rules view or the text view.
 */
using MINELIX.LanguageArts.RuleModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MINELIX.LanguageArts.GameModel
{
    public class CommandHandler
    {
        /// <summary>
        /// Used by the Help fallback, which matches a one-word topic against each command's Name so
        /// that, for example, "Help Delete" shows Command.Delete's HelpText.
        /// </summary>
        public static Command[] AllCommands =
            new Command[] { Command.Help, Command.Delete, Command.Swap, Command.Insert, Command.List, Command.Edit, Command.Exit, Command.Hint };

        /// <summary>
        /// Holds the single instance; GetInstance creates it on the first call and returns that
        /// same object afterwards.
        /// </summary>
        static CommandHandler instance;

        /// <summary>
        /// Only ProcessHint uses this, to pick a random line from LevelHint.NoMoreHints.
        /// </summary>
        System.Random random = new System.Random();

        /// <summary>
        /// The constructor is private, so GetInstance is the only way to get an instance; Data is
        /// read from GameData.GetInstance once here and never re-read.
        /// </summary>
        CommandHandler()
        {
            Data = GameData.GetInstance();
        }

        GameData Data { get; set; }

        /// <summary>
        /// Internal and settable from outside; RulesController and TextController dereference it on
        /// every access, so commands that touch rules or the prompt throw NullReferenceException
        /// until it is set.
        /// </summary>
        internal GameControllerScript GameController { get; set; }

        /// <summary>
        /// Re-read from GameController on every access rather than cached, so each handler always
        /// sees the controller's current rulesController.
        /// </summary>
        RulesControllerScript RulesController
        {
            get { return GameController.rulesController; }
        }

        TextControllerScript TextController
        {
            get { return GameController.textController; }
        }

        public static CommandHandler GetInstance()
        {
            if (instance == null)
            {
                instance = new CommandHandler();
            }

            return instance;
        }

        /// <summary>
        /// Dispatches on the Command object by comparing it with == against each static Command in
        /// turn; args is read through args.Length by most handlers, so only Help accepts a null
        /// args array.
        /// </summary>
        public DialogStatement ProcessCommand(string originalInput, Command command, string[] args)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // The echo always ends with a newline, so text appended by the handlers starts on the
            // next line; for input "swap 1 3" the statement begins as "> swap 1 3" followed by a
            // newline.
            DialogStatement response = new DialogStatement(Character.Computer, DialogResponseType.PlayerInput, null, string.Format("> {0}\n", originalInput));

            if (command == Command.Help)
                return ProcessHelp(response, args);
            if (command == Command.Delete)
                return ProcessDelete(response, args);
            if (command == Command.Swap)
                return ProcessSwap(response, args);
            if (command == Command.List)
                return ProcessList(response, args);
            if (command == Command.Edit)
                return ProcessEdit(response, args);
            if (command == Command.Exit)
                return ProcessExit(response, args);
            if (command == Command.Insert)
                return ProcessInsert(response, args);
            if (command == Command.Hint)
                return ProcessHint(response);
            // Reached for any Command other than the eight tested above; the exception text
            // includes command.Name.
            throw new Exception("Asked to process unknown command: " + command.Name);
        }

        /// <summary>
        /// Passing null for both response and args makes ProcessHelp take its no-topic branch,
        /// which yields the main help text.
        /// </summary>
        public DialogStatement ProcessHelpMenuCommand()
        {
            return ProcessHelp(null, null);
        }

        /// <summary>
        /// With no current level, or a null or empty hint list, the response is returned with only
        /// the echo. Otherwise it shows either the level's next hint or, once AllHintsSeen is true,
        /// a random "no more hints" line.
        /// </summary>
        DialogStatement ProcessHint(DialogStatement response)
        {
            if (Data.CurrentLevel == null || Data.CurrentLevel.Hints == null || Data.CurrentLevel.Hints.Count == 0)
            {
                return response;
            }

            if (Data.CurrentLevel.AllHintsSeen)
            {
                // Random.Next excludes the upper bound, so with three entries the index is 0, 1 or
                // 2.
                int randomIndex = random.Next(0, LevelHint.NoMoreHints.Length);
                var hint = LevelHint.NoMoreHints[randomIndex];

                // On an orientation level, a "no more hints" line whose speaker is
                // Character.Manager is replaced by a fixed line spoken by NewEmployee1; lines from
                // any other speaker are used unchanged.
                if (Data.CurrentLevel.IsOrientationLevel && hint.Speaker == Character.Manager)
                {
                    response.Speaker = Character.NewEmployee1;
                    response.Text = "I don't really know what else to offer you. I could use some hints too.";
                }
                else
                {
                    response.Speaker = hint.Speaker;
                    response.Text = hint.Text;
                }
            } else
            {
                var hint = Data.CurrentLevel.NextHint;

                response.Speaker = hint.Speaker;
                response.Text = hint.Text;

                // TotalHintsCount counts only real hints taken from the level; the random "no more
                // hints" replies above never increase it.
                Data.Progress.TotalHintsCount++;

                // Compares by reference against the fourth level of the third level group.
                // AllHintsSeen is tested after NextHint was taken, so whether the achievement stat
                // is updated depends on the level's state after this hint.
                if (Data.CurrentLevel == Data.AllLevels[2].Levels[3] && Data.CurrentLevel.AllHintsSeen)
                {
                    Achievement.HintListen.UpdateStat(1);
                }
            }


            return response;
        }

        /// <summary>
        /// Edit changes nothing in the rule set; it only loads the chosen rule's text into the
        /// input prompt, which is why no IsModifiableRuleSet check appears here. The checks run in
        /// this order: missing argument, too many arguments, empty rule set, non-numeric index,
        /// index out of range.
        /// </summary>
        DialogStatement ProcessEdit(DialogStatement response, string[] args)
        {
            if (args.Length == 0)
            {
                AppendUserInputError(response, "Edit command requires additional parameters. Enter <b>Help Edit</b> for details on how to use the command.");
                return response;
            }

            if (args.Length > 1)
            {
                AppendUserInputError(response, "Too many parameters passed to the Edit command. Enter <b>Help Edit</b> for details on how to use the command.");
                return response;
            }

            // The empty rule set check runs before parsing, so "Edit x" on an empty set reports
            // that there are no rules rather than a bad number.
            if (RulesController.rulesView.DisplayRuleSet.Rules.Count == 0)
            {
                AppendUserInputError(response, "There are currently no rules to edit from this rule set.");
                return response;
            }

            int index = -1;
            if (!int.TryParse(args[0], out index))
            {
                AppendUserInputError(response, "The Edit command requires a number as the index parameter. Enter <b>Help Edit</b> for details on how to use the command.");
                return response;
            }

            // Indexes are 1-based as shown to the player: with 3 rules, 1 to 3 are accepted and 0
            // or 4 are rejected. The message repeats args[0] as typed, not the parsed value.
            if (index < 1 || index > RulesController.rulesView.DisplayRuleSet.Rules.Count)
            {
                AppendUserInputError(response, string.Format("The index provided ({0}) is not within the current range of rules: 1 - {1}", args[0], RulesController.rulesView.DisplayRuleSet.Rules.Count.ToString()));
                return response;
            }

            // Writes the prompt as index, period, space, then the rule's ToString; index 2 gives
            // "2. " followed by the second rule's text, which is Rules[1]. Insert uses the same
            // format.
            TextController.textView.SetInputText(string.Format("{0}. {1}", index.ToString(), RulesController.rulesView.DisplayRuleSet.Rules[index - 1].ToString()));
            AppendUserInputResponse(response, string.Format("Updated text prompt with edit for rule {0} of rule set '{1}'.", index.ToString(), RulesController.rulesView.DisplayRuleSet.AppliesTo));

            return response;
        }

        /// <summary>
        /// Returns null instead of the echoed response, so callers must handle a null statement for
        /// Exit.
        /// </summary>
        DialogStatement ProcessExit(DialogStatement response, string[] args)
        {
            GameController.ExitLevelEditor();

            return null;
        }
        
        /// <summary>
        /// Builds a line that always starts with ALL, then the names of all non-universal rule sets
        /// in the order kept by the SortedList. For example, sets for B and A plus the universal
        /// set give "Currently defined rule sets: ALL, A, B". Any arguments are ignored.
        /// </summary>
        DialogStatement ProcessList(DialogStatement response, string[] args)
        {
            var ruleSets = new SortedList<string, string>();
            var rulesAvailable = new StringBuilder("Currently defined rule sets: ALL");

            foreach (var ruleSet in Data.CurrentLevel.Rules.Values)
            {
                // The universal set is skipped here because ALL is already written at the start of
                // the line.
                if (!ruleSet.IsUniversalRuleSet)
                {
                    // SortedList.Add throws ArgumentException if two non-universal rule sets share
                    // the same AppliesTo value.
                    ruleSets.Add(ruleSet.AppliesTo, ruleSet.AppliesTo);
                }
            }

            foreach (var rule in ruleSets.Values)
            {
                rulesAvailable.Append(", ");
                rulesAvailable.Append(rule);
            }

            AppendUserInputResponse(response, rulesAvailable.ToString());

            return response;
        }

        /// <summary>
        /// Unlike Edit and Delete, Insert parses the index before checking for an empty rule set,
        /// so "Insert x" on an empty set reports a bad number.
        /// </summary>
        DialogStatement ProcessInsert(DialogStatement response, string[] args)
        {
            if (args.Length != 1)
            {
                AppendUserInputError(response, "The Insert command requires exactly 1 parameter. Enter <b>Help Insert</b> for details on how to use the command.");
                return response;
            }

            int index = -1;
            if (!int.TryParse(args[0], out index))
            {
                AppendUserInputError(response, "The parameter to the Insert command must be an index number.");
                return response;
            }

            if (RulesController.rulesView.DisplayRuleSet.Rules.Count == 0)
            {
                AppendUserInputError(response, "You may not insert a rule into an empty rule set with the Insert command.");
                return response;
            }

            // The accepted range is 1 to Count, so a new rule can go before any existing rule but
            // not after the last one; with 3 rules, 4 is rejected.
            if (index <= 0 || index > RulesController.rulesView.DisplayRuleSet.Rules.Count)
            {
                AppendUserInputError(response, string.Format("The index provided ({0}) is not within the current range of rules: 1 - {1}", args[0], RulesController.rulesView.DisplayRuleSet.Rules.Count.ToString()));
                return response;
            }

            // Checked after the index so that a read-only set still gives index errors first.
            // Nothing changes unless every check passes.
            if (!Data.CurrentLevel.IsModifiableRuleSet(RulesController.rulesView.DisplayRuleSet))
            {
                AppendUserInputError(response, string.Format("Changes to the {0} rule set are not allowed.", RulesController.rulesView.DisplayRuleSet.AppliesTo));
                return response;
            }

            // The placeholder rule has a constant condition whose value is false and a Skip
            // action. Per the Rules help text, an action is only taken when its condition is met,
            // so this rule is never acted on until the player edits it.
            var newRule = new Rule();
            newRule.Condition = new Condition();
            newRule.Condition.IsConstant = true;
            newRule.Condition.ConstantValue = false;
            newRule.Action = new PawnAction();
            newRule.Action.ActionType = PawnActionType.Skip;

            // List.Insert shifts the rule at that position and all later rules down by one. For
            // example, [a, b, c] with index 2 becomes [a, new, b, c]. UpdateRulesDisplay refreshes
            // the view after the change.
            RulesController.rulesView.DisplayRuleSet.Rules.Insert(index - 1, newRule);
            RulesController.rulesView.UpdateRulesDisplay();

            // Loads the placeholder's text into the prompt under the same index, ready for the
            // player to overwrite.
            TextController.textView.SetInputText(string.Format("{0}. {1}", index.ToString(), newRule.ToString()));

            AppendUserInputResponse(response, string.Format("Inserted rule {0} of rule set '{1}' and updated text prompt with edit for the rule.",
                index.ToString(), RulesController.rulesView.DisplayRuleSet.AppliesTo));

            return response;
        }

        /// <summary>
        /// Checks run in this order: argument count, at least two rules, modifiable set, both
        /// indexes numeric, each index in range, indexes different.
        /// </summary>
        DialogStatement ProcessSwap(DialogStatement response, string[] args)
        {
            if (args.Length != 2)
            {
                AppendUserInputError(response, "The Response command requires exactly 2 parameters. Enter <b>Help Swap</b> for details on how to use the command.");
                return response;
            }

            if (RulesController.rulesView.DisplayRuleSet.Rules.Count < 2)
            {
                AppendUserInputError(response, "The rule set needs to have 2 or more rules in order to perform a swap.");
                return response;
            }

            if (!Data.CurrentLevel.IsModifiableRuleSet(RulesController.rulesView.DisplayRuleSet))
            {
                AppendUserInputError(response, string.Format("Changes to the {0} rule set are not allowed.", RulesController.rulesView.DisplayRuleSet.AppliesTo));
                return response;
            }

            int index1 = -1;
            int index2 = -1;

            // The || short-circuits, so args[1] is not parsed when args[0] already fails; either
            // failure gives the same message.
            if (!int.TryParse(args[0], out index1) || !int.TryParse(args[1], out index2))
            {
                AppendUserInputError(response, "The Swap command requires two numbers as index parameters. Enter <b>Help Swap</b> for details on how to use the command.");
                return response;
            }

            if (index1 < 1 || index1 > RulesController.rulesView.DisplayRuleSet.Rules.Count)
            {
                AppendUserInputError(response, string.Format("The index provided ({0}) is not within the current range of rules: 1 - {1}", args[0], RulesController.rulesView.DisplayRuleSet.Rules.Count.ToString()));
                return response;
            }

            if (index2 < 1 || index2 > RulesController.rulesView.DisplayRuleSet.Rules.Count)
            {
                AppendUserInputError(response, string.Format("The index provided ({0}) is not within the current range of rules: 1 - {1}", args[1], RulesController.rulesView.DisplayRuleSet.Rules.Count.ToString()));
                return response;
            }

            // Equal indexes are rejected even though a swap would leave the list unchanged, so the
            // view is not refreshed and no confirmation is given.
            if (index1 == index2)
            {
                AppendUserInputError(response, string.Format("What is the point?"));
                return response;
            }

            // A swap through a temporary variable. For example, [a, b, c] with indexes 1 and 3
            // becomes [c, b, a].
            var placeHolder = RulesController.rulesView.DisplayRuleSet.Rules[index1 - 1];
            RulesController.rulesView.DisplayRuleSet.Rules[index1 - 1] = RulesController.rulesView.DisplayRuleSet.Rules[index2 - 1];
            RulesController.rulesView.DisplayRuleSet.Rules[index2 - 1] = placeHolder;
            RulesController.rulesView.UpdateRulesDisplay();

            AppendUserInputResponse(response, string.Format("Swapped rules {0} and {1} in rule set {2}", index1.ToString(), index2.ToString(), RulesController.rulesView.DisplayRuleSet.AppliesTo));

            return response;
        }

        /// <summary>
        /// Accepts two forms: "Delete Rule Set" to remove the whole displayed set, and "Delete
        /// &lt;index&gt;" to remove one rule. The two-word form is matched first,
        /// case-insensitively, so it is not rejected by the too-many-parameters check below.
        /// </summary>
        DialogStatement ProcessDelete(DialogStatement response, string[] args)
        {
            if (args.Length == 2 && string.Equals(args[0], "Rule", StringComparison.InvariantCultureIgnoreCase)
                && string.Equals(args[1], "Set", StringComparison.InvariantCultureIgnoreCase))
            {
                if (!Data.CurrentLevel.IsModifiableRuleSet(RulesController.rulesView.DisplayRuleSet))
                {
                    AppendUserInputError(response, string.Format("Changes to the {0} rule set are not allowed.", RulesController.rulesView.DisplayRuleSet.AppliesTo));
                    return response;
                }

                // The universal set is never removed from the level, only emptied; its rule list
                // is cleared and RuleSetsRemoved is still increased.
                if (RulesController.rulesView.DisplayRuleSet.IsUniversalRuleSet)
                {
                    Data.CurrentLevel.Stats.RuleSetsRemoved++;
                    RulesController.rulesView.DisplayRuleSet.Rules.Clear();
                    RulesController.rulesView.UpdateRulesDisplay();
                    AppendUserInputResponse(response, "Cleared all rules from Rule Set 'ALL'");
                    return response;
                }

                // The set is captured before SetEditableRuleSet is called with the universal set,
                // so the removal key and the message refer to this set whatever that call does to
                // DisplayRuleSet.
                var ruleSet = RulesController.rulesView.DisplayRuleSet;
                GameController.rulesController.SetEditableRuleSet(Data.CurrentLevel.GetUniversalRuleSet(), false);
                // Removes the level's entry whose key is the set's AppliesTo value.
                Data.CurrentLevel.Rules.Remove(ruleSet.AppliesTo);
                RulesController.rulesView.UpdateRulesDisplay();
                AppendUserInputResponse(response, string.Format("Removed the rule set '{0}'.", ruleSet.AppliesTo));
                return response;
            }

            if (args.Length == 0)
            {
                AppendUserInputError(response, "Delete command requires additional parameters. Enter <b>Help Delete</b> for details on how to use the command.");
                return response;
            }

            if (args.Length > 1)
            {
                AppendUserInputError(response, "Too many parameters passed to the Delete command. Enter <b>Help Delete</b> for details on how to use the command.");
                return response;
            }

            // An empty set is reported before the modifiability check, so an empty read-only set
            // reports that there is nothing to delete.
            if (RulesController.rulesView.DisplayRuleSet.Rules.Count == 0)
            {
                AppendUserInputError(response, "There current are no rules to delete from this rule set.");
                return response;
            }

            if (!Data.CurrentLevel.IsModifiableRuleSet(RulesController.rulesView.DisplayRuleSet))
            {
                AppendUserInputError(response, string.Format("Changes to the {0} rule set are not allowed.", RulesController.rulesView.DisplayRuleSet.AppliesTo));
                return response;
            }


            int index = -1;
            if (!int.TryParse(args[0], out index))
            {
                AppendUserInputError(response, "The Delete command requires a number as the index parameter. Enter <b>Help Delete</b> for details on how to use the command.");
                return response;
            }

            if (index < 1 || index > RulesController.rulesView.DisplayRuleSet.Rules.Count)
            {
                AppendUserInputError(response, string.Format("The index provided ({0}) is not within the current range of rules: 1 - {1}", args[0], RulesController.rulesView.DisplayRuleSet.Rules.Count.ToString()));
                return response;
            }

            // RulesRemoved is increased only after every check has passed. RemoveAt shifts later
            // rules up, so deleting 1 from [a, b, c] leaves [b, c], and the former rule 2 is now
            // rule 1.
            Data.CurrentLevel.Stats.RulesRemoved++;
            RulesController.rulesView.DisplayRuleSet.Rules.RemoveAt(index - 1);
            RulesController.rulesView.UpdateRulesDisplay();
            AppendUserInputResponse(response, string.Format("Removed the rule at index {0} for rule set '{1}'.", args[0], RulesController.rulesView.DisplayRuleSet.AppliesTo));

            return response;
        }

        /// <summary>
        /// The response parameter is ignored: help is always a new Computer statement without the
        /// input echo. Topics match case-insensitively with the invariant culture, and most accept
        /// singular and plural forms. Color topics only get text while IsColorCommandAvailable is
        /// true; otherwise they fall through to the "don't know" message like an unknown word.
        /// </summary>
        DialogStatement ProcessHelp(DialogStatement response, string[] args)
        {
            DialogStatement help = new DialogStatement(Character.Computer, DialogResponseType.PlayerInput, null, null);

            if (args == null || args.Length == 0)
            {
                help.Text = Command.Help.HelpText;

                // When colour is unlocked, ", Color" in bold is added to the end of Command.Help's
                // HelpText.
                if (Data.IsColorCommandAvailable)
                {
                    help.Text += ", <b>Color</b>";
                }
            }
            else if (args.Length == 1)
            {
                if (string.Equals(args[0], "Rules", StringComparison.InvariantCultureIgnoreCase) || string.Equals(args[0], "Rule", StringComparison.InvariantCultureIgnoreCase))
                {
                    help.Text = "<b>Rules</b> are the building blocks of a <b>Rule Set</b>. The <b>Action</b> of the first <b>Rule</b> in the <b>Rule Set</b> whose <b>Condition</b> is met is taken each <b>Cycle</b>.";
                }
                else if (string.Equals(args[0], "Conditions", StringComparison.InvariantCultureIgnoreCase) || string.Equals(args[0], "Condition", StringComparison.InvariantCultureIgnoreCase))
                {
                    help.Text = "The <b>Condition</b> of a <b>Rule</b> determines if the <b>Action</b> will be taken. Examples include: 'Always', 'Never', 'If Left = X', 'If Up = Down', etc. See the manual for more details.";

                    // Same text as above with one more example, 'If Up = Red', shown only when
                    // colour is available.
                    if (Data.IsColorCommandAvailable)
                    {
                        help.Text = "The <b>Condition</b> of a <b>Rule</b> determines if the <b>Action</b> will be taken. Examples include: 'Always', 'Never', 'If Left = X', 'If Up = Down', 'If Up = Red', etc. See the manual for more details.";
                    }
                }
                else if (string.Equals(args[0], "Actions", StringComparison.InvariantCultureIgnoreCase) || string.Equals(args[0], "Action", StringComparison.InvariantCultureIgnoreCase))
                {
                    help.Text = "<b>Rules</b> have two possible actions: <b>Move</b> and <b>Pass</b>. Use <b>Help</b> on either to learn more.";
                    if (Data.IsColorCommandAvailable)
                    {
                        help.Text = "<b>Rules</b> have three possible actions: <b>Move</b>, <b>Pass</b>, or <b>Color</b>. Use <b>Help</b> on any of these actions to learn more.";
                    }
                }
                else if (string.Equals(args[0], "Directions", StringComparison.InvariantCultureIgnoreCase) || string.Equals(args[0], "Direction", StringComparison.InvariantCultureIgnoreCase))
                {
                    help.Text = "There are nine directions, each with an abbreviation: Up (UP), Down (DN), Left (LT), Right (RT), Up-Left (UL), " +
                        "Up-Right (UR), Down-Left (DL), Down-Right (DR), and Here (HR).";
                }
                else if (string.Equals(args[0], "Move", StringComparison.InvariantCultureIgnoreCase))
                {
                    help.Text = "The <b>Move</b> action indicates that a Character in the grid should move when the rule's condition is met. <b>Move</b> should always be followed by a <b>Direction</b>.";
                }
                else if (string.Equals(args[0], "Pass", StringComparison.InvariantCultureIgnoreCase) || string.Equals(args[0], "Skip", StringComparison.InvariantCultureIgnoreCase))
                {
                    help.Text = "The <b>Pass</b> or <b>Skip</b> action indicates that the rules in this rule set should no longer be evaluated and thus the evaluation of any further rules this cycle should be skipped.";
                }
                else if (string.Equals(args[0], "Index", StringComparison.InvariantCultureIgnoreCase))
                {
                    help.Text = "Each <b>Rule</b> in a <b>Rule Set</b> has an <b>Index</b> which is represented by the number to the left of the <b>Rule</b>. <b>Rules</b> are evaluated in order of their <b>Index</b> each <b>Cycle</b>.";
                }
                else if (string.Equals(args[0], "Goal", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Returns the current level's Goal as-is. A null Goal is caught by the check
                    // below, and an empty one by the final IsNullOrEmpty check.
                    help.Text = Data.CurrentLevel.Goal;
                }
                else if (string.Equals(args[0], "Step", StringComparison.InvariantCultureIgnoreCase) || string.Equals(args[0], "Steps", StringComparison.InvariantCultureIgnoreCase))
                {
                    help.Text =
                        "<b>Steps</b> are calculated each <b>Cycle</b> and represent the maximum number of <b>Rules</b> that needed to be evaluated before a <b>Condition</b> was met across all <b>Rule Sets</b>. The <b>Steps</b> of each <b>Cycle</b> are summed for the level score.";
                }
                else if (string.Equals(args[0], "Cycle", StringComparison.InvariantCultureIgnoreCase) || string.Equals(args[0], "Cycles", StringComparison.InvariantCultureIgnoreCase))
                {
                    help.Text =
                        "When running a solution, the number of <b>Cycles</b> represents the number of times the rules were evaluated and the tiles moved before the solution was reached." + 
                        " The <b>Cycle</b> count is shown next to the player buttons above the grid.";
                }
                else if (string.Equals(args[0], "And", StringComparison.InvariantCultureIgnoreCase))
                {
                    help.Text =
                        "A logical operator that can be used in the <b>Condition</b> of a <b>Rule</b>. <b>And</b> requires that the expression to the left and to the right both be true for the <b>Condition</b> " +
                        "to be true. <i>Example:</i> IF LT = A AND RT = B";
                }
                else if (string.Equals(args[0], "Or", StringComparison.InvariantCultureIgnoreCase))
                {
                    help.Text =
                        "A logical operator that can be used in the <b>Condition</b> of a <b>Rule</b>. <b>Or</b> requires that either the expression to the left or the " +
                        "right or both be true for the <b>Condition</b> to be true. <i>Example:</i> IF LT = A OR RT = B";
                }
                else if (string.Equals(args[0], "Not", StringComparison.InvariantCultureIgnoreCase))
                {
                    help.Text =
                        "A logical operator that can be used in the <b>Condition</b> of a <b>Rule</b>. <b>Not</b> negates the expression following it, wrapped in parentheses." +
                        " <i>Example:</i> IF NOT (LT = A)";
                }
                else if (string.Equals(args[0], "Color", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (Data.IsColorCommandAvailable)
                    {
                        help.Text =
                            "The <b>Color</b> action sets the color of the character tile. Every position this tile moves to will change its background to that color. Not all puzzles or tiles support color. " +
                            "<b>Color</b> must be followed by a color name or code. See <b>Help Colors</b> for a list of colors.";
                    }
                }
                else if (string.Equals(args[0], "Colors", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (Data.IsColorCommandAvailable)
                    {
                        help.Text = "Available colors include: White (WH), Black (BK), Red (RD), Green (GR), Blue (BL),"
                                + " Yellow (YL), Brown (BN), Purple (PU), Orange (OR), Transparent (TR)";
                        help.Text += ("\n" + "Transparent is a special color, see <b>Help Transparent</b> for more info.");
                    }

                }
                else if (string.Equals(args[0], "Transparent", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (Data.IsColorCommandAvailable)
                    {
                        help.Text = "When a color enabled tile is set to Transparent through the action <b>Color Transparent</b> it will not change the color of background cells while moving." +
                            " Cells will never be transparent, but <b>IF HERE = TRANSPARENT</b> can be true.";
                    }
                }
                else
                {
                    // Fallback for one-word topics that are not concepts: looks for a command
                    // whose Name equals args[0]. The test for HINT is on args[0], not on cmd, so
                    // "Help Hint" skips every command and ends with the unknown-topic message. The
                    // loop does not break, so a later match would overwrite an earlier one.
                    foreach (var cmd in AllCommands)
                    {
                        if (string.Equals(args[0], "HINT", StringComparison.InvariantCultureIgnoreCase))
                        {
                            continue;
                        }

                        if (string.Equals(args[0], cmd.Name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            help.Text = cmd.HelpText;
                        }
                    }
                }

                // Covers any one-word topic still without text: unknown words, "Hint", and colour
                // topics while colour is locked.
                if (help.Text == null)
                {
                    help.Text = string.Format("I'm sorry, I don't know how to help you with '{0}'. Enter <b>Help</b> for a menu of possible help topics.", args[0]);
                }
            }
            else if (args.Length == 2)
            {
                // The only two-word topic is Rule Set or Rule Sets; any other pair gets a message
                // naming both words.
                if (string.Equals(args[0], "Rule", StringComparison.InvariantCultureIgnoreCase)
                    && (string.Equals(args[1], "Set", StringComparison.InvariantCultureIgnoreCase) || string.Equals(args[1], "Sets", StringComparison.InvariantCultureIgnoreCase)))
                {
                    help.Text = "A <b>Rule Set</b> is a group of <b>Rules</b> associated with a single character, or in the case of 'ALL' used as the fallback when no set is defined for a particular character.";
                }
                else
                {
                    help.Text = string.Format("I'm sorry, I don't know how to help you with '{0} {1}'. Enter <b>Help</b> for a menu of possible help topics.", args[0], args[1]);
                }
            }

            // Catch-all for three or more arguments, where no branch sets text, and for any branch
            // that produced an empty string. ArgsToString adds a space before each argument, so
            // "Help a b c" produces "with ' a b c'".
            if (string.IsNullOrEmpty(help.Text))
            {
                help.Text = string.Format("I'm sorry, I don't know how to help you with '{0}'. Enter <b>Help</b> for a menu of possible help topics.", ArgsToString(args));
            }

            return help;
        }

        /// <summary>
        /// Appends directly with no separator, relying on the echo from ProcessCommand ending in a
        /// newline.
        /// </summary>
        void AppendUserInputResponse(DialogStatement statement, string message)
        {
            statement.Text += message;
        }

        /// <summary>
        /// Wraps the message in a red color tag and switches the speaker to Character.Error, so an
        /// error is marked both by colour and by who says it. The echo text is kept.
        /// </summary>
        void AppendUserInputError(DialogStatement statement, string message)
        {
            statement.Text += string.Format("<color=red>{0}</color>", message);
            statement.Speaker = Character.Error;
        }

        /// <summary>
        /// Returns an empty string for null or empty args; otherwise each argument is preceded by
        /// one space, so ["a", "b"] becomes " a b".
        /// </summary>
        string ArgsToString(string[] args)
        {
            if (args == null || args.Length == 0)
            {
                return string.Empty;
            }

            var parsedCommand = new StringBuilder();
            for (int j = 0; j < args.Length; j++)
            {
                parsedCommand.Append(' ');
                parsedCommand.Append(args[j]);
            }

            return parsedCommand.ToString();
        }
    }
}
