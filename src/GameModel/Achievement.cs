/*
 * Defines the game's achievements as fixed static instances, split into business objectives and
 * commendations. Each achievement wraps a private AchievementStat that holds a progress value, a
 * target and a rule for how updates combine. UpdateStat folds each new number into the stat by its
 * type and calls DisplayAward on the update that first crosses the target.
 * SetStatWithoutNotification writes the stat directly with no dialog. IsUnlocked reads the same
 * stat, and awards appear as a dialog added to the text view of the game controller instance.
 */
using System;
using System.Linq;

using UnityEngine;

namespace MINELIX.LanguageArts.GameModel
{
    public class Achievement
    {
        #region Busness Objectives
        public static Achievement Orientation = new Achievement("O_Orientation", 1, AchievementStatType.Boolean, "Rising Star", "Complete all of the exercises in the New Employee Orientation.");
        public static Achievement AllWork = new Achievement("O_AllWork", 1, AchievementStatType.Boolean, "All In a Day's Work", "Complete all of the mandatory company work assignments.");
        public static Achievement FirstPuzzle = new Achievement("O_FirstPuzzle", 1, AchievementStatType.Boolean, "Cool Kids Club", "Solve a puzzle in the CCC Puzzle Club.");
        public static Achievement FirstCommunity = new Achievement("O_FirstCommunity", 1, AchievementStatType.Boolean, "Community Spirit", "Solve a custom puzzle created by the community.");
        public static Achievement DoesntCount = new Achievement("O_DoesntCount", 45, AchievementStatType.LowTarget, "That Doesn't Count", "Solve the Word Counts assignment in 45 cycles or less");

        /// <summary>
        /// Static field initializers run in textual order, so this array must stay below the five
        /// fields it lists; moved above them it would hold nulls. The same holds for Commendations.
        /// </summary>
        public static Achievement[] Objectives = { Orientation, AllWork, FirstPuzzle, FirstCommunity, DoesntCount };

        #endregion

        #region Commendations

        public static Achievement HintListen = new Achievement(Character.NewEmployee2, "C_Listen", 1, AchievementStatType.Boolean, "Good Listener", "For patience and understanding when you just wanted help in listening to all of my ramblings during the Cut It Out assignemnt.");
        public static Achievement TriviaTotal = new Achievement(Character.NewEmployee1, "C_Trivia", 10, AchievementStatType.Sum, "Trivial Pursuit", "For demonstrated curiousity in asking me trivia questions at least 10 times.");
        public static Achievement Overtime = new Achievement(Character.President, "C_Overtime", 1, AchievementStatType.Boolean, "Overtime", "For total commitment to the company in completing all optional company work assignments.");
        public static Achievement NeverSolution = new Achievement(Character.Manager, "C_Never", 1, AchievementStatType.Boolean, "Completely Pointless", "For thinking outside the box and using a Never condition in a working solution, despite it doing absolutely nothing.");
        public static Achievement AllPuzzles = new Achievement(Character.Instructor, "C_AllPuzzles", 1, AchievementStatType.Boolean, "Perfect Puzzler", "For contributing to a fun company culture and solving all the Puzzle Club puzzles.");

        public static Achievement[] Commendations = { HintListen, TriviaTotal, Overtime, NeverSolution, AllPuzzles };

        #endregion

        /// <summary>
        /// Every stat starts unset with value 0, so IsUnlocked is false until the first accepted
        /// update.
        /// </summary>
        public Achievement(string id, int targetStat, AchievementStatType statType, string title, string description)
        {
            this.ID = id;
            this.Title = title;
            this.Description = description;
            this.Gifter = null;
            this.Stat = new AchievementStat(targetStat, statType);
        }

        public Achievement(Character gifter, string id, int targetStat, AchievementStatType statType, string title, string description) : this(id, targetStat, statType, title, description)
        {
            this.Gifter = gifter;
        }
        #region Member Properties
        public String ID { get; set; }
        public String Title { get; set; }
        public String Description { get; set; }
        public Character Gifter { get; set; }

        public int StatValue { get { return this.Stat.Value; } }
        public bool StatValueSet { get { return this.Stat.IsInitialValueSet; } }

        private AchievementStat Stat { get; set; }

        public bool IsBusinessObjective {
            get {
                // Contains uses default reference equality here, so only the static instance
                // itself counts, not a separately built Achievement with the same ID.
                return Objectives.Contains(this);
            }
        }

        public bool IsCommendation
        {
            get {
                return Commendations.Contains(this);
            }
        }

        public bool IsUnlocked
        {
            get {
                // An unset stat is never unlocked; for LowTarget, the initial Value of 0 would
                // otherwise already meet any non-negative target.
                if(!this.Stat.IsInitialValueSet) {
                    return false;
                }

                if(this.Stat.StatType == AchievementStatType.LowTarget) {
                    return (this.Stat.Value <= this.Stat.TargetValue);
                } else {
                    return (this.Stat.Value >= this.Stat.TargetValue);
                }
            }
        }

        #endregion

        #region Member Functions

        /// <summary>
        /// Negative input is ignored by every type, and zero by every type except LowTarget. The
        /// award fires only on the update that reaches the target, so further progress after
        /// unlocking shows nothing.
        /// </summary>
        public void UpdateStat(int updateValue)
        {
            if (this.Stat.StatType == AchievementStatType.Boolean) {
                //If it's not already unlocked
                if (!Stat.IsInitialValueSet && updateValue > 0) {
                    // A Boolean stat takes only its first positive update; later calls change
                    // nothing.
                    Stat.IsInitialValueSet = true;
                    Stat.Value = 1;

                    DisplayAward();
                }
            }
            else if (this.Stat.StatType == AchievementStatType.Sum) {
                if (updateValue <= 0) {
                    return;
                }

                //If we just went over the target, show the award.
                if (Stat.Value < Stat.TargetValue && (Stat.Value + updateValue) >= Stat.TargetValue) {
                    // Example with TriviaTotal, target 10: Value 9 plus update 1 gives 10, so the
                    // award shows; the next update starts from 10, which is not below the target,
                    // so nothing more shows.
                    DisplayAward();
                }

                this.Stat.IsInitialValueSet = true;
                this.Stat.Value += updateValue;
            }
            else if (this.Stat.StatType == AchievementStatType.HighTarget) {
                if (updateValue <= 0) {
                    return;
                }

                //If it wasn't previously set or was below the target value...
                if (Stat.Value < Stat.TargetValue && updateValue >= Stat.TargetValue) {
                    // The single update is compared with the target, not a total: with target 5
                    // and stored 3, an update of 5 awards and stores 5, while a later 4 keeps 5
                    // silently.
                    DisplayAward();
                }

                //Set the value (and set it as the new max)
                this.Stat.IsInitialValueSet = true;
                this.Stat.Value = Math.Max(this.Stat.Value, updateValue);
            }
            else if (this.Stat.StatType == AchievementStatType.LowTarget) {
                if (updateValue < 0) {
                    return;
                }

                // The first value is stored as given, because the constructor's 0 is not a real
                // result and would win every later Math.Min.
                if (!Stat.IsInitialValueSet) {
                    Stat.IsInitialValueSet = true;
                    
                    //If it's already less than the target
                    if(updateValue <= Stat.TargetValue) {
                        DisplayAward();
                    }
                    Stat.Value = updateValue;
                }
                //If it was previously over the target and the new value is below or at the threshold...
                else {
                    // Example with DoesntCount, target 45: a first update of 50 stores 50
                    // silently; 40 then drops from above to 45 or less and awards; a later 30
                    // stores 30 silently.
                    if (Stat.Value > Stat.TargetValue && updateValue <= Stat.TargetValue) {
                        DisplayAward();
                    }

                    Stat.Value = Math.Min(this.Stat.Value, updateValue);
                }
            }
            else {
                throw new Exception("Unknown Stat Type found in UpdateStat() call");
            }
        }

        /// <summary>
        /// Writes both fields as given, with no range check and no award, even when the result
        /// meets the target.
        /// </summary>
        public void SetStatWithoutNotification(int value, bool isInitialValueSet)
        {
            Stat.Value = value;
            Stat.IsInitialValueSet = isInitialValueSet;
        }

        public void DisplayAward()
        {
            GameControllerScript gc = GameControllerScript.GetInstance();
            // Anything not in Objectives is treated as a commendation, whose text reads Gifter's
            // DisplayName.
            DialogStatement award = IsBusinessObjective ? GenerateBusinessObjectiveAward() : GenerateCommendationAward();

            gc.textController.textView.AddDialog(award);
        }

        private DialogStatement GenerateBusinessObjectiveAward()
        {
            return new DialogStatement(Character.Objective, DialogResponseType.PlayerInput, null, String.Format("<b>Business Objective Fulfilled: {0}</b>\n{1}", Title, Description));
        }

        private DialogStatement GenerateCommendationAward()
        {
            // Argument 0 is the gifter's name and 1 the title, which is why the placeholders
            // appear out of order.
            return new DialogStatement(Character.Commendation, DialogResponseType.PlayerInput, null, String.Format("<b>Contratulations! You have been awarded the '{1}' commendation by {0}</b>.\nTo view your commendations, open the Career Progress Report in the Language Arts menus.", Gifter.DisplayName, Title));
        }
        #endregion

        public override string ToString()
        {
            return Title;
        }
    }

    /// <summary>
    /// Mutable progress record for one achievement, visible only within the assembly; the
    /// parameterless constructor gives a Boolean stat with target 1.
    /// </summary>
    class AchievementStat
    {
        internal AchievementStat()
        {
            this.IsInitialValueSet = false;
            this.Value = 0;
            this.StatType = AchievementStatType.Boolean;
            this.TargetValue = 1;
        }

        internal AchievementStat(int targetValue, AchievementStatType statType)
        {
            this.IsInitialValueSet = false;
            this.Value = 0;
            this.StatType = statType;
            this.TargetValue = targetValue;
        }

        internal bool IsInitialValueSet {
            get;
            set;
        }
        internal int Value {
            get;
            set;
        }
        internal AchievementStatType StatType {
            get;
            set;
        }
        internal int TargetValue
        {
            get;
            set;
        }
    }
}
