/*
 * Runs the game's flow. It loads a saved game at start, enters and leaves levels, handles each
 * line the player types, reacts when the solution player ends a run, and unlocks levels and
 * achievements. All game state lives in the GameData object held in Data; this controller changes
 * it and then asks the grid, rules, text, level-select and view scripts to refresh. Start hooks
 * the input field and loads file data; StartGame then restores a save (except on WebGL) and shows
 * either a greeting with level select or the first level's intro. A save is the JSON of
 * SerializableGameData, written as one string through a BinaryFormatter whose binder accepts only
 * that type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.GameModel.Levels;
using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;
using UnityEngine;
using UnityEngine.UI;

namespace MINELIX.LanguageArts
{
    /// <summary>
    /// Unity component that connects the player's text input, the level-select screen and the
    /// puzzle editor to the shared GameData. Other scripts reach it through GetInstance, and
    /// CommandHandler through the reference that Start stores in it.
    /// </summary>
    public class GameControllerScript : MonoBehaviour
    {
        #region MonoBehaviour References

        /// <summary>
        /// Input field whose onEndEdit event is wired to HandleUserTextInput in Start. It is
        /// emptied as soon as text is accepted, and ShowUserInputResponse selects and reactivates
        /// it so the player can keep typing.
        /// </summary>
        public InputField textInput;

        /// <summary>
        /// Scene components this controller drives. Every method here reaches them directly and
        /// never checks them for null.
        /// </summary>
        public GridControllerScript gridController;
        public LevelSelectControllerScript levelSelectController;
        public MenuControllerScript menuController;
        public RulesControllerScript rulesController;
        public TextControllerScript textController;

        /// <summary>
        /// Switches between the splash screen, the level-select UI and the level display UI.
        /// </summary>
        public GameViewScript gameView;

        /// <summary>
        /// Set by the ~LargerFont command and cleared by ~SmallerFont. Nothing in this class reads
        /// it.
        /// </summary>
        public bool DebugIncreaseFont;

        #endregion MonoBehaviour References

        #region Fields

        /// <summary>
        /// Starts false and becomes true after StartLevelEditorInternal has waited one frame. It is
        /// never reset, so only the first editor start in this component's lifetime pays that
        /// one-frame delay.
        /// </summary>
        private bool firstGridResizeComplete;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Data points at the shared GameData instance, so every method here and every other script
        /// using GameData.GetInstance work on the same state. The formatter gets its binder here,
        /// before SaveGameData or LoadSavedGame can use it.
        /// </summary>
        private GameControllerScript()
        {
            this.Data = GameData.GetInstance();
            this.Formatter = new BinaryFormatter();
            this.Formatter.Binder = new SavedGameBinder();
        }

        #endregion Constructors

        #region Properties

        #region Initialized Properties

        /// <summary>
        /// The shared game state: level groups, current and selected level, current solution, game
        /// state, player name and trivia. Methods here change it in place.
        /// </summary>
        internal GameData Data { get; set; }
        internal bool IsHelpEnabled { get; set; }

        #endregion Initialized Properties

        #region Uninitialized Properties

        /// <summary>
        /// Writes and reads the save file. Because of the binder set in the constructor, it can
        /// only deserialize a string.
        /// </summary>
        private BinaryFormatter Formatter { get; set; }

        #endregion Uninitialized Properties

        #endregion Properties

        #region Methods

        /// <summary>
        /// FindObjectOfType returns the first active loaded GameControllerScript, or null if there
        /// is none in the scene.
        /// </summary>
        public static GameControllerScript GetInstance()
        {
            return FindObjectOfType<GameControllerScript>();
        }

        /// <summary>
        /// Entry point after the splash screen. A save file decides between a returning greeting
        /// with level select and the first level's intro dialog.
        /// </summary>
        internal void StartGame()
        {
            bool hasActivity = false;
            if (Application.platform != RuntimePlatform.WebGLPlayer)
            {
                // LoadSavedGame returns true only when a save file exists. On WebGL no save is
                // read, so hasActivity stays false and the game always opens with the intro.
                hasActivity = this.LoadSavedGame();
            }

            // Required place to set initial game state prior to starting text and showing level UI.
            this.Data.CurrentGameState = GameState.InLevelSelectDialog;
            // Until the player picks something in level select, the current level is the first
            // level of the first group. This is the level whose intro StartCurrentLevelIntroDialog
            // plays for a new game.
            this.Data.CurrentLevel = this.Data.AllLevels[0].Levels[0];

            // The level select mechanism is used to determine the visibility of the various
            // gameplay options, so ensure that has been done prior to showing the UI.
            this.CheckForLevelUnlock();
            // The splash screen is hidden only after the unlock pass, so the first visible frame
            // already shows the right level-select options.
            this.gameView.HideSplashScreen();

            // The greeting follows how far the player has unlocked. If group 1 is hidden, the
            // receptionist speaks. If group 1 is visible but group 2 is hidden, the manager
            // speaks. If group 3 is visible, the president speaks. Otherwise the receptionist
            // speaks again with name placeholders. Example: groups 1 and 2 visible and group 3
            // hidden fall to the last branch. With exactly three groups, the third check fails
            // because of its Count > 3 test.
            if (hasActivity)
            {
                if (this.Data.AllLevels.Count < 2 || this.Data.AllLevels[1].IsVisibleInLevelSelect == false)
                {
                    DialogStatement ds = new DialogStatement(Character.Receptionist, DialogResponseType.Wait, null,
                        @"Oh, hello dear. Welcome back from your little break. They are waiting for you still in the orientation class.");
                    this.textController.ShowDialog(ds);
                }
                else if (this.Data.AllLevels.Count < 3 || this.Data.AllLevels[2].IsVisibleInLevelSelect == false)
                {
                    DialogStatement ds = new DialogStatement(Character.Manager, DialogResponseType.Wait, null,
                        @"There's never a better time than now to make a good impression. Work's waiting for you at your computer. Have at it.");
                    this.textController.ShowDialog(ds);
                }
                else if (this.Data.AllLevels.Count > 3 && this.Data.AllLevels[3].IsVisibleInLevelSelect)
                {
                    DialogStatement ds = new DialogStatement(Character.President, DialogResponseType.Wait, null,
                        @"What a fantastic day to solve new problems and shape the world's future. So nice to see my Senior Language Engineer back at work.");
                    this.textController.ShowDialog(ds);
                }
                else
                {
                    DialogStatement ds = new DialogStatement(Character.Receptionist, DialogResponseType.Wait, null,
                        @"{PlayerName}! So nice to see you up and at it again. {NPC:NE1} and {NPC:NE2} are already here and busy as ever. Have a great day, hun.");
                    this.textController.ShowDialog(ds);
                }
                // A returning player goes straight to level select. The state is set after the UI
                // is shown and updated.
                this.levelSelectController.ShowLevelSelectionUI();
                this.levelSelectController.UpdateLevelSelection();
                this.Data.CurrentGameState = GameState.InLevelSelect;
            }
            else
            {
                // With no save, the current level's intro dialog runs while the state is still
                // InLevelSelectDialog.
                this.textController.StartCurrentLevelIntroDialog();
            }
        }

        /// <summary>
        /// Called when a dialog moves forward. Only the statement that has the reference
        /// "ShowOrientationLevelSelect" does anything: it shows the level-select UI partway through
        /// that dialog. Every other reference is ignored.
        /// </summary>
        internal void NotifyDialogAdvance(DialogSession dialog)
        {
            string reference = dialog.Statements[dialog.CurrentIndex].Reference;
            if (reference == "ShowOrientationLevelSelect")
            {
                this.levelSelectController.ShowLevelSelectionUI();
            }
        }

        /// <summary>
        /// Sets or clears Data.SelectedLevel from the level-select UI. A null level clears the
        /// selection, and reselecting the current selection does nothing. A level that is not
        /// selectable throws instead of being accepted. The level-select view is refreshed only
        /// when the selection actually changes.
        /// </summary>
        internal void RequestLevelSelection(GameLevel level)
        {
            if (level == null)
            {
                this.Data.SelectedLevel = null;
                this.levelSelectController.UpdateLevelSelection();
                return;
            }

            if (this.Data.SelectedLevel == level)
            {
                return;
            }

            if (level.IsSelectableInLevelSelect == false)
            {
                throw new Exception(string.Format("Level {0} was selected despite not being available for selection", level.Name));
            }

            this.Data.SelectedLevel = level;
            this.levelSelectController.UpdateLevelSelection();
        }

        /// <summary>
        /// Runs as a coroutine so the editor setup can wait one frame before laying out the grid
        /// the first time.
        /// </summary>
        internal void StartLevelEditor(int solutionIndex)
        {
            this.StartCoroutine(this.StartLevelEditorInternal(solutionIndex));
        }

        /// <summary>
        /// The selected level becomes the current one and the selection is cleared. This is why
        /// StartLevelEditor must come after RequestLevelSelection, or the first check throws.
        /// </summary>
        private IEnumerator StartLevelEditorInternal(int solutionIndex)
        {
            if (this.Data.SelectedLevel == null)
            {
                throw new Exception("Tried to start level editor, but there was no selected level");
            }
            this.Data.CurrentLevel = this.Data.SelectedLevel;
            this.Data.SelectedLevel = null;
            this.Data.CurrentLevel.CurrentSolutionIndex = solutionIndex;
            // The playable grid is a new PuzzleGrid built from the current start grid, so runs do
            // not write to StartGrids.
            this.Data.CurrentLevel.ActiveGrid = new PuzzleGrid(this.Data.CurrentLevel.CurrentStartGrid);
            // CurrentSolution stays null until a run produces one. ReactToLevelCompletion throws
            // if it is called before then.
            this.Data.CurrentSolution = null;
            // solutionIndex picks one of the level's save slots. An empty slot gets the level's
            // default rules, and a filled slot has its stored rules imported.
            if (this.Data.CurrentLevel.SavedSolutions[solutionIndex] != null)
            {
                this.Data.CurrentLevel.ImportRules(this.Data.CurrentLevel.SavedSolutions[solutionIndex].SavedRules);
            }
            else
            {
                // We'll create a new one with default rules
                this.Data.CurrentLevel.CreateNewRules();
            }

            // The level display is shown before the grid is set up, because SetupCurrentLevelGrid
            // depends on that UI's layout size, as the comment below explains.
            this.gameView.ShowLevelDisplayUI();
            if (this.firstGridResizeComplete == false)
            {
                // For some reason, the first time this method is run after starting a game,
                // (only on WebGL) the RectTransform.rect value is not yet valid. Yielding once
                // appears to be enough to have the value correct. Subsequent times will not
                // exhibit this problem. Not even restarting a game will cause it to occur
                // again for some reason; only a full page reload.
                yield return null;
                this.firstGridResizeComplete = true;
            }
            // Dialog and input history from level select are cleared before the grid and rule
            // panels are built for the new level.
            this.textController.ClearDialog();
            this.textController.ClearPlayerInputHistory();
            this.gridController.SetupCurrentLevelGrid();
            this.rulesController.SetupCurrentLevelRules();
            // An unseen intro puts the game in InLevelIntro with the grid buttons in the
            // NotInPlayer state. Otherwise the game goes straight to InEditor and the computer
            // states the level's goal.
            if (this.Data.CurrentLevel.HasIntroBeenSeen == false)
            {
                this.Data.CurrentGameState = GameState.InLevelIntro;
                this.gridController.gridView.UpdateGridButtons(GridPlayerState.NotInPlayer);
                this.textController.StartDialogSession(this.Data.CurrentLevel.IntroDialog);
            }
            else
            {

                this.Data.CurrentGameState = GameState.InEditor;
                DialogStatement ds = new DialogStatement(Character.Computer, DialogResponseType.PlayerInput, null,
                    string.Format("The goal for this exercise: {0}", this.Data.CurrentLevel.Goal));
                this.textController.ShowDialog(ds);
            }
            yield break;
        }

        /// <summary>
        /// Saves the current rules into the active slot, creating a SolutionData if the slot is
        /// empty, writes the save file, and then brings back level select with its level and
        /// solution lists refreshed.
        /// </summary>
        internal void ExitLevelEditor()
        {
            this.textController.ClearDialog();
            if (this.Data.CurrentLevel.SavedSolutions[this.Data.CurrentLevel.CurrentSolutionIndex] == null)
            {
                this.Data.CurrentLevel.SavedSolutions[this.Data.CurrentLevel.CurrentSolutionIndex] = new SolutionData();
            }
            this.Data.CurrentLevel.SavedSolutions[this.Data.CurrentLevel.CurrentSolutionIndex].SavedRules = this.Data.CurrentLevel.Rules;
            this.SaveGameData();
            this.textController.ClearPlayerInputHistory();
            this.textController.textView.ShowWaitingUI();
            this.Data.CurrentGameState = GameState.InLevelSelect;
            this.gameView.ShowLevelSelectUI();
            this.levelSelectController.levelSelectView.UpdateAvailableLevels();
            this.levelSelectController.levelSelectView.UpdateSolutions();
        }

        /// <summary>
        /// The JSON is built on every platform, but a file is written only off WebGL.
        /// FileMode.Create replaces any earlier LanguageArts.dat, and the directory is created
        /// first if it is missing.
        /// </summary>
        internal void SaveGameData()
        {
            string json = this.GetGameDataJson(false);
            // Save game data out to a file
            if (Application.platform != RuntimePlatform.WebGLPlayer)
            {
                string dataPath = Application.persistentDataPath;
                string filePath = System.IO.Path.Combine(dataPath, "LanguageArts.dat");
                if (!System.IO.Directory.Exists(dataPath))
                {
                    System.IO.Directory.CreateDirectory(dataPath);
                }
                using (FileStream fs = File.Open(filePath, FileMode.Create))
                {
                    // The JSON text is written as one serialized string object. LoadSavedGame
                    // reads it back as exactly that.
                    this.Formatter.Serialize(fs, json);
                }
            }
        }

        /// <summary>
        /// Returns false as soon as there is no save file; in that case user-defined levels are not
        /// read either. If the file exists, .lvl files are loaded first, and any status message
        /// they produce is added to the text view. The stored string is then parsed as
        /// SerializableGameData and merged into Data. A deserialization or JSON failure is not
        /// caught here.
        /// </summary>
        internal bool LoadSavedGame()
        {
            string dataPath = Application.persistentDataPath;

            string filePath = System.IO.Path.Combine(dataPath, "LanguageArts.dat");
            if (File.Exists(filePath) == false)
            {
                return false;
            }

            // We may have user defined levels that were read in from disk, but not stored in the
            // saved game file. This sets things up for this before the data is loaded.
            var levelDialog = this.LoadUserDefinedLevels();
            if (levelDialog != null)
            {
                this.textController.textView.AddDialog(levelDialog);
            }

            using (FileStream fs = File.Open(filePath, FileMode.Open))
            {
                // Deserialize only succeeds when the stream holds a string, because
                // SavedGameBinder throws SerializationException for any other type name.
                string json = (string)this.Formatter.Deserialize(fs);
                SerializableGameData serializableData = JsonUtility.FromJson<SerializableGameData>(json);
                serializableData.Merge(this.Data);
            }
            return true;
        }

        /// <summary>
        /// Scans the top level of persistentDataPath for files whose extension is exactly ".lvl"
        /// and appends each parsed level to group 5. It stops at the first parse error, the first
        /// duplicate name, or when group 5 already holds 8 levels. Levels added before a stop are
        /// kept. It returns the error statement, a success statement with the total, or null when
        /// group 5 is empty. The caller only runs it after File.Exists has succeeded in that same
        /// directory.
        /// </summary>
        internal DialogStatement LoadUserDefinedLevels()
        {
            string dataPath = Application.persistentDataPath;
            DirectoryInfo dataDi = new DirectoryInfo(dataPath);
            FileInfo[] files = dataDi.GetFiles();
            // The statement starts with the Error speaker and no text. Each exit fills in the
            // text, and only the success path switches the speaker to Computer.
            DialogStatement ds = new DialogStatement(Character.Error, DialogResponseType.ClickAdvance, null, null);
            UserLevelParser parser = new UserLevelParser();
            int parsedCount = 0;

            foreach (FileInfo file in files)
            {
                if (file.Extension != ".lvl")
                {
                    continue;
                }
                UserDefinedLevel udl = null;
                try
                {
                    // Level ids are "UserDefined_" followed by the count of levels parsed so far
                    // in this call: "UserDefined_0", then "UserDefined_1", and so on.
                    udl = parser.Parse(file.FullName, file.Name, "UserDefined_" + parsedCount.ToString());
                }
                catch (UserLevelParseException e)
                {
                    ds.Text = string.Format("There was a problem reading user defined level in file {0}:\n{1}", file.Name, e.Message);
                    return ds;
                }
                if (udl == null)
                {
                    throw new Exception("UserLevelParser.Parse() returned a null object without throwing an exception");
                }
                // Names are compared with the levels already in group 5, including ones added
                // earlier in this same scan. The first clash ends the whole scan.
                foreach (GameLevel level in this.Data.AllLevels[5].Levels)
                {
                    if (level.Name == udl.Name)
                    {
                        ds.Text = string.Format("The user defined level with name '{0}' already exists. Halting reads of user defined levels.", level.Name);
                        return ds;
                    }
                }
                // The cap is checked after parsing and after the name check. With 8 levels
                // present, a ninth file is still parsed and name-checked before this message ends
                // the scan.
                if (this.Data.AllLevels[5].Levels.Count >= 8)
                {
                    ds.Text = "A maximum of 8 user defined levels is allowed. Halting further reads of user defined levels.";
                    return ds;
                }
                this.Data.AllLevels[5].Levels.Add(udl);
                parsedCount++;
            }
            // The total counts every level in group 5, not just those added in this call.
            int totalLoaded = this.Data.AllLevels[5].Levels.Count;
            if (totalLoaded > 0)
            {
                ds.Speaker = Character.Computer;
                ds.Text = string.Format("Successfully read all user defined levels. Total: {0}", totalLoaded);
                return ds;
            }
            return null;
        }

        /// <summary>
        /// Wraps Data in SerializableGameData and turns it into JSON with Unity's JsonUtility.
        /// prettyPrint only adds whitespace.
        /// </summary>
        private string GetGameDataJson(bool prettyPrint)
        {
            SerializableGameData serializableData = new SerializableGameData(this.Data);
            return JsonUtility.ToJson(serializableData, prettyPrint);
        }

        /// <summary>
        /// Called when the solution player stops with CurrentSolution set. A loop or a cycle with
        /// no change counts a failed run and shows a red error. A result that is neither of these
        /// and not solved throws. When the level has several start grids, the rules must also solve
        /// every other grid. Only after that are achievements, best results, the saved slot, the
        /// evaluation report, unlocks, the success count and the save file updated, and then the
        /// outro starts if there is one.
        /// </summary>
        internal void ReactToLevelCompletion()
        {
            if (this.Data.CurrentSolution == null)
            {
                throw new Exception("No CurrentSolution present when calling ReactToLevelCompletion()");
            }

            if (this.Data.CurrentSolution.IsRepeating == true)
            {
                this.Data.CurrentLevel.Stats.FailureRuns++;
                DialogStatement ds = new DialogStatement(Character.Error, DialogResponseType.PlayerInput, null,
                    "<color=red>The current grid layout was seen earlier in this solution, indicating a loop. Halting the execution of the player. Please Stop the player and try a new solution.</color>");
                this.textController.ShowDialog(ds);
                return;
            }

            if (this.Data.CurrentSolution.IsNotAdvancing == true)
            {
                this.Data.CurrentLevel.Stats.FailureRuns++;
                DialogStatement ds = new DialogStatement(Character.Error, DialogResponseType.PlayerInput, null,
                    "<color=red>No change occurred on the last cycle. Halting the execution of the player. Please Stop the player and try a new solution.</color>");
                this.textController.ShowDialog(ds);
                return;
            }

            if (this.Data.CurrentSolution.IsSolved == false)
            {
                throw new Exception("ReactToLevelCompletion() called with a solution that is neither repeating nor solved");
            }

            // With several start layouts, the same rules are replayed on each other layout.
            // Meanwhile the grid buttons show CheckingAllSolutions.
            if (this.Data.CurrentLevel.StartGrids.Count > 1)
            {

                // Start to run this solution on all other start grids.
                this.gridController.PlayerState = GridPlayerState.CheckingAllSolutions;
                this.gridController.gridView.UpdateGridButtons(this.gridController.PlayerState);
                int index = this.CheckSolutionOnAllLevels();
                if (index >= 0)
                {
                    this.Data.CurrentLevel.Stats.FailureRuns++;
                    // It failed to solve one of the grid layouts
                    string line = string.Format("<color=red>While the rules created a proper solution for {0}/{1}, " +
                        "they did not solve {2}/{1}.</color>", this.Data.CurrentLevel.CurrentStartGridIndex + 1, this.Data.CurrentLevel.StartGrids.Count, index + 1);
                    DialogStatement ds = new DialogStatement(Character.Error, DialogResponseType.PlayerInput, null, line);
                    this.textController.ShowDialog(ds);
                    this.gridController.PlayerState = GridPlayerState.Completed;
                    this.gridController.gridView.UpdateGridButtons(this.gridController.PlayerState);
                    return;
                }
                else
                {
                    this.gridController.PlayerState = GridPlayerState.Completed;
                    this.gridController.gridView.UpdateGridButtons(this.gridController.PlayerState);
                }
            }
            // Achievements are checked while CurrentSolution still holds the run's totals. After a
            // multi-grid replay, those totals are the worst values across all grids.
            this.CheckForLevelSolvedAchievements();

            // A negative best value means nothing has been recorded yet. Each of the three
            // measures is kept on its own, so they can come from different runs. Example: best is
            // 5 rules and 40 cycles, and a new run has 6 rules and 30 cycles; the best becomes 5
            // rules and 30 cycles.
            if (this.Data.CurrentLevel.BestSolution.Rules < 0 || this.Data.CurrentLevel.BestSolution.Rules > this.Data.CurrentSolution.Rules)
            {
                this.Data.CurrentLevel.BestSolution.Rules = this.Data.CurrentSolution.Rules;
            }
            if (this.Data.CurrentLevel.BestSolution.Cycles < 0 || this.Data.CurrentLevel.BestSolution.Cycles > this.Data.CurrentSolution.Cycles)
            {
                this.Data.CurrentLevel.BestSolution.Cycles = this.Data.CurrentSolution.Cycles;
            }
            if (this.Data.CurrentLevel.BestSolution.Steps < 0 || this.Data.CurrentLevel.BestSolution.Steps > this.Data.CurrentSolution.Steps)
            {
                this.Data.CurrentLevel.BestSolution.Steps = this.Data.CurrentSolution.Steps;
            }
            // The winning rules are attached to the solution, and that solution replaces whatever
            // was in the active slot.
            this.Data.CurrentSolution.SavedRules = this.Data.CurrentLevel.Rules;
            this.Data.CurrentLevel.SavedSolutions[this.Data.CurrentLevel.CurrentSolutionIndex] = this.Data.CurrentSolution;
            this.CheckForEvaluationReport();
            this.CheckForLevelUnlock();
            this.Data.CurrentLevel.Stats.SuccessfulRuns++;
            this.SaveGameData();

            DialogStatement dialog = new DialogStatement(Character.Computer, DialogResponseType.PlayerInput, null,
                string.Format("Congratulations. You have found a solution.\nTotal Rules: {0}, Total Cycles: {1}, Total Steps: {2}",
                this.Data.CurrentSolution.Rules, this.Data.CurrentSolution.Cycles, this.Data.CurrentSolution.Steps));
            this.textController.ShowDialog(dialog);
            // The outro starts only if it has not been seen and has at least one statement. It
            // puts the game in InLevelOutro and disables the player buttons.
            if (this.Data.CurrentLevel.HasOutroBeenSeen == false
                && this.Data.CurrentLevel.OutroDialog != null
                && this.Data.CurrentLevel.OutroDialog.Statements != null
                && this.Data.CurrentLevel.OutroDialog.Statements.Count > 0)
            {
                this.Data.CurrentGameState = GameState.InLevelOutro;
                this.gridController.gridView.UpdateGridButtons(GridPlayerState.NotInPlayer);
                this.textController.StartDialogSession(this.Data.CurrentLevel.OutroDialog);
            }
        }

        /// <summary>
        /// Builds the evaluation report only when the current level is the last level of group 3
        /// and Data.EvaluationReport is null or empty.
        /// </summary>
        private void CheckForEvaluationReport()
        {
            // If this is the last level, they have not yet read the evaluation report, generate it
            if (this.Data.CurrentLevel == this.Data.AllLevels[3].Levels[this.Data.AllLevels[3].Levels.Count - 1]
                && string.IsNullOrEmpty(this.Data.EvaluationReport))
            {
                this.GenerateEvaluationReport();
            }
        }

        /// <summary>
        /// The first if/else chain awards at most one level-specific achievement, matched by level
        /// identity: the last orientation level, group 3's fourth level, group 3's third level,
        /// then an optional story level, a puzzle, or a user-defined level. The AllPuzzles and
        /// NeverSolution checks after the chain run for every solved level. The indexes used assume
        /// group 3 has at least four levels.
        /// </summary>
        private void CheckForLevelSolvedAchievements()
        {
            if (this.Data.CurrentLevel == this.Data.AllLevels[0].Levels[this.Data.AllLevels[0].Levels.Count - 1])
            {
                Achievement.Orientation.UpdateStat(1);
            }
            else if (this.Data.CurrentLevel == this.Data.AllLevels[3].Levels[3])
            {
                // The fourth level of "Work"
                Achievement.AllWork.UpdateStat(1);
            }
            else if (this.Data.CurrentLevel == this.Data.AllLevels[3].Levels[2])
            {
                // The third level of "Work"
                Achievement.DoesntCount.UpdateStat(this.Data.CurrentSolution.Cycles);
            }
            else if (this.Data.CurrentLevel.IsOptionalStoryLevel && Achievement.Overtime.IsUnlocked == false)
            {
                // Track optional work for the "Overtime" achievement. 
                bool overtimeComplete = true;
                // The current level is skipped, so it counts as solved. Overtime is awarded only
                // when no other optional story level in any group is still unsolved.
                foreach (GameLevelGroup group in this.Data.AllLevels)
                {
                    foreach (GameLevel level in group.Levels)
                    {
                        if (level == this.Data.CurrentLevel)
                        {
                            continue;
                        }
                        if (level.IsOptionalStoryLevel && level.HasBeenSolved == false)
                        {
                            overtimeComplete = false;
                            break;
                        }
                        if (overtimeComplete == false)
                        {
                            break;
                        }
                    }
                }
                if (overtimeComplete)
                {
                    Achievement.Overtime.UpdateStat(1);
                }
            }
            else if (this.Data.AllLevels[4].Levels.Contains(this.Data.CurrentLevel))
            {
                // A puzzle
                Achievement.FirstPuzzle.UpdateStat(1);
            }
            else if (this.Data.AllLevels[5].Levels.Contains(this.Data.CurrentLevel) && Achievement.FirstCommunity.IsUnlocked == false)
            {
                // A user defined level
                Achievement.FirstCommunity.UpdateStat(1);
            }
            // This runs whatever kind of level was just solved. The current level counts as
            // solved, so the achievement is awarded once every other puzzle in group 4 has been
            // solved.
            if (Achievement.AllPuzzles.IsUnlocked == false)
            {
                // Track puzzles for the "All Puzzles!" achievement
                bool allPuzzlesComplete = true;
                foreach (GameLevel level in this.Data.AllLevels[4].Levels)
                {
                    if (level == this.Data.CurrentLevel)
                    {
                        continue;
                    }
                    if (level.HasBeenSolved == false)
                    {
                        allPuzzlesComplete = false;
                        break;
                    }
                }
                if (allPuzzlesComplete)
                {
                    Achievement.AllPuzzles.UpdateStat(1);
                }
            }
            // UpdateStat(1) is called once for each rule with a Never condition, in any rule set
            // of the level. Two such rules give two calls.
            foreach (RuleSet ruleSet in this.Data.CurrentLevel.Rules.Values)
            {
                foreach (Rule rule in ruleSet.Rules)
                {
                    if (rule.HasNeverCondition)
                    {
                        Achievement.NeverSolution.UpdateStat(1);
                    }
                }
            }
        }

        /// <summary>
        /// Replays the current rules from every start grid except the one the player just solved.
        /// It returns the index of the first grid that repeats a state or runs out of cycles, or -1
        /// when all of them are solved. For each solved grid, CurrentSolution's cycles and steps
        /// are raised to that grid's values, so the result reports the worst case.
        /// </summary>
        private int CheckSolutionOnAllLevels()
        {
            // The cycle cap for each grid. The loop allows Cycles to reach 10001, and the check
            // after the loop treats anything of 10000 or more as unsolved.
            const int MAX_STEPS_PER_LEVEL = 10000;

            // Run the rules again, starting with each of the other initial grids.

            // A list of all grids that we passed so far.
            List<string> passedGrids = new List<string>();
            // Kept in step with passedGrids. When color is enabled, index i holds the color layout
            // from the same cycle as passedGrids[i], so both can be compared together.
            List<string> passedColorGrids = new List<string>();

            int levelIndex = 0;

            // For every level, solve it with the rules created
            foreach (PuzzleGrid startGrid in this.Data.CurrentLevel.StartGrids)
            {
                // Skip the one we are already familiar with
                if (levelIndex == this.Data.CurrentLevel.CurrentStartGridIndex)
                {
                    // The skipped grid still advances levelIndex, so the returned value always
                    // matches a position in StartGrids.
                    levelIndex++;
                    continue;
                }

                // The state history is per grid. A layout seen while testing one start grid does
                // not count as a repeat for the next.
                passedGrids.Clear();
                passedColorGrids.Clear();

                PuzzleGrid workCopy = new PuzzleGrid(startGrid);

                // Continue the same way like it would be done with a normal grid with one exception:
                // If we reach an already known grid setup we abort
                // the evaluation with an error message.

                passedGrids.Add(workCopy.ToString());
                if (workCopy.IsColorEnabled == true)
                {
                    passedColorGrids.Add(workCopy.ToColorString());
                }

                // A fresh tally for this grid. Only the rule count is taken from the player's
                // solution.
                SolutionData workSolution = new SolutionData(0, 0, 0);
                workSolution.Rules = this.Data.CurrentSolution.Rules;
                while (workSolution.Cycles <= MAX_STEPS_PER_LEVEL)
                {
                    // Each cycle counts the steps, advances the cycle, finds each occupant's
                    // action from the level's rules, and then runs them all. This is the same
                    // sequence as a normal run.
                    workSolution.Steps += workCopy.CountSteps(this.Data.CurrentLevel);
                    workSolution.Cycles++;

                    workCopy.FindActiveActions(this.Data.CurrentLevel);

                    workCopy.RunAllOccupantActions();

                    if (this.Data.CurrentLevel.IsSolved(this.Data, startGrid, workCopy) == true)
                    {
                        // We are done, this rule set is a new solution.
                        // Save the worst result of all possible grid setups counted as final solution result.
                        this.Data.CurrentSolution.Cycles = Math.Max(workSolution.Cycles, this.Data.CurrentSolution.Cycles);
                        this.Data.CurrentSolution.Steps = Math.Max(workSolution.Steps, this.Data.CurrentSolution.Steps);
                        // The counters are zeroed on success so that the cap check after the loop
                        // cannot mistake a solve near 10000 cycles for a timeout.
                        workSolution.Cycles = 0;
                        workSolution.Steps = 0;
                        break;
                    }

                    // To not run the same steps many times, determine if the grid has
                    // been seen before.
                    string currentGridState = workCopy.ToString();

                    if (workCopy.IsColorEnabled == true)
                    {
                        string currentColorGridState = workCopy.ToColorString();
                        // With color enabled, a state repeats only when both the layout string and
                        // the color string match the same earlier cycle.
                        for (int i = 0; i < passedGrids.Count; i++)
                        {
                            if (String.Equals(passedGrids[i], currentGridState) && String.Equals(passedColorGrids[i], currentColorGridState))
                            {
                                // return a legitimate error code other than -1 to allow the caller to display a meaningful error
                                return levelIndex;
                            }
                        }
                        passedColorGrids.Add(currentColorGridState);
                    }
                    else if (passedGrids.Contains(currentGridState))
                    {
                        // return a legitimate error code other than -1 to allow the caller to display a meaningful error
                        return levelIndex;
                    }
                    passedGrids.Add(currentGridState);
                }

                // Test if the work solution died because it reached the maximum turn limit
                if (workSolution.Cycles >= MAX_STEPS_PER_LEVEL)
                {
                    // We have not solved it, this rule set is no solution.
                    // return a legitimate error code other than -1 to allow the caller to display a meaningful error
                    return levelIndex;
                }

                levelIndex++;
            }

            // No error found
            return -1;
        }

        /// <summary>
        /// Rebuilds visibility and selectability for the groups in a fixed order, stopping at the
        /// first group that still has an unsolved required level. Group 0 unlocks one level at a
        /// time. Once it is done, user levels in group 5 all open together, then group 1 unlocks
        /// one at a time. After group 1, groups 2 and 4 become visible with the puzzles that do not
        /// use color, and group 2 unlocks one at a time. After group 2, group 3 unlocks one at a
        /// time and every puzzle opens.
        /// </summary>
        internal void CheckForLevelUnlock()
        {
            bool incompleteGroupFound = this.UnlockOneAtATime(this.Data.AllLevels[0].Levels);
            if (incompleteGroupFound)
            {
                return;
            }

            // User defined levels are unlocked as a group, because
            // that is how they are presented in the select UI.
            if (this.Data.AllLevels[5].Levels.Count > 0)
            {
                this.Data.AllLevels[5].IsVisibleInLevelSelect = true;
                foreach (var level in this.Data.AllLevels[5].Levels)
                {
                    level.IsVisibleInLevelSelect = true;
                    level.IsSelectableInLevelSelect = true;
                }
            }

            this.Data.AllLevels[1].IsVisibleInLevelSelect = true;
            incompleteGroupFound = this.UnlockOneAtATime(this.Data.AllLevels[1].Levels);
            if (incompleteGroupFound)
            {
                return;
            }
            this.Data.AllLevels[2].IsVisibleInLevelSelect = true;
            this.Data.AllLevels[4].IsVisibleInLevelSelect = true;

            foreach (var level in this.Data.AllLevels[4].Levels)
            {
                if (level.IsColorEnabled == false)
                {
                    level.IsVisibleInLevelSelect = true;
                    level.IsSelectableInLevelSelect = true;
                }
            }

            incompleteGroupFound = this.UnlockOneAtATime(this.Data.AllLevels[2].Levels);
            if (incompleteGroupFound)
            {
                return;
            }

            this.Data.AllLevels[3].IsVisibleInLevelSelect = true;
            // This result is ignored, so color puzzles and the optional-level display open as soon
            // as group 2 is finished, whatever the progress in group 3.
            this.UnlockOneAtATime(this.Data.AllLevels[3].Levels);

            foreach (var level in this.Data.AllLevels[4].Levels)
            {
                level.IsVisibleInLevelSelect = true;
                level.IsSelectableInLevelSelect = true;
            }
            this.levelSelectController.levelSelectView.UpdateOptionalLevelDisplay();
        }

        /// <summary>
        /// Levels that are only dialog are skipped and their flags are left alone. Every other
        /// level becomes visible. Solved levels and the first unsolved level are selectable; later
        /// levels are visible but locked. Example: A solved, B unsolved, C unsolved makes A and B
        /// selectable, locks C, and returns true. The list must not be empty, because the last
        /// element is read.
        /// </summary>
        private bool UnlockOneAtATime(List<GameLevel> groupLevels)
        {
            bool foundIncompleteLevel = false;

            foreach (GameLevel l in groupLevels)
            {
                if (l.IsDialogOnly == true)
                {
                    continue;
                }
                l.IsVisibleInLevelSelect = true;
                if (foundIncompleteLevel)
                {
                    l.IsSelectableInLevelSelect = false;
                    continue;
                }

                if (l.HasBeenSolved == false)
                {
                    foundIncompleteLevel = true;
                    l.IsSelectableInLevelSelect = true;
                }
                else
                {
                    l.IsSelectableInLevelSelect = true;
                }
            }

            // We have completed a group if the last level is selectable and it is an optional story level
            GameLevel last = groupLevels[groupLevels.Count - 1];
            // An optional story level at the end that is already selectable does not hold back the
            // next group, even if it is unsolved.
            if (last.IsSelectableInLevelSelect == true && last.IsOptionalStoryLevel == true)
            {
                return false;
            }
            return foundIncompleteLevel;
        }

        /// <summary>
        /// Handles one line of player input, in this order: stop a running player, the level's own
        /// text handler, dialog advance, global and level commands, rule-set switches, the "N."
        /// replacement prefix, trivia, debug commands, and finally parsing the text as a rule.
        /// Every path that returns ends handling of that line.
        /// </summary>
        internal void HandleUserTextInput(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            this.textInput.text = string.Empty;
            text = text.Trim();
            // The trimmed text is recorded, and the InputEntered count is raised, even if the line
            // is later rejected or turns out to be only whitespace.
            this.textController.AddToPlayerInputHistory(text);
            if (this.Data.CurrentLevel != null)
            {
                this.Data.CurrentLevel.Stats.InputEntered++;
            }

            // If in an editor and the player is not in the editing state (such as 'running',
            // 'testing', 'completed', etc), then stop the player prior to handling the player
            // input. Most commands are acceptible to allow some level of control over the player
            // to get it reset prior to evaluating the command in question. Because game level
            // specific commands are allowed above as well, this should not break any game level.
            // Note that commands in the game are usually prefixed with '!'.
            if (this.Data.CurrentGameState == GameState.InEditor && this.gridController.PlayerState != GridPlayerState.Editing)
            {
                // While the player shows a completed run, "exit" and debug commands starting with
                // "~" leave it alone so the finished state stays on screen. Any other input to a
                // player that is not editing stops it first.
                bool shouldNotStopPlayer = false;
                if (this.gridController.PlayerState == GridPlayerState.Completed && 
                    (string.Equals(text, "exit", StringComparison.OrdinalIgnoreCase)
                    || text.StartsWith("~")))
                {
                    shouldNotStopPlayer = true;
                }
                if (shouldNotStopPlayer == false)
                {
                    this.gridController.StopPlayer();
                    DialogStatement ds = new DialogStatement(Character.Computer, DialogResponseType.PlayerInput, null,
                    string.Format("Stopping the solution player before accepting any new commands or rules.", text));
                    this.textController.ShowDialog(ds);
                }
            }

            if (this.Data.CurrentLevel != null)
            {
                // The level may consume the input itself. A non-null statement from it ends all
                // further handling.
                DialogStatement ds = this.Data.CurrentLevel.HandleUserTextInput(this.textController.CurrentDialogSession, text);
                if (ds != null)
                {
                    this.textController.ShowDialog(ds);
                    return;
                }
            }

            // During an intro, outro or level-select dialog, any input the level did not consume
            // only moves the dialog forward.
            if (this.Data.CurrentGameState == GameState.InLevelIntro || this.Data.CurrentGameState == GameState.InLevelOutro || this.Data.CurrentGameState == GameState.InLevelSelectDialog)
            {
                this.textController.AdvanceDialog();
                return;
            }

            this.textInput.text = string.Empty;

            // Splits on spaces and tabs and drops empty pieces. Input that was only whitespace
            // leaves no tokens and is ignored here.
            string[] tokens = text.Split(GameControllerScript.splitSeparators, StringSplitOptions.RemoveEmptyEntries);
            if (tokens.Length < 1)
            {
                return;
            }
            // Global command names are matched case-insensitively against the first token. When a
            // command does not match, the level's own command names are tried. A level command
            // that returns a statement ends handling, but one that returns null lets the scan go
            // on.
            foreach (var command in CommandHandler.AllCommands)
            {
                if (string.Equals(tokens[0], command.Name, StringComparison.OrdinalIgnoreCase))
                {
                    // Every token after the first becomes an argument. Example: "cmd a b" passes
                    // ["a", "b"] along with the full text.
                    string[] commandArgs = new string[tokens.Length - 1];
                    for (int i = 0; i < commandArgs.Length; i++)
                    {
                        commandArgs[i] = tokens[i + 1];
                    }
                    DialogStatement ds = CommandHandler.GetInstance().ProcessCommand(text, command, commandArgs);
                    if (ds != null)
                    {
                        this.textController.ShowDialog(ds);
                    }
                    return;
                }
                else if (this.Data.CurrentLevel != null && this.Data.CurrentLevel.LevelCommands != null)
                {
                    foreach (string levelCommand in this.Data.CurrentLevel.LevelCommands)
                    {
                        if (string.Equals(tokens[0], levelCommand, StringComparison.OrdinalIgnoreCase))
                        {
                            DialogStatement ds = this.Data.CurrentLevel.HandleLevelCommand(tokens);
                            if (ds != null)
                            {
                                this.textController.ShowDialog(ds);
                                return;
                            }
                        }
                    }
                }
            }

            // A first token ending in ':' switches the rule set being edited, and any later tokens
            // are ignored. "ALL:" is accepted in any case. Otherwise exactly one character before
            // ':' is required, which is checked as typed and then stored in upper case. Example:
            // "b:" switches to rule set "B".
            if (tokens[0].EndsWith(":"))
            {
                if (tokens[0].ToUpperInvariant() == "ALL:")
                {
                    this.rulesController.SetEditableRuleSet("ALL", false, false);
                    this.ShowUserInputResponse(text, "Now editing the Rule Set for all characters.");
                    return;
                }

                // A lone ':' has no rule set name before it.
                if (tokens[0].Length == 1)
                {
                    this.ShowUserInputError(text, "When requesting to switch or create rule sets, you need to provide a rule set name before the ':'");
                    return;
                }
                if (tokens[0].Length > 2)
                {
                    this.ShowUserInputError(text, "When requesting to switch or create rule sets, please use 'ALL' or a valid single character.");
                    return;
                }
                char targetCharacter = tokens[0][0];
                if (RuleSet.IsLegalRuleSetName(targetCharacter.ToString()) == false)
                {
                    this.ShowUserInputError(text, string.Format("The character '{0}' is not a valid option for creating a rule set.", targetCharacter));
                    return;
                }
                this.rulesController.SetEditableRuleSet(char.ToUpperInvariant(tokens[0][0]).ToString(), true, false);
                this.ShowUserInputResponse(text, string.Format("Switching active rule set to '{0}'.", this.rulesController.rulesView.DisplayRuleSet.AppliesTo));
                return;
            }

            int ruleIndex = -1;
            // The text after the first space is used when there is a replacement prefix. With no
            // space, IndexOf gives -1, so the whole text is kept. Example: "2. IF X" gives "IF X".
            string containedText = text.Substring(text.IndexOf(' ') + 1);
            // "N." at the start replaces rule N of the shown rule set. N must be an integer from 1
            // up to the current rule count, and the set must be modifiable. Example: "3." with 5
            // rules gives ruleIndex 2.
            if (tokens[0].EndsWith("."))
            {
                string indexString = tokens[0].Substring(0, tokens[0].Length - 1);
                int ruleNumber = -1;
                if (string.IsNullOrEmpty(indexString))
                {
                    this.ShowUserInputError(text, string.Format("Replacing a rule in the rule set requires a numeric index before '.'"));
                    return;
                }
                if (int.TryParse(indexString, out ruleNumber) == false)
                {
                    this.ShowUserInputError(text, string.Format("Replacing a rule in the rule set requires a numeric index, instead '{0}' was found.", indexString));
                    return;
                }
                if (ruleNumber < 1)
                {
                    this.ShowUserInputError(text, string.Format("Replacing a rule in the rule set cannot be done with an index less than 1."));
                    return;
                }
                if (this.rulesController.rulesView.DisplayRuleSet.Rules.Count == 0)
                {
                    this.ShowUserInputError(text, string.Format("It is not possible to replace a rule in a rule set that is currently empty."));
                    return;
                }
                if (ruleNumber > this.rulesController.rulesView.DisplayRuleSet.Rules.Count)
                {
                    this.ShowUserInputError(text, string.Format("Replacing a rule in the rule set must be done against an existing rule. The largest index value currently allowed is {0}.", this.rulesController.rulesView.DisplayRuleSet.Rules.Count));
                    return;
                }
                if (this.Data.CurrentLevel.IsModifiableRuleSet(this.rulesController.rulesView.DisplayRuleSet) == false)
                {
                    this.ShowUserInputError(text, string.Format("Changes to the {0} rule set are not allowed.", this.rulesController.rulesView.DisplayRuleSet.AppliesTo));
                    return;
                }
                ruleIndex = ruleNumber - 1;
            }

            // The trivia keywords are found anywhere in the line, in any case. They take priority
            // over rule parsing, even with a replacement prefix.
            if (text.ToUpperInvariant().Contains("VOGON") || text.ToUpperInvariant().Contains("POETRY"))
            {
                Achievement.TriviaTotal.UpdateStat(1);
                DialogStatement ds = new DialogStatement(Character.NewEmployee1, DialogResponseType.PlayerInput, null, this.Data.Trivia.GetNextVogonPoetryLine());

                this.textController.ShowDialog(ds);
                return;
            }
            int year;
            // A single token can be a trivia year from 1973 to 1992, a "~" debug command, or
            // ~ChangeName:. Any other single token, or a name that fails the checks, falls through
            // to rule parsing.
            if (tokens.Length == 1)
            {
                year = -1;
                if (int.TryParse(tokens[0], out year))
                {
                    if (year >= 1973 && year <= 1992)
                    {
                        Achievement.TriviaTotal.UpdateStat(1);
                        DialogStatement ds = new DialogStatement(Character.NewEmployee1, DialogResponseType.PlayerInput, null, null);
                        this.GenerateTriviaDialogText(ds, year);
                        this.textController.ShowDialog(ds);
                        return;
                    }
                }
                if (tokens[0].StartsWith("~"))
                {
                    switch (tokens[0])
                    { 
                        case "~EnableAllLevels":
                            this.DebugEnableAllLevels();
                            return;
                        case "~ClearAllColors":
                            this.DebugClearAllColors();
                            return;
                        case "~ClearCycles":
                            this.DebugClearCycles();
                            return;
                        case "~RegenerateEvaluationReport":
                            this.DebugRegenerateEvaluationReport();
                            return;
                        case "~OneOff":
                            this.DebugOneOff();
                            return;
                        case "~LargerFont":
                            this.DebugIncreaseFont = true;
                            return;
                        case "~SmallerFont":
                            this.DebugIncreaseFont = false;
                            return;
                    }
                    if (tokens[0].StartsWith("~ChangeName:"))
                    {

                        // The text was split on spaces, so the name taken here never contains one.
                        // It must be 1 to 12 letters, and it is saved right away.
                        string newName = tokens[0].Substring("~ChangeName:".Length); // Remove the prefix
                        // Validate the name, the only allowed characters are spaces and upper or lower case alphabetic characters.
                        bool onlyValidChars = newName.Length > 0 && newName.Length <= 12;
                        foreach (char c in newName)
                        {
                            if (c != ' ' && Char.IsLetter(c) == false)
                            {
                                onlyValidChars = false;
                            }
                        }
                        if (onlyValidChars)
                        {
                            this.Data.PlayerName = newName;
                            this.SaveGameData();
                            return;
                        }
                    }
                }
            }
            // After a replacement prefix, only the rule text that follows is parsed. The rule is
            // always upper-cased before it is tokenized.
            string ruleText = ruleIndex >= 0 ? containedText : text;
            ruleText = ruleText.ToUpperInvariant();

            RuleTokenizer rulesTokenizer = new RuleTokenizer(ruleText);
            Rule rule = new Rule();

            try
            {
                // A syntax error throws RuleParsingException, which is turned into the caret
                // message below. Nothing has been changed at that point.
                rule.ParseRule(rulesTokenizer);

                // This repeats the modifiable check for new rules, because only replacements
                // passed it earlier.
                if (this.Data.CurrentLevel.IsModifiableRuleSet(this.rulesController.rulesView.DisplayRuleSet) == false)
                {
                    this.ShowUserInputError(text, string.Format("Changes to the {0} rule set are not allowed.", this.rulesController.rulesView.DisplayRuleSet.AppliesTo));
                    return;
                }

                if (this.Data.CurrentLevel.AcceptsRule(rule, this.rulesController.rulesView.DisplayRuleSet) == false)
                {
                    string message = this.Data.CurrentLevel.GetRuleRejectionMessage(rule, this.rulesController.rulesView.DisplayRuleSet);
                    this.ShowUserInputError(text, string.Format("The entered rule was blocked: {0}", string.IsNullOrEmpty(message) ? "No reason provided" : message));
                    return;
                }


                // A color condition or COLOR action is refused while color is globally
                // unavailable. The message then says the action is unknown or the condition cannot
                // be read. Next, both the level and its active grid must support color.
                if (rule.HasColorCondition || rule.Action.ActionType == PawnActionType.Color)
                {
                    if (this.Data.IsColorCommandAvailable == false)
                    {
                        if (rule.Action.ActionType == PawnActionType.Color)
                        {
                            this.ShowUserInputError(text, string.Format("Entered a rule with an unknown action: {0}", "COLOR"));
                        }
                        else
                        {
                            this.ShowUserInputError(text, string.Format("Unable to interpret the rule condition"));
                        }
                        return;
                    }

                    if (this.Data.CurrentLevel != null)
                    {
                        if (this.Data.CurrentLevel.IsColorEnabled == false || this.Data.CurrentLevel.ActiveGrid.IsColorEnabled == false)
                        {
                            this.ShowUserInputError(text, string.Format("Entered a rule with color, but color is not supported on this level"));
                            return;
                        }
                    }
                }

                // These counts rise only after the rule has passed every check.
                this.Data.CurrentLevel.Stats.RulesAdded++;
                this.Data.CurrentLevel.Stats.AddIfLargestRule(text);

                bool isAReplacement = ruleIndex >= 0;
                if (isAReplacement)
                {
                    this.Data.CurrentLevel.Stats.RulesModified++;
                    this.rulesController.rulesView.DisplayRuleSet.Rules[ruleIndex] = rule;
                    this.rulesController.rulesView.UpdateRulesDisplay();
                    this.ShowUserInputResponse(text, string.Format("Replaced rule {0} of rule set '{1}'.", (ruleIndex + 1).ToString(), this.rulesController.rulesView.DisplayRuleSet.AppliesTo));
                }
                else
                {
                    this.rulesController.rulesView.DisplayRuleSet.Rules.Add(rule);
                    this.rulesController.rulesView.UpdateRulesDisplay();
                    // Argument {0} is not used. The index shown is the new rule count, which is
                    // the 1-based position of the added rule. Example: adding to a set of 3 rules
                    // reports index 4.
                    this.ShowUserInputResponse(text, string.Format("New rule added to rule set '{1}' at index {2}.", text, this.rulesController.rulesView.DisplayRuleSet.AppliesTo, this.rulesController.rulesView.DisplayRuleSet.Rules.Count.ToString()));
                }
            }
            catch (RuleParsingException rpe)
            {
                // Example: "2. IF X" has ruleText "IF X", so the offset is 7 - 4 = 3. An error at
                // index 1 gives 2 + 1 + 3 = 6 spaces before the caret.
                StringBuilder rpeMessage = new StringBuilder();
                rpeMessage.Append("  ");
                // The caret is shifted two more spaces than rpe.Index, and past the "N. " prefix of
                // a replacement, which lines it up under the rule as it appears after the "> " prefix.
                for (int i = 0; i < rpe.Index + (text.Length - ruleText.Length); i++)
                {
                    rpeMessage.Append(' ');
                }
                rpeMessage.AppendLine("^");
                rpeMessage.Append("Error processing new rule: ");
                rpeMessage.Append(rpe.Message);
                this.ShowUserInputError(text, rpeMessage.ToString());
                return;
            }

        }

        /// <summary>
        /// Loads a TextAsset through Unity's Resources.Load and returns its text. The name is a
        /// path relative to a Resources folder, without the file extension.
        /// </summary>
        public string ReadResourcesTextFile(string resourceName)
        {
            var textAsset = Resources.Load<TextAsset>(resourceName);
            return textAsset.text;
        }

        /// <summary>
        /// Random.Next(0, 99) gives 0 to 98, so the rank shown runs from 1 to 99. The same index
        /// selects the baby names, song title and artist in the lists for that year. Example: place
        /// 4 is shown as "#5" and reads entry 4 of each list. A new Random is created for each
        /// call.
        /// </summary>
        private void GenerateTriviaDialogText(DialogStatement dialog, int year)
        {
            System.Random r = new System.Random();
            int place = r.Next(0, 99);
            dialog.Text = string.Format(
@"Oh, {0}. Let's go with {1}. The #{1} boy and girl baby names were {2} and {3}. Coming in at #{1} on the billboard charts was {4} by {5}.",
                year, place + 1, this.Data.Trivia.BabyNames[year].BoyNames[place], this.Data.Trivia.BabyNames[year].GirlNames[place], this.Data.Trivia.Songs[year].Titles[place], this.Data.Trivia.Songs[year].Artists[place]);
        }

        /// <summary>
        /// Echoes the input after "&gt; " and puts the response on a new line. Errors use the Error
        /// speaker and red text. Afterwards the input field gets focus back for the next entry.
        /// </summary>
        private void ShowUserInputResponse(string inputText, string response, bool isError)
        {
            Character speakerId = isError ? Character.Error : Character.Computer;
            DialogStatement ds = new DialogStatement(speakerId, DialogResponseType.PlayerInput, null,
                string.Format("> {0}\n{1}", inputText, response));
            if (isError)
            {
                ds.Text = string.Format("> {0}\n<color=red>{1}</color>", inputText, response);
            }
            this.textController.ShowDialog(ds);
            this.textInput.Select();
            this.textInput.ActivateInputField();
        }

        /// <summary>
        /// Builds the report from the game data and the "Evaluation" text resource.
        /// </summary>
        private void GenerateEvaluationReport()
        {
            var textAsset = Resources.Load<TextAsset>("Evaluation");
            EvaluationReport report = new EvaluationReport(this.Data, textAsset.text);
            report.GenerateReport();
        }

        private void ShowUserInputResponse(string input, string response)
        {
            this.ShowUserInputResponse(input, response, false);
        }

        /// <summary>
        /// Counts a parse error and records the input with Stats.AddIfLargestError, but only when a
        /// level is current, before showing the red response.
        /// </summary>
        private void ShowUserInputError(string input, string response)
        {
            if (this.Data.CurrentLevel != null)
            {
                this.Data.CurrentLevel.Stats.ParseErrors++;
                this.Data.CurrentLevel.Stats.AddIfLargestError(input);
            }
            this.ShowUserInputResponse(input, response, true);
        }

        #region Debug Only methods, available by prefixing commands with '~'

        /// <summary>
        /// Makes every group and level visible and selectable, whatever progress has been made. The
        /// next CheckForLevelUnlock call recalculates these flags.
        /// </summary>
        private void DebugEnableAllLevels()
        {
            // Only used for debugging now.
            // Invoke with this command: ~EnableAllLevels

            foreach (GameLevelGroup group in this.Data.AllLevels)
            {
                group.IsVisibleInLevelSelect = true;
                foreach (GameLevel level in group.Levels)
                {
                    level.IsVisibleInLevelSelect = true;
                    level.IsSelectableInLevelSelect = true;
                }
            }
            this.levelSelectController.levelSelectView.UpdateAvailableLevels();
        }

        /// <summary>
        /// Does nothing unless a level with an active grid is current. Otherwise it clears the
        /// grid's colors and refreshes the view.
        /// </summary>
        private void DebugClearAllColors()
        {
            // Invoke with this command: ~ClearAllColors

            if (this.Data.CurrentLevel == null || this.Data.CurrentLevel.ActiveGrid == null)
            {
                return;
            }
            this.Data.CurrentLevel.ActiveGrid.ClearAllColors();
            this.gridController.gridView.UpdateColors();
        }

        private void DebugClearCycles()
        {
            // Used primarily to hide the cycle count
            // Invoke with this command: ~ClearCycles

            this.gridController.gridView.cyclesText.text = "--";
        }

        /// <summary>
        /// Rebuilds the report even if one exists, then writes the save file.
        /// </summary>
        private void DebugRegenerateEvaluationReport()
        {
            // Invoke with this command: ~RegenerateEvaluationReport

            this.GenerateEvaluationReport();
            this.SaveGameData();
        }

        /// <summary>
        /// Makes group 2's fourth level the current level and runs the achievement checks for it.
        /// CurrentLevel stays changed afterwards.
        /// </summary>
        private void DebugOneOff()
        {
            // Useful for running one-off limited code when needed.
            // Invoke with this command: ~OneOff

            this.Data.CurrentLevel = this.Data.AllLevels[2].Levels[3];
            this.CheckForLevelSolvedAchievements();
        }
        #endregion Debug Only methods, available by prefixing commands with '~'

        #endregion Methods

        #region MonoBehaviour Messages

        // Use this for initialization
        private void Start()
        {
            // CommandHandler gets its back-reference to this controller before any input can reach
            // ProcessCommand.
            CommandHandler commandHandler = CommandHandler.GetInstance();
            commandHandler.GameController = this;
            // Unity's onEndEdit fires when editing ends, either on submit or when the field loses
            // focus, and passes the field's text.
            this.textInput.onEndEdit.AddListener(this.HandleUserTextInput);
            // The state stays SplashScreen until StartGame sets it. LoadFileData loads the game's
            // data files into the shared GameData.
            this.Data.CurrentGameState = GameState.SplashScreen;
            this.Data.LoadFileData();
        }

        /// <summary>
        /// The separators used to split player input into tokens. Runs of them give no empty
        /// tokens, because of RemoveEmptyEntries.
        /// </summary>
        private static char[] splitSeparators = new char[] { ' ', '\t' };
        #endregion MonoBehaviour Messages

        // The saved game file only ever holds a single string.
        private sealed class SavedGameBinder : SerializationBinder
        {
            /// <summary>
            /// Only the full name of System.String is accepted, and the assembly name is ignored.
            /// Any other type in the stream makes Deserialize fail with a SerializationException.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(string).FullName)
                {
                    return typeof(string);
                }
                throw new SerializationException(string.Format("Unexpected type '{0}' in saved game data", typeName));
            }
        }
    }
}
