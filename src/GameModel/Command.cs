/*
 * Holds the fixed set of console commands, each pairing a name with the help text shown for it;
 * the private constructor limits commands to these static instances. Help texts embed bold tags
 * and newline escapes, so they suit a view that renders that markup.
 */
using System;
using System.Collections.Generic;

namespace MINELIX.LanguageArts.GameModel
{
    public class Command
    {
        #region Commands
        /// <summary>
        /// The general Help entry lists topics by name, including concepts such as Rules and Cycle
        /// that have no Command instance here.
        /// </summary>
        public static Command Help = new Command("Help", "Welcome to the Language Arts Help menu. You may use Help on any of the following: <b>Goal</b>, <b>List</b>, <b>Edit</b>, <b>Swap</b>, <b>Insert</b>, <b>Delete</b>, <b>Exit</b>, <b>Rules</b>, <b>Rule Set</b>, <b>Condition</b>, <b>Action</b>, <b>Direction</b>, <b>Cycle</b>, <b>Step</b>, <b>AND</b>, <b>OR</b>, <b>NOT</b>");
        public static Command Delete = new Command("Delete", "<b>Usage:</b> Delete {Index}|Rule Set  -  <b>Examples:</b> Delete 1 / Delete Rule Set\nDeletes the rule at the Index specified in the currently displayed rule set, or the entire rule set.");
        public static Command Swap = new Command("Swap", "<b>Usage:</b> Swap {Index_1} {Index_2}  -  <b>Example:</b> Swap 3 5\nSwaps the place of the rule at Index_1 with the one at Index_2 in the currently displayed rule set.");
        public static Command List = new Command("List", "<b>Usage:</b> List\nDisplays a list of all characters for which there are currently defined rule sets.");
        public static Command Edit = new Command("Edit", "<b>Usage:</b> Edit {Index} - <b>Example:</b> Edit 3\nEdit takes the existing rule at the specified Index and places it in the text entry box for you to edit.");
        public static Command Exit = new Command("Exit", "<b>Usage:</b> Exit\nExits the current level and returns to level selection.");
        public static Command Insert = new Command("Insert", "<b>Usage:</b> Insert {Index} - <b>Example:</b> Insert 3\nInsert creates a new rule that you can overwrite at the index provided without eliminating other rules.");
        /// <summary>
        /// Hint carries only a usage line, with no description or example.
        /// </summary>
        public static Command Hint = new Command("Hint", "<b>Usage:</b> Hint");

        #endregion

        private Command(string name, string helpText)
        {
            this.Name = name;
            this.HelpText = helpText;
        }

        /// <summary>
        /// Both properties are publicly settable, so a change made through one reference alters the
        /// shared instance for every user of that command.
        /// </summary>
        public string Name { get; set; }
        public string HelpText { get; set; }
    }
}
