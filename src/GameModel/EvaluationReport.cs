/*
 * Builds an end-of-game text report from the level statistics in GameData, using phrase templates
 * parsed from a key/value text block at construction. GenerateReport appends seven sections in a
 * fixed order, separated by blank lines, and each section looks up a template by key and fills its
 * placeholders with figures from the Find helpers. Those helpers walk only the level groups at
 * indexes 1 through 3 of GameData.AllLevels, which LoadAllLevels fills with the associate,
 * engineer and senior groups. The finished text is both returned and stored on
 * GameData.EvaluationReport.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace MINELIX.LanguageArts.GameModel
{
	class EvaluationReport
	{
		/// <summary>
		/// The player's name is substituted while parsing, so GameData.PlayerName must be set
		/// before this constructor runs.
		/// </summary>
		public EvaluationReport (GameData data, string sources)
		{
			Rand = new Random ();
			this.Data = data;
			this.Sources = new Dictionary<string, string> ();
			this.ParseSources (sources);
		}

		private GameData Data { get; set; }

		private Dictionary<string, string> Sources { get; set; }

		private Random Rand { get; set; }

		/// <summary>
		/// A key that a section needs but the sources lack makes the dictionary indexer throw
		/// KeyNotFoundException, which aborts the report before anything is stored.
		/// </summary>
		public string GenerateReport ()
		{
			StringBuilder build = new StringBuilder ();

			// Intro.
			this.AppendIntro (build);
			build.AppendLine ();

			// Metrics.
			this.AppendMetricsIntro (build);
			build.AppendLine ();

			// Rule count.
			this.AppendRuleCount (build);
			build.AppendLine ();

			// Rule Length.
			this.AppendRuleLength (build);
			build.AppendLine ();

			// Error Rate.
			this.AppendErrorRate (build);
			build.AppendLine ();

			// Feedback.
			this.AppendFeedback (build);
			build.AppendLine ();

			// Conclusion.
			this.AppendConclusion (build);

			string finalReport = build.ToString ();

			this.Data.EvaluationReport = finalReport;

			return finalReport;
		}

		private void AppendIntro (StringBuilder buff)
		{
			// Random.Next excludes its upper bound, so Next(1, 2) always yields 1 and the key is
			// always INTRO,1.
			string introKey = "INTRO," + Rand.Next (1, 2);
			buff.AppendLine (this.Sources [introKey]);
		}

		private void AppendMetricsIntro (StringBuilder buff)
		{
			string metricsKey = "METRICS," + Rand.Next (1, 2);
			buff.AppendLine (this.Sources [metricsKey]);
		}

		private void AppendRuleCount (StringBuilder buff)
		{
			int rulesCount = this.FindTotalRulesEntered ();
			int bestCount = this.FindTotalRulesFromBestRuleSolutions ();
			string average = this.FindSolutionAverageRules ();
			int longest = this.FindSolutionLongestRules ();

			// Template slots: {0} rules entered, {1} rules in best solutions, {2} formatted
			// average, {3} largest best-solution rule count.
			buff.AppendLine (string.Format (this.Sources [ "RULE_COUNT,1" ], rulesCount, bestCount, average, longest));
		}

		private void AppendRuleLength (StringBuilder buff)
		{
			string longest = this.FindLongestEnteredRule ();
			string shortest = this.FindShortestEnteredRule ();

			string key = "RULE_LENGTH,1";
			// Template slots: {0} longest rule, {1} its length, {2} shortest rule, {3} its length;
			// both rules are empty strings of length 0 when no rules were saved.
			buff.AppendLine (string.Format (this.Sources [ key ], longest, longest.Length, shortest, shortest.Length));
		}

		private void AppendErrorRate (StringBuilder buff)
		{
			int errors = this.FindTotalErrorsEntered ();
			int entries = this.FindTotalEntries ();
			string sample = this.FindSampleError ();

			// Example: 3 errors over 40 entries gives 0.075, shown as "7.5%". No entries give 0.
			double rate = entries == 0 ? 0.0 : (double)errors / (double)entries;
			string percentage = string.Format ("{0:0.0}%", rate * 100.0);

			string key = "ERROR_RATE,1";
			// The later test overrides the earlier one. A rate of 20% or more gives ERROR_RATE,1,
			// a rate from 5% up to 20% gives ERROR_RATE,2, and a rate below 5% gives ERROR_RATE,3,
			// so the 7.5% example selects ERROR_RATE,2.
			if (rate < 0.2) {
				key = "ERROR_RATE,2";
			}
			if (rate < 0.05) {
				key = "ERROR_RATE,3";
			}

			buff.AppendLine (string.Format (this.Sources [ key ], errors, percentage, sample));
		}

		private void AppendFeedback (StringBuilder buff)
		{
			// Fifteen or more hints used across the game selects the second feedback text.
			if (this.Data.Progress.TotalHintsCount >= 15) {
				buff.AppendLine (this.Sources [ "FEEDBACK,2" ]);
			} else {
				buff.AppendLine (this.Sources [ "FEEDBACK,1" ]);
			}
		}

		private void AppendConclusion (StringBuilder buff)
		{
			// When both bounds are equal, Next returns that bound, so the key is always
			// CONCLUSION,1.
			string conclusionKey = "CONCLUSION," + Rand.Next (1, 1);
			buff.AppendLine (this.Sources [conclusionKey]);
		}

		/// <summary>
		/// For each level, counts whichever is larger: the rules added plus modified in the stats,
		/// or the rule totals of the non-null saved solutions. Example: 5 added and 2 modified give
		/// 7, while saved solutions of 4 and 6 rules give 10, so 10 is counted.
		/// </summary>
		private int FindTotalRulesEntered ()
		{
			int total = 0;

			for (int i = 1; i <= 3; ++i) {
				GameLevelGroup levels = this.Data.AllLevels [ i ];

				foreach (GameLevel level in levels.Levels) {
					LevelStats stats = level.Stats;

					int statRules = stats.RulesAdded + stats.RulesModified;

					int solutionRules = 0;
					foreach (SolutionData data in level.SavedSolutions) {
						if (data == null) {
							continue;
						}

						solutionRules += data.Rules;
					}

					total += Math.Max (statRules, solutionRules);
				}
			}

			return total;
		}

		private int FindTotalErrorsEntered ()
		{
			int total = 0;

			for (int i = 1; i <= 3; ++i) {
				GameLevelGroup levels = this.Data.AllLevels [ i ];

				foreach (GameLevel level in levels.Levels) {
					LevelStats stats = level.Stats;

					total += stats.ParseErrors;
				}
			}

			return total;
		}

		private int FindTotalEntries ()
		{
			int total = 0;

			for (int i = 1; i <= 3; ++i) {
				GameLevelGroup levels = this.Data.AllLevels [ i ];

				foreach (GameLevel level in levels.Levels) {
					LevelStats stats = level.Stats;

					total += stats.InputEntered;
				}
			}

			return total;
		}

		/// <summary>
		/// Collects each level's non-empty LargestInputError and picks one at random; Next(0,
		/// Count) can return any index. Returns an empty string when no level recorded one.
		/// </summary>
		private string FindSampleError ()
		{
			List<string> sampleErrors = new List<string> ();

			for (int i = 1; i <= 3; ++i) {
				GameLevelGroup levels = this.Data.AllLevels [ i ];

				foreach (GameLevel level in levels.Levels) {
					if (string.IsNullOrEmpty (level.Stats.LargestInputError)) {
						continue;
					}

					sampleErrors.Add (level.Stats.LargestInputError);
				}
			}
		
			if (sampleErrors.Count == 0) {
				return string.Empty;
			}

			return sampleErrors [ this.Rand.Next (0, sampleErrors.Count) ];
		}

		/// <summary>
		/// Adds best-solution rules only for levels whose HasBeenSolved is true.
		/// </summary>
		private int FindTotalRulesFromBestRuleSolutions ()
		{
			int total = 0;

			for (int i = 1; i <= 3; ++i) {
				GameLevelGroup levels = this.Data.AllLevels [ i ];

				foreach (GameLevel level in levels.Levels) {
					if (level.HasBeenSolved) {
						total += level.BestSolution.Rules;
					}
				}
			}

			return total;
		}

		/// <summary>
		/// Divides by every level in groups 1 to 3, solved or not, so unsolved levels pull the
		/// average down. For example, 30 rules over 12 levels gives 2.5, formatted with at most two
		/// decimals as "2.5".
		/// </summary>
		private string FindSolutionAverageRules ()
		{
			double total = this.FindTotalRulesFromBestRuleSolutions ();
			double count = this.FindTotalLevelCount ();

			double average = total / count;

			return string.Format ("{0:0.##}", average);
		}

		private int FindTotalLevelCount ()
		{
			int total = 0;

			for (int i = 1; i <= 3; ++i) {
				total += this.Data.AllLevels [ i ].Levels.Count;
			}

			return total;
		}

		/// <summary>
		/// Takes the maximum over all levels, solved or not; because it starts from 0, the result
		/// is never negative.
		/// </summary>
		private int FindSolutionLongestRules ()
		{
			int most = 0;

			for (int i = 1; i <= 3; ++i) {
				GameLevelGroup levels = this.Data.AllLevels [ i ];

				foreach (GameLevel level in levels.Levels) {
					most = Math.Max (most, level.BestSolution.Rules);
				}
			}

			return most;
		}

		/// <summary>
		/// Compares the ToString length of every rule in every rule set of every non-null saved
		/// solution; on a tie, the rule found first is kept.
		/// </summary>
		private string FindLongestEnteredRule ()
		{
			string longest = string.Empty;

			for (int i = 1; i <= 3; ++i) {
				GameLevelGroup levels = this.Data.AllLevels [ i ];

				foreach (GameLevel level in levels.Levels) {
					foreach (SolutionData data in level.SavedSolutions) {
						if (data == null) {
							continue;
						}

						foreach (RuleModel.RuleSet ruleSet in data.SavedRules.Values) {
							foreach (RuleModel.Rule rule in ruleSet.Rules) {
								string ruleString = rule.ToString ();
								if (ruleString.Length > longest.Length) {
									longest = ruleString;
								}
							}
						}
					}
				}
			}

			return longest;
		}

		private string FindShortestEnteredRule ()
		{
			string shortest = string.Empty;

			for (int i = 1; i <= 3; ++i) {
				GameLevelGroup levels = this.Data.AllLevels [ i ];

				foreach (GameLevel level in levels.Levels) {
					foreach (SolutionData data in level.SavedSolutions) {
						if (data == null) {
							continue;
						}

						foreach (RuleModel.RuleSet ruleSet in data.SavedRules.Values) {
							foreach (RuleModel.Rule rule in ruleSet.Rules) {
								string ruleString = rule.ToString ();
								// The empty-length check lets the first rule seen set the minimum,
								// since nothing is shorter than the empty start value.
								if (ruleString.Length < shortest.Length || shortest.Length == 0) {
									shortest = ruleString;
								}
							}
						}
					}
				}
			}

			return shortest;
		}

		private string FindLongestEnteredError ()
		{
			string longest = string.Empty;

			for (int i = 1; i <= 3; ++i) {
				GameLevelGroup levels = this.Data.AllLevels [ i ];

				foreach (GameLevel level in levels.Levels) {
					string errorMsg = level.Stats.LargestInputError;

					if (errorMsg.Length > longest.Length) {
						longest = errorMsg;
					}
				}
			}

			return longest;
		}

		/// <summary>
		/// Reads the text as alternating lines, a key line followed by its value line. A trailing
		/// key with no value line is dropped, and a repeated key keeps its last value.
		/// </summary>
		private void ParseSources (string sources)
		{
			using (StringReader reader = new StringReader (sources)) {
				string key;

				while ((key = reader.ReadLine ()) != null) {
					string value = reader.ReadLine ();
					if (value == null) {
						return;
					}

					// Only the {PlayerName} token is replaced, using the name as it stands at
					// construction time.
					value = value.Replace ("{PlayerName}", this.Data.PlayerName);

					this.Sources [ key ] = value;
				}
			}
		}
	}
}
