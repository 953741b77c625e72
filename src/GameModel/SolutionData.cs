/*
 * Records the outcome of running a set of rules: counts of cycles, steps and rules, snapshot
 * strings of the board and its colors, three status flags and the saved rules by key.
 */
using System.Collections.Generic;
using MINELIX.LanguageArts.RuleModel;

namespace MINELIX.LanguageArts.GameModel
{
    [System.Serializable]
    public class SolutionData
    {
        public int Cycles { get; set; }
        public int Steps { get; set; }
        public int Rules { get; set; }

        public List<string> SnapshotHistory { get; private set; }
        public List<string> SnapshotColors { get; private set; }

        public bool IsSolved { get; set; }
        public bool IsRepeating { get; set; }
        public bool IsNotAdvancing { get; set; }

        public Dictionary<string, RuleSet> SavedRules { get; set; }

        public SolutionData()
        {
            SnapshotHistory     = new List<string>();
            SnapshotColors      = new List<string>();
            IsSolved            = false;
            IsRepeating         = false;
            IsNotAdvancing      = false;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the lists and flags are set before the
        /// counts. SavedRules stays null from either constructor.
        /// </summary>
        public SolutionData(int rules, int cycles, int steps) : this()
        {
            Rules   = rules;
            Cycles  = cycles;
            Steps   = steps;
        }
    }
}
