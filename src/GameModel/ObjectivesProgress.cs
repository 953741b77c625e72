/*
 * Keeps play statistics. LevelStats holds the counters, the longest rule and the longest input
 * error for one level. ObjectivesProgress keeps one LevelStats per string key plus a running hint
 * total.
 */
using System.Collections.Generic;

namespace MINELIX.LanguageArts.GameModel
{
    [System.Serializable]
    public class LevelStats
    {
        public int SuccessfulRuns;
        public int FailureRuns;
        public int PasteCount;
        public int InputEntered;
        public int RulesAdded;
        public int RulesRemoved;
        public int RuleSetsRemoved;
        public int RulesModified;
        public int ParseErrors;
        public string LargestRule;
        public string LargestInputError;

        public LevelStats()
        {
            
        }

        public void AddIfLargestRule(string rule)
        {
            // The stored rule is replaced only by a strictly longer one, so the first of several
            // equal-length rules is kept. While nothing is stored, the first call sets it.
            if (LargestRule == null || rule.Length > LargestRule.Length)
                LargestRule = rule;
        }

        public void AddIfLargestError(string error)
        {
            if(LargestInputError == null || error.Length > LargestInputError.Length)
                LargestInputError = error;
        }
    }

    public class ObjectivesProgress
    {
        /// <summary>
        /// Read from Achievement.TriviaTotal on each access, not stored here.
        /// </summary>
        public int TriviaRequestsCount { get { return Achievement.TriviaTotal.StatValue; } }
        public int TotalHintsCount { get; set; }
        public Dictionary<string, LevelStats> AllLevelStats { get; set; }

        public ObjectivesProgress()
        {
            AllLevelStats       = new Dictionary<string, LevelStats>();
            TotalHintsCount     = 0;
        }
    }
}
