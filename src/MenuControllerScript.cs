/*
 * Drives the menu bar: it decides which menu items can be used in the current game state, carries
 * out a chosen item, and tracks which drop-down menu is open. Update reads the header or drop-down
 * under the pointer, as reported by MenuViewScript, and makes that menu the active one. Once the
 * pointer leaves both, DeactivateCurrentMenu closes the menu only after a short grace period.
 * InvokeMenuItem runs IsEnabled first, so each action can rely on the state that check requires,
 * such as a current level with rules for Copy and Paste.
 */
using System;
using UnityEngine;
using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.Scripts;

namespace MINELIX.LanguageArts
{
    public class MenuControllerScript : MonoBehaviour
    {
        public GameControllerScript gameController;
        public MenuViewScript menuView;

        /// <summary>
        /// None means no menu is open, and IsMenuActive and Update both rely on that value.
        /// </summary>
        internal MenuHeaderType ActiveMenuType { get; set; }
        /// <summary>
        /// Set to null by the "None" item, which then refreshes the labels menu.
        /// </summary>
        internal string SelectedLabel { get; set; }
        /// <summary>
        /// The time the pointer first left every menu and header, or DateTime.MinValue when no
        /// close is pending.
        /// </summary>
        private DateTime StartMenuClose { get; set; }
        /// <summary>
        /// The 250 ms grace period before a menu closes after the pointer leaves it.
        /// </summary>
        private TimeSpan MenuCloseTime { get; set; }

        internal bool IsMenuActive
        {
            get { return this.ActiveMenuType != MenuHeaderType.None; }
        }

        public MenuControllerScript()
        {
            this.ActiveMenuType = MenuHeaderType.None;
            this.StartMenuClose = DateTime.MinValue;
            this.MenuCloseTime = new TimeSpan(0, 0, 0, 0, 250);
        }

        /// <summary>
        /// Returns whether an item can be used now. Items not named in these checks are always
        /// enabled. The named ones need GameData to exist and, depending on the item, a particular
        /// game state, a current level with rules, or a grid in editing mode.
        /// </summary>
        internal bool IsEnabled(MenuItemScript menuItem)
        {
            var data = this.gameController.Data;
            var itemName = menuItem.ItemName;
            if (itemName == "Help")
            {
                if (data == null || data.CurrentGameState != GameState.InEditor)
                    return false;
            }
            else if (itemName == "Save")
            {
                if (data == null)
                    return false;
                // Saving is allowed in the editor and on the level select screen, but only the
                // editor case also stores the current rules.
                if (data.CurrentGameState != GameState.InEditor && data.CurrentGameState != GameState.InLevelSelect)
                    return false;
            }
            else if (itemName == "Copy")
            {
                if (data == null || data.CurrentGameState == GameState.SplashScreen)
                    return false;
                if (data.CurrentLevel == null || data.CurrentLevel.Rules == null)
                    return false;
                if (this.gameController.Data.CurrentGameState != GameState.InEditor && this.gameController.Data.CurrentGameState != GameState.InLevelOutro)
                    return false;
            }
            else if (itemName == "Paste")
            {
                if (data == null || data.CurrentGameState == GameState.SplashScreen)
                    return false;
                if (this.gameController.Data.CurrentGameState != GameState.InEditor)
                    return false;
                if (this.gameController.Data.CurrentLevel == null || this.gameController.Data.CurrentLevel.Rules == null)
                    return false;
                if (this.gameController.gridController.PlayerState != GridPlayerState.Editing)
                    return false;
            }
            else if (itemName == "Career Progress...")
            {
                if (data == null || data.CurrentGameState == GameState.SplashScreen)
                    return false;
            }
            else if (itemName == "Personal Evaluation...")
            {
                if (data == null || data.CurrentGameState == GameState.SplashScreen)
                    return false;
                // AllLevels must hold at least four groups, and that group at least four levels,
                // or this indexing throws. The item stays disabled until that level has been
                // solved.
                if (!data.AllLevels[3].Levels[3].HasBeenSolved)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the action for an item only after re-checking IsEnabled, so a disabled item does
        /// nothing even if it is clicked.
        /// </summary>
        internal void InvokeMenuItem(MenuItemScript menuItem)
        {
            if (!IsEnabled(menuItem))
                return;

            var itemName = menuItem.ItemName;

            if (itemName == "Help")
            {
                var ds = CommandHandler.GetInstance().ProcessHelpMenuCommand();
                this.gameController.textController.ShowDialog(ds);
                return;
            }

            if (itemName == "Save")
            {
                var data = GameData.GetInstance();
                // In the editor, the live rules are written into the level's current save slot
                // before the whole game data is saved. On the level select screen, only the save
                // runs.
                if (data.CurrentGameState == GameState.InEditor)
                {
                    // SavedSolutions must have an entry at CurrentSolutionIndex. A null entry
                    // means that slot has never been saved, so its SolutionData is created here.
                    if (data.CurrentLevel.SavedSolutions[data.CurrentLevel.CurrentSolutionIndex] == null)
                    {
                        data.CurrentLevel.SavedSolutions[data.CurrentLevel.CurrentSolutionIndex] = new SolutionData();
                    }
                    data.CurrentLevel.SavedSolutions[data.CurrentLevel.CurrentSolutionIndex].SavedRules = data.CurrentLevel.Rules;
                }
                
                this.gameController.SaveGameData();
                return;
            }

            if (itemName == "Quit")
            {
                // Saves before Application.Quit, which has no effect when running inside the Unity
                // editor.
                this.gameController.SaveGameData();
                Application.Quit();
                return;
            }

            if (itemName == "None")
            {
                this.gameController.menuController.SelectedLabel = null;
                this.gameController.menuController.menuView.UpdateLabels();
                return;
            }

            if (itemName == "Copy")
            {
                var data = this.gameController.Data;
                // Puts the current level's rules on the system clipboard as the string from
                // GetFriendlyRulesString.
                GUIUtility.systemCopyBuffer = data.CurrentLevel.GetFriendlyRulesString();
                return;
            }

            if (itemName == "Paste")
            {
                var copyString = GUIUtility.systemCopyBuffer;
                // A non-null result is shown in an error dialog. In that case the paste count is
                // not raised and the rule set editor is not refreshed.
                var invalidRule = this.gameController.Data.CurrentLevel.UpdateRulesFromFriendlyString(copyString);
                if (invalidRule != null)
                {
                    var ds = new DialogStatement(Character.Error, DialogResponseType.PlayerInput, null, invalidRule);
                    this.gameController.textController.ShowDialog(ds);
                    return;
                }
                this.gameController.Data.CurrentLevel.Stats.PasteCount += 1;
                this.gameController.rulesController.SetEditableRuleSet("ALL", false, false);
                return;
            }

            // From here on the branches don't return early, but the item names are distinct, so at
            // most one of them runs. A window that is already open is left as it is, so its
            // version or memory text is only set when the window is opened.
            if (itemName == "About This Computer...")
            {
                if (this.menuView.aboutThisComputerWindow != null)
                {
                    if (!this.menuView.aboutThisComputerWindow.activeSelf)
                    {
                        this.menuView.aboutThisComputerWindow.SetActive(true);
                        this.menuView.versionText.text = string.Format("v {0}", GameData.VersionNumber);
                    }
                }
            }

            if (itemName == "Calculator")
            {
                if (this.menuView.calculatorWindow != null)
                {
                    if (!this.menuView.calculatorWindow.activeSelf)
                    {
                        this.menuView.calculatorWindow.SetActive(true);
                        this.menuView.calculatorMemoryText.text = "Calculator\t\t\t78K";
                    }
                }
            }

            if (itemName == "Career Progress...")
            {
                // Career Progress and Personal Evaluation each toggle their window. Opening one
                // closes the other, so at most one of the two is shown, and the opened window
                // refreshes its contents.
                if (this.menuView.achievementsWindow != null && GameData.GetInstance().CurrentGameState != GameState.SplashScreen)
                {
                    this.menuView.achievementsWindow.SetActive(!this.menuView.achievementsWindow.activeSelf);
                    if (this.menuView.achievementsWindow.activeSelf)
                    {
                        if (this.menuView.evaluationWindow != null)
                        {
                            this.menuView.evaluationWindow.gameObject.SetActive(false);
                        }
                        var scriptController = this.menuView.achievementsWindow.GetComponent<AchievementsWindowScript>();
                        scriptController.UpdateAchievementStatusView();
                    }
                }
            }

            if (itemName == "Personal Evaluation...")
            {
                if (this.menuView.evaluationWindow != null && GameData.GetInstance().CurrentGameState != GameState.SplashScreen)
                {
                    this.menuView.evaluationWindow.SetActive(!this.menuView.evaluationWindow.activeSelf);
                    if (this.menuView.evaluationWindow.activeSelf)
                    {
                        if (this.menuView.achievementsWindow != null)
                        {
                            this.menuView.achievementsWindow.gameObject.SetActive(false);
                        }
                        var scriptController = this.menuView.evaluationWindow.GetComponent<ProgressReportWindowScript>();
                        scriptController.UpdateReportText();
                    }
                }
            }

            if (itemName == "Toggle Font Size")
            {
                this.gameController.DebugIncreaseFont = !this.gameController.DebugIncreaseFont;
            }
        }

        /// <summary>
        /// Update calls this each frame while a menu is open and nothing is hovered. The first call
        /// records the time, and later calls close the menu once more than MenuCloseTime has
        /// passed. For example, if the pointer leaves at 0 ms, a call at 300 ms sets ActiveMenuType
        /// to None, while a call at 200 ms does not.
        /// </summary>
        private void DeactivateCurrentMenu()
        {
            if (this.StartMenuClose == DateTime.MinValue)
            {
                this.StartMenuClose = DateTime.UtcNow;
            }
            else if (this.menuView.HoveredMenu != null || this.menuView.HoveredMenuHeader != null)
            {
                this.StartMenuClose = DateTime.MinValue;
            }
            else if (DateTime.UtcNow - this.StartMenuClose > this.MenuCloseTime)
            {
                this.StartMenuClose = DateTime.MinValue;
                this.ActiveMenuType = MenuHeaderType.None;
            }
        }

        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            if (this.IsMenuActive)
            {
                if (this.menuView.HoveredMenu == null && this.menuView.HoveredMenuHeader == null)
                {
                    this.DeactivateCurrentMenu();
                }
                else
                {
                    // Any hover cancels a pending close, so a new countdown starts the next time
                    // the pointer leaves.
                    this.StartMenuClose = DateTime.MinValue;
                    var activeMenuType = MenuHeaderType.None;
                    // The hovered drop-down takes priority. A hovered header is only used when no
                    // drop-down is hovered, and hovering both at once is only logged.
                    if(this.menuView.HoveredMenu != null)
                    {
                        activeMenuType = this.menuView.HoveredMenu.MenuType;
                    }
                    if (this.menuView.HoveredMenuHeader != null)
                    {
                        if (activeMenuType != MenuHeaderType.None)
                        {
                            Debug.Log(string.Format("Menu hover over both a header and a menu is unexpected. Header: {0}, Menu: {1}", this.menuView.HoveredMenuHeader.menuType, this.menuView.HoveredMenu.MenuType));
                        }
                        else
                        {
                            activeMenuType = this.menuView.HoveredMenuHeader.menuType;
                        }
                    }
                    
                    // Hovering something whose type is None leaves the current menu open.
                    if (activeMenuType != MenuHeaderType.None)
                    {
                        this.ActiveMenuType = activeMenuType;
                    }
                }
            }
        }
    }
}
