/*
 * Defines the state and behaviour shared by every playable level: start grids and the active grid,
 * named rule sets, hints, intro and outro dialogs, per-level statistics and three saved-solution
 * slots. Subclasses supply IsSolved and may override the virtual hooks for typed input, level
 * commands, generated dialog and rule acceptance; the defaults accept everything and produce
 * nothing. Rules live in a dictionary keyed by rule-set name, and each method here that builds or
 * resets it adds a universal set under the key ALL. Rules can be round-tripped as text through
 * GetFriendlyRulesString and UpdateRulesFromFriendlyString.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.IO;
using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;

namespace MINELIX.LanguageArts.GameModel
{
    public abstract class GameLevel
    {
        private static string universalRulesKey = "ALL";

		/// <summary>
		/// Initializes a new instance of the <see cref="GameLevel"/> class.
		/// </summary>
		public GameLevel()
		{
            this.Rules = new Dictionary<string, RuleSet>();
            this.Rules[ GameLevel.universalRulesKey ] = new RuleSet(GameLevel.universalRulesKey);
            this.StartGrids = new List<PuzzleGrid>();
            // Three fixed slots whose entries stay null until a solution is stored, so readers
            // must skip nulls.
            this.SavedSolutions = new SolutionData[3];
            this.BestSolution = new SolutionData(-1, -1, -1);
            this.IsVisibleInLevelSelect = false;
            this.IsSelectableInLevelSelect = false;
            this.IsOptionalStoryLevel = false;
            this.IsColorEnabled = false;
            this.Hints = new List<LevelHint>();
            this.CurrentHintIndex = 0;
            this.IsOrientationLevel = false;
            this.Stats = new LevelStats();
		}

        public string ID { get; set; }

        public string Name { get; set; }

        public string Goal { get; set; }

        public bool IsColorEnabled { get; set; }

        public List<LevelHint> Hints { get; set; }

        public int CurrentHintIndex { get; set; }

        public bool IsOrientationLevel { get; set; }

		public virtual bool IsUserDefinedLevel
		{ 
			get { return false; } 
		}

        public LevelStats Stats { get; set; }

        public List<string> LevelCommands { get; set; }

        public SolutionData[] SavedSolutions { get; private set; }

        public SolutionData BestSolution { get; private set; }

        public int CurrentSolutionIndex { get; set; }

        /// <summary>
        /// Gets a value indicating if the player has solved this level before.
        /// </summary>
        /// <value><c>true</c> if has been solved; otherwise, <c>false</c>.</value>
        public bool HasBeenSolved
        {
            get
            {
				// The level counts as solved if the best solution records a positive rule count,
				// or if any non-null saved slot reports IsSolved.
				if (this.BestSolution != null && this.BestSolution.Rules > 0) {
					return true;
				}

				foreach (SolutionData data in this.SavedSolutions)
				{
					if (data != null && data.IsSolved)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

		public bool IsDialogOnly { get; set; }

		public bool IsVisibleInLevelSelect { get; set; }

		public bool IsSelectableInLevelSelect { get; set; }

		public bool IsOptionalStoryLevel { get; set; }

		/// <summary>
		/// Gets or sets the dialog shown before the player is given control of the level.
		/// </summary>
		/// <value>The dialog displayed at the start of the level.</value>
		public DialogSession IntroDialog { get; set; }

		/// <summary>
		/// Gets or sets the dialog displayed after the player solved a level.
		/// </summary>
		/// <value>The level completion dialog.</value>
		public DialogSession OutroDialog { get; set; }

		/// <summary>
		/// Gets if the introduction has been seen by the player.
		/// </summary>
		/// <value><c>true</c> if the intro has been seen; otherwise, <c>false</c>.</value>
		public bool HasIntroBeenSeen { get; set; }

		/// <summary>
		/// Gets if the outro has been seen byt the player.
		/// </summary>
		/// <value><c>true</c> if the outro has been seen; otherwise, <c>false</c>.</value>
		public bool HasOutroBeenSeen { get; set; }

		public Dictionary<string, RuleSet> Rules { get; set; }

        public List<PuzzleGrid> StartGrids { get; set; }

        public int CurrentStartGridIndex { get; set; }

        public PuzzleGrid CurrentStartGrid
        {
            get
            {
                // Returns null when there are no start grids, but throws IndexOutOfRangeException
                // when grids exist and the index falls outside them.
                if (this.StartGrids == null || this.StartGrids.Count == 0)
                {
                    return null;
                }

                if (this.CurrentStartGridIndex < 0 || this.CurrentStartGridIndex >= this.StartGrids.Count)
                {
                    throw new IndexOutOfRangeException("CurrentStartGridIndex");
                }

                return this.StartGrids[this.CurrentStartGridIndex];
            }
        }


        public PuzzleGrid ActiveGrid { get; set; }
		
		public LevelHint NextHint
		{
			get
			{
				// The post-increment returns the hint at the old index and then advances it, and
				// the modulo cycles through the list, so with 4 hints the fifth call returns hint
				// 0 again. The index keeps growing, which makes AllHintsSeen true after Count
				// calls. An empty hint list makes the modulo divide by zero.
				return this.Hints [ this.CurrentHintIndex++ % this.Hints.Count ];
			}
		}

		public bool AllHintsSeen { get { return this.CurrentHintIndex >= this.Hints.Count; } }

        public abstract bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid);

		public virtual DialogStatement HandleUserTextInput (DialogSession dialog, string input)
		{
			return null;
		}

		public virtual DialogStatement HandleLevelCommand(string[] userInput)
		{
			return null;
		}

		public virtual DialogStatement GetGeneratedDialog (DialogSession dialog)
		{
			return null;
		}

		public virtual bool IsModifiableRuleSet(RuleSet ruleSet)
		{
			return true;
		}

		public virtual bool AcceptsRule(Rule rule, RuleSet ruleSet)
		{
			return true;
		}

		public virtual string GetRuleRejectionMessage(Rule rule, RuleSet ruleSet)
		{
			return string.Empty;
		}

		/// <summary>
		/// Imports all of the rule sets from another set of rules. 
		/// </summary>
		/// <param name="newRules">New rules.</param>
		public void ImportRules (Dictionary<string, RuleSet> newRules)
		{
			// Importing the level's own dictionary returns early and leaves it untouched;
			// otherwise the old dictionary is replaced rather than merged.
			if (this.Rules == newRules)
            {
                return;
            }

			this.CreateNewRules();

			foreach (string key in newRules.Keys)
            {
				// Sets the level refuses to modify are dropped rather than kept from the old
				// rules, because CreateNewRules has already discarded those. Accepted sets are
				// stored by reference.
				if (!this.IsModifiableRuleSet(newRules[ key ]))
				{
					continue;
				}

				this.Rules[ key ] = newRules[ key ];
			}
		}

		public void CreateNewRules ()
		{
            this.Rules = new Dictionary<string, RuleSet>();
            this.Rules[ GameLevel.universalRulesKey ] = new RuleSet(GameLevel.universalRulesKey);
		}

        public RuleSet GetUniversalRuleSet()
        {
            // Recreates the universal set if the dictionary has lost it, so callers always get a
            // set back.
            if (!this.Rules.ContainsKey(GameLevel.universalRulesKey))
            {
                this.Rules[GameLevel.universalRulesKey] = new RuleSet(GameLevel.universalRulesKey);
            }

            return this.Rules[GameLevel.universalRulesKey];
        }

		public string GetFriendlyRulesString()
		{
			StringBuilder text = new StringBuilder();
            
            RuleSet universalSet = this.GetUniversalRuleSet();
            // The universal set is written first, and the others follow in key order, each
            // preceded by a line break.
            SortedList<string, RuleSet> orderedSet = new SortedList<string, RuleSet>();

            foreach (string key in this.Rules.Keys)
            {
                RuleSet ruleSet = this.Rules[key];
                if (ruleSet == universalSet)
                {
                    continue;
                }
                orderedSet[key] = ruleSet;
            }

			text.Append(universalSet.ToString());
			foreach (RuleSet ruleSet in orderedSet.Values)
			{
				text.AppendLine();
				text.Append(ruleSet.ToString());
			}

			return text.ToString ();
		}

		public string UpdateRulesFromFriendlyString (string source)
		{
			// Returns null on success or for blank input, and an error message otherwise. Rules is
			// replaced only after every line parses, so any error leaves the current rules
			// untouched.
			source = source.Trim();

			if (string.IsNullOrEmpty(source))
			{
				return null;
			}

			Dictionary<string, RuleSet> newRuleSets = new Dictionary<string, RuleSet>();

			using (StringReader reader = new StringReader(source))
            {
                newRuleSets["ALL"] = new RuleSet("ALL");
                RuleSet activeSet = null;
				string readString;
                while ((readString = reader.ReadLine()) != null)
				{
					readString = readString.Trim();

					if (string.IsNullOrEmpty(readString))
					{
						continue;
					}

					// Lines ending in a colon are set headers, and any rule line before the first
					// header is rejected.
					if (activeSet == null && !readString.EndsWith(":"))
					{
						return "The pasted value did not start with a rule set definition.";
					}

					if (readString.EndsWith(":"))
					{
						string name = readString.Substring(0, readString.Length - 1);
						// ALL matches in any letter case and always maps to the set stored under
						// ALL. Other names must be one character long and pass
						// RuleSet.IsLegalRuleSetName, so "AB:" is rejected. A repeated header
						// resumes adding to the existing set.
						if (string.Equals("ALL", name, StringComparison.InvariantCultureIgnoreCase))
						{
                            activeSet = newRuleSets["ALL"];
                        }
						else if (name.Length != 1 || !RuleSet.IsLegalRuleSetName(name))
						{
							// Echoed names are cut to 12 characters and failing rules to 35, which
							// keeps the message short.
							return "The pasted value tried to define an illegal rule set: " + name.Substring(0, Math.Min(name.Length, 12));
						}
						else
						{
                            if (!newRuleSets.ContainsKey(name))
                            {
                                newRuleSets[name] = new RuleSet(name);
                            }
                            activeSet = newRuleSets[name];
                        }
						continue;
					}

					if (activeSet == null)
					{
						return "The pasted value did not start with a rule set definition.";
					}

					RuleTokenizer tokenizer = new RuleTokenizer(readString);

					Rule newRule = new Rule();
					// Any exception from parsing becomes an error message instead of propagating.
					try
					{
						newRule.ParseRule(tokenizer);
					}
					catch (Exception)
					{
						return "The following value could not be parsed as a rule:\n" + readString.Substring(0, Math.Min(readString.Length, 35));
					}

					activeSet.Rules.Add(newRule);
				}
			}

            this.Rules = newRuleSets;

			return null;
		}
		
		/// <summary>
		/// Resets the level to the first puzzle and originally start rules.
		/// </summary>
        public void ResetAll()
        {
            this.CurrentStartGridIndex = 0;
            this.ResetToCurrentStartGrid();
            this.ResetRules();
        }

		/// <summary>
		/// Resets the level to the current starting puzzle.
		/// </summary>
        public void ResetToCurrentStartGrid()
        {
			// Builds a fresh ActiveGrid from the current start grid, so it throws when
			// CurrentStartGridIndex is out of range.
			this.ActiveGrid = new PuzzleGrid(this.CurrentStartGrid);
		}

		public void ResetRules ()
        {
            // Clears the existing dictionary in place, so any other holder of it sees the change;
            // CreateNewRules instead swaps in a new dictionary.
            this.Rules.Clear();
            RuleSet ruleSet = new RuleSet(GameLevel.universalRulesKey);
            this.Rules[GameLevel.universalRulesKey] = ruleSet;
		}
	}
}
