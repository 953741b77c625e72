/*
 * Converts the live game model into plain serializable records for saving, and writes a loaded
 * snapshot back into an existing model. SerializableGameData's constructor walks GameData down
 * through level groups, levels, solutions and rule sets, and captures the hint count and every
 * objective and commendation. Each record's Merge walks the same tree the other way. It copies
 * stored values onto the live objects it matches by group name, by level ID, or, for user-defined
 * levels, by name plus hash. Stored entries with no live match are ignored, so Merge only updates
 * what the current model already contains. Rules travel as text and are reparsed through
 * RuleTokenizer on load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.RuleModel;

namespace MINELIX.LanguageArts
{
    /// <summary>
    /// Stored form of one achievement's stat: its ID, its value, and the achievement's StatValueSet
    /// flag held as 1 or 0.
    /// </summary>
    [Serializable]
    public class SerializableAchievement
    {
        public string id;
        public int value;
        public int isInitial; // JSON can't handle Bools, so we'll convert from Int

        public SerializableAchievement()
        {
        }

        public SerializableAchievement(string id, int value, bool isInitial)
        {
            this.id = id;
            this.value = value;
            // Stored as 1 for true and 0 for false. MergeAchievement treats only the exact value 1
            // as true, so any other number restores false.
            this.isInitial = isInitial ? 1 : 0;
        }
    }

    /// <summary>
    /// Root of the save: a version string, the player name, the evaluation report, the progress
    /// record and one record per level group.
    /// </summary>
    [Serializable]
    public class SerializableGameData
    {
        public string versionNumber;
        public string playerName;
        public string evaluation;

        public SerializableProgress progress;
        public List<SerializableGameLevelGroup> allLevels;

        public SerializableGameData(GameData data)
        {
            // Reads the static GameData.VersionNumber rather than anything from data, so every
            // save carries the current value; Merge never reads it back.
            versionNumber = GameData.VersionNumber;

            playerName = data.PlayerName;
            // A null report is written as an empty string, and Merge turns an empty string back
            // into null, so null survives the round trip.
            evaluation = data.EvaluationReport == null ? string.Empty : data.EvaluationReport;
            progress = new SerializableProgress(data.Progress);
            allLevels = new List<SerializableGameLevelGroup>();
            foreach (var item in data.AllLevels)
            {
                allLevels.Add(new SerializableGameLevelGroup(item));
            }
        }

        /// <summary>
        /// Writes this snapshot onto an existing GameData in place. No groups are created, so
        /// groups present only in the save are dropped.
        /// </summary>
        public void Merge(GameData data)
        {
            data.PlayerName = this.playerName;

            this.progress.Merge(data.Progress);

            data.EvaluationReport = string.IsNullOrEmpty(this.evaluation) ? null : this.evaluation;

            // Every stored group whose name equals a live group's name is merged into it. With
            // duplicate stored names, each one is applied in turn and the last wins for
            // overlapping fields.
            foreach (var group in data.AllLevels)
            {
                foreach (var item in this.allLevels)
                {
                    if (item.name != group.Name)
                    {
                        continue;
                    }
                    item.Merge(group);
                }
            }
        }
    }

    /// <summary>
    /// Per-level save record: visibility and dialog flags, best and saved solutions, stats, and a
    /// hash that tells apart user-defined levels sharing a name.
    /// </summary>
    [Serializable]
    public class SerializableGameLevel
    {
        public string id;
        public SerializableSolutionData[] savedSolutions;
        public SerializableSolutionData bestSolution;
        public LevelStats stats;

        /// <summary>
        /// Holds level.GetHashCode() for user-defined levels and the hash of the ID string
        /// otherwise. Only SerializableGameLevelGroup.Merge compares it, and only for user-defined
        /// levels.
        /// </summary>
        public int hash;

        public bool isVisibleInLevelSelect;
        public bool isSelectableInLevelSelect;
        public bool hasIntroBeenSeen;
        public bool hasOutroBeenSeen;

        public SerializableGameLevel(GameLevel level)
        {
            this.id = level.ID;
            this.isVisibleInLevelSelect = level.IsVisibleInLevelSelect;
            this.isSelectableInLevelSelect = level.IsSelectableInLevelSelect;
            this.hasIntroBeenSeen = level.HasIntroBeenSeen;
            this.hasOutroBeenSeen = level.HasOutroBeenSeen;

            this.bestSolution = new SerializableSolutionData(level.BestSolution);

            // Keeps the live array's length and positions; a null live slot stays null here, so
            // stored slot i maps back to live slot i on load.
            savedSolutions = new SerializableSolutionData[level.SavedSolutions.Length];
            this.stats = level.Stats;
            for (int i = 0; i < level.SavedSolutions.Length; i++)
            {
                if (level.SavedSolutions[i] == null)
                {
                    continue;
                }
                savedSolutions[i] = new SerializableSolutionData(level.SavedSolutions[i]);
            }

            if (level.IsUserDefinedLevel)
            {
                // Because the real ID of the level is always unique, "Level #4" (overridden format)
                // We record the custom name of the level, and also store a hash that represents the base level
                // the user saved, so that we can distinguish the actual level used in case of a collision
                this.id = level.Name;
                this.hash = level.GetHashCode();
            }
            else {
                this.hash = level.ID.GetHashCode();
            }
        }

        /// <summary>
        /// Copies flags and stats straight over, updates the live best solution in place, and
        /// replaces saved slots selectively.
        /// </summary>
        public void Merge(GameLevel level) {
            level.IsVisibleInLevelSelect = this.isVisibleInLevelSelect;
            level.IsSelectableInLevelSelect = this.isSelectableInLevelSelect;
            level.HasIntroBeenSeen = this.hasIntroBeenSeen;
            level.HasOutroBeenSeen = this.hasOutroBeenSeen;

            level.Stats = this.stats;
            // The best solution is merged into the existing SolutionData rather than replaced, so
            // live rule sets keep priority over stored ones under the same key.
            this.bestSolution.Merge(level.BestSolution);
            // Iterates over the live slot count and reads the stored array at the same index.
            for (int i = 0; i < level.SavedSolutions.Length; i++)
            {
                // A stored slot replaces the live one only if it holds at least one rule set. An
                // empty or null stored slot leaves the live slot as it was, so a blank save cannot
                // wipe a solution.
                if (this.savedSolutions[i] != null && this.savedSolutions[i].savedRules != null && this.savedSolutions[i].savedRules.Count > 0)
                {
                    level.SavedSolutions[i] = this.savedSolutions[i].CreateSolutionData();
                }
            }
        }
    }

    /// <summary>
    /// Save record for one named group of levels and the group's visibility flag.
    /// </summary>
    [Serializable]
    public class SerializableGameLevelGroup
    {
        public bool isVisibleInLevelSelect;
        public string name;
        public List<SerializableGameLevel> levels;

        public SerializableGameLevelGroup(GameLevelGroup group)
        {
            this.isVisibleInLevelSelect = group.IsVisibleInLevelSelect;
            this.name = group.Name;
            this.levels = new List<SerializableGameLevel>();
            // Dialog-only levels get no record, so on merge they stay unchanged unless some stored
            // level shares their ID.
            foreach (var level in group.Levels)
            {
                if (level.IsDialogOnly)
                {
                    continue;
                }
                this.levels.Add(new SerializableGameLevel(level));
            }
        }

        /// <summary>
        /// Matches each live level against the stored records and merges in place; stored records
        /// with no live match are ignored.
        /// </summary>
        public void Merge(GameLevelGroup group)
        {
            group.IsVisibleInLevelSelect = this.isVisibleInLevelSelect;
            foreach (var level in group.Levels)
            {
                // A user-defined level must match both name and hash, and its search ends at the
                // first match.
                var testUserDefinedLevel = level as GameModel.Levels.UserDefinedLevel;
                foreach (var item in this.levels)
                {
                    if (testUserDefinedLevel != null)
                    {
                        // Between the hash and the name, we should be able to distinguish between default
                        // and differentiated user-defined levels
                        if (item.id != level.Name)
                        {
                            continue;
                        }
                        if (item.hash != level.GetHashCode())
                        {
                            continue;
                        }
                        item.Merge(level);
                        break;
                    }
                    // A regular level is merged with every stored record of the same ID, without
                    // stopping at the first.
                    if (item.id != level.ID)
                    {
                        continue;
                    }
                    item.Merge(level);
                }
            }
        }
    }

    /// <summary>
    /// Save record for the hint total and the stat of every objective and commendation.
    /// </summary>
    [Serializable]
    public class SerializableProgress
    {
        public int hintCount;
        public List<SerializableAchievement> achievements;

        public SerializableProgress(ObjectivesProgress progress)
        {
            this.hintCount = progress.TotalHintsCount;
            this.achievements = new List<SerializableAchievement>();
            // Achievements come from Achievement's static lists, not from the progress argument,
            // which supplies only the hint count.
            this.PopulateAchievements();
        }

        public void Merge(ObjectivesProgress progress)
        {
            // Replaces the live total with the stored count, so merging the same save twice
            // keeps it unchanged.
            progress.TotalHintsCount = this.hintCount;
            // Each stored achievement is applied to whichever objectives or commendations share
            // its ID; IDs that are no longer defined match nothing and are skipped.
            foreach (var item in this.achievements)
            {
                this.MergeAchievement(item);
            }
        }

        private void PopulateAchievements()
        {
            // Fill out user's progress
            foreach (var item in Achievement.Objectives)
            {
                this.PopulateAchievement(item);
            }
            foreach (var item in Achievement.Commendations)
            {
                this.PopulateAchievement(item);
            }
        }

        private void PopulateAchievement(Achievement achievement)
        {
            this.achievements.Add(new SerializableAchievement(achievement.ID, achievement.StatValue, achievement.StatValueSet));
        }

        /// <summary>
        /// Scans both lists without stopping, so an ID that appears in both lists, or more than
        /// once, sets every matching achievement.
        /// </summary>
        private void MergeAchievement(SerializableAchievement serialized)
        {
            foreach (var item in Achievement.Objectives)
            {
                if (item.ID == serialized.id)
                {
                    item.SetStatWithoutNotification(serialized.value, serialized.isInitial == 1);
                }
            }
            foreach (var item in Achievement.Commendations)
            {
                if (item.ID == serialized.id)
                {
                    item.SetStatWithoutNotification(serialized.value, serialized.isInitial == 1);
                }
            }
        }
    }

    /// <summary>
    /// Stores a rule set as its target key plus the ToString text of each rule.
    /// </summary>
    [Serializable]
    public class SerializableRuleSet
    {
        public List<string> rules;
        public string appliesTo;

        public SerializableRuleSet(RuleSet ruleSet)
        {
            appliesTo = ruleSet.AppliesTo;
            rules = new List<string>();
            foreach (var item in ruleSet.Rules)
            {
                // Relies on Rule.ToString producing text that CreateRuleSet can parse back through
                // RuleTokenizer and Rule.ParseRule.
                rules.Add(item.ToString());
            }
        }

        public RuleSet CreateRuleSet()
        {
            var res = new RuleSet(appliesTo);
            foreach (var item in this.rules)
            {
                // Each rule string gets its own tokenizer, because the tokenizer consumes its
                // source as it reads.
                var tokens = new RuleTokenizer(item);
                var rule = new Rule();
                rule.ParseRule(tokens);
                res.Rules.Add(rule);
            }
            return res;
        }
    }

    [Serializable]
    public class SerializableSolutionData
    {
        /*
         *  Note that this class differs from its brother, SolutionData, in data only.
         *  (Note also that we still need a helper class, as we can't serialize
         *      enumeration types)
         */

        public int cycles;
        public int steps;
        public int rules;
        public bool isSolved;
        public List<SerializableRuleSet> savedRules;

        public SerializableSolutionData(SolutionData data)
        {
            cycles = data.Cycles;
            steps = data.Steps;
            rules = data.Rules;
            isSolved = data.IsSolved;

            // Always a list, empty when the source has no rule dictionary. The dictionary keys are
            // not stored; Merge rebuilds them from each rule set's appliesTo.
            savedRules = new List<SerializableRuleSet>();
            if (data.SavedRules != null)
            {
                foreach (var item in data.SavedRules.Values)
                {
                    savedRules.Add(new SerializableRuleSet(item));
                }
            }
        }

        /// <summary>
        /// Overwrites the four scalar fields, then adds stored rule sets only under keys the target
        /// lacks. Example: the target holds A and the save holds A and B, so only B is parsed and
        /// added and the live A is kept. For duplicate stored keys, the first one wins.
        /// </summary>
        public void Merge(SolutionData data)
        {
            data.Cycles = cycles;
            data.Steps = steps;
            data.Rules = rules;
            data.IsSolved = isSolved;
            // With no stored rule sets, SavedRules is left as it was, including null.
            if (this.savedRules != null && this.savedRules.Count > 0)
            {
                if (data.SavedRules == null)
                {
                    data.SavedRules = new Dictionary<string, RuleSet>();
                }
                foreach (var item in this.savedRules)
                {
                    if (data.SavedRules.ContainsKey(item.appliesTo))
                    {
                        continue;
                    }
                    data.SavedRules[item.appliesTo] = item.CreateRuleSet();
                }
            }
        }

        /// <summary>
        /// Builds a new SolutionData and fills it through Merge, so the same rules apply as for an
        /// in-place merge.
        /// </summary>
        public SolutionData CreateSolutionData()
        {
            var res = new SolutionData();
            this.Merge(res);
            return res;
        }
    }

}
