/*
 * Builds and refreshes the level select screen from GameData. UpdateAvailableLevels destroys the
 * labels from the previous build, then creates one header for each visible level group and one
 * label for each visible level, placing them in one of two column panels. Each level label is
 * recorded in a map, so a later selection change can rewrite its text in place without a rebuild.
 * Selection changes go through UpdateForNewLevelSelection, which redraws the marker and check mark
 * on every mapped label and fills the solution slots for the selected level. Showing the screen
 * activates the solutions panel and rebuilds everything, while hiding it only deactivates that
 * panel.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.Scripts;


namespace MINELIX.LanguageArts
{
    public class LevelSelectViewScript : MonoBehaviour
    {
        private LevelSelectControllerScript LevelSelectController { get; set; }
        /// <summary>
        /// Maps each level shown in the list to its label, so selection refreshes can change text
        /// in place. It is emptied and refilled on every rebuild.
        /// </summary>
        private Dictionary<GameLevel, Text> LevelSelectionMap { get; set; }
        /// <summary>
        /// Headers created by the last rebuild, kept so the next rebuild can destroy them.
        /// </summary>
        private List<Text> LevelGroupTexts { get; set; }
        private GameData Data { get; set; }

        public GameControllerScript gameController;
        public GameObject availableLevelsPanel;
        public GameObject solutionsPanel;
        public Text levelSelectHeaderPrefab;
        public Text levelSelectPrefab;
        public Text levelSelectUnavailablePrefab;
        public Text optionalLevelText;
        public List<Button> solutionButtons;
        public List<Text> ruleCountTexts;
        public List<Text> cycleCountTexts;
        public List<Text> stepCountTexts;
        public Text bestRulesText;
        public Text bestCyclesText;
        public Text bestStepsText;

        public LevelSelectViewScript()
        {
            this.Data = GameData.GetInstance();
            this.LevelSelectionMap = new Dictionary<GameLevel, Text>();
            this.LevelGroupTexts = new List<Text>();
        }

        internal void ShowLevelSelectionUI()
        {            
            this.solutionsPanel.SetActive(true);
            UpdateAvailableLevels();
            UpdateSolutions();
        }
        
        internal void HideLevelSelectionUI()
        {
            this.solutionsPanel.SetActive(false);
        }

        internal void UpdateAvailableLevels()
        {
            // Destroys every header and level label recorded by the previous build and empties
            // both collections, so labels are not duplicated across rebuilds.
            RemoveLevelSelectionUI(this.availableLevelsPanel.transform.GetChild(0));
            RemoveLevelSelectionUI(this.availableLevelsPanel.transform.GetChild(1));

            // levelGroupIndex counts every group, hidden ones included, so a group's column
            // depends on its position in AllLevels. Each column keeps its own sibling counter.
            var levelGroupIndex = -1;
            var valuesColumnIndex = 0;
            var storiesColumnIndex = 0;

            foreach (var levelGroup in this.Data.AllLevels)
            {
                levelGroupIndex++;

                if (!levelGroup.IsVisibleInLevelSelect)
                {
                    continue;
                }

                // Groups at positions 0 to 3 go to the first child panel and all later groups go
                // to the second. For example, the group at index 4 lands in the second column even
                // when earlier groups were hidden.
                var inValuesColumn = levelGroupIndex <= 3;
                var selectedPanelTransform = inValuesColumn ? this.availableLevelsPanel.transform.GetChild(0) : this.availableLevelsPanel.transform.GetChild(1);

                var levelHeaderText = Instantiate(levelSelectHeaderPrefab, selectedPanelTransform);
                levelHeaderText.gameObject.SetActive(true);
                levelHeaderText.text = levelGroup.Name;
                // Sibling indexes come from the column's running counter, which keeps a header and
                // its levels in order. A first group with two shown levels puts its header at 0
                // and its levels at 1 and 2, and the next header in that column goes at 3.
                levelHeaderText.transform.SetSiblingIndex(inValuesColumn ? valuesColumnIndex++ : storiesColumnIndex++);
                LevelGroupTexts.Add(levelHeaderText);

                foreach (var level in levelGroup.Levels)
                {
                    // Dialog-only and hidden levels get no label and stay out of
                    // LevelSelectionMap, so selection refreshes never touch them.
                    if (level.IsDialogOnly || !level.IsVisibleInLevelSelect) 
                    {
                        continue;
                    }

                    // Levels that can't be picked yet use the separate unavailable prefab. They
                    // are still mapped, so their marker and check mark are refreshed like the
                    // others.
                    var levelText = level.IsSelectableInLevelSelect ?
                        Instantiate(levelSelectPrefab, selectedPanelTransform) :
                        Instantiate(levelSelectUnavailablePrefab, selectedPanelTransform);
                    levelText.gameObject.SetActive(true);
                    levelText.text = GetLevelSelectDisplayText(level, false);
                    levelText.transform.SetSiblingIndex(inValuesColumn ? valuesColumnIndex++ : storiesColumnIndex++);
                    levelText.GetComponent<LevelSelectionTextScript>().Level = level;

                    this.LevelSelectionMap[level] = levelText;
                }
            }

            // The labels were first drawn as unselected, so this applies the current selection
            // marker and fills the solution data.
            UpdateForNewLevelSelection();
        }

        internal void UpdateForNewLevelSelection()
        {
            UpdateLevelSelectionUI();
            UpdateSolutions();
        }

        /// <summary>
        /// Recomputes the text of every mapped label against GameData.SelectedLevel. A label is
        /// only reassigned when its text differs, so unchanged labels are left alone.
        /// </summary>
        private void UpdateLevelSelectionUI()
        {
            var gameData = GameData.GetInstance();
            foreach (var level in this.LevelSelectionMap.Keys)
            {
                var newText = GetLevelSelectDisplayText(level, gameData.SelectedLevel == level);
                var textToUpdate = this.LevelSelectionMap[level];
                if (textToUpdate.text != newText)
                {
                    textToUpdate.text = newText;
                }
            }
        }

        /// <summary>
        /// Produces Unity rich text: a bold green marker for the selected level, or two spaces
        /// otherwise, then the name, then " *" for optional story levels and a green check for
        /// solved ones. For example, a selected, solved, optional level named Intro gives
        /// "&lt;b&gt;&lt;color=green&gt;&gt;&lt;/color&gt;&lt;/b&gt; Intro *
        /// &lt;color=green&gt;√&lt;/color&gt;".
        /// </summary>
        private string GetLevelSelectDisplayText(GameLevel level, bool isCurrentSelection)
        {
            var sb = new StringBuilder();
            sb.Append(isCurrentSelection ? "<b><color=green>></color></b> " : "  ");
            sb.Append(level.Name);
            if (level.IsOptionalStoryLevel)
            {
                sb.Append(" *");
            }
            if (level.HasBeenSolved)
            {
                sb.Append(" <color=green>√</color>");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Fills the solution slot rows and the best-result texts for the selected level.
        /// ruleCountTexts, cycleCountTexts and stepCountTexts use the same slot index as
        /// solutionButtons, so each list needs at least as many entries as there are buttons.
        /// </summary>
        internal void UpdateSolutions()
        {
            var gameData = GameData.GetInstance();
            var currentLevel = gameData.SelectedLevel;

            var unknownText = "--";

            // With no level selected, every slot button is disabled and every count shows the "--"
            // placeholder.
            if (currentLevel == null)
            {
                for (int solutionIndex = 0; solutionIndex < this.solutionButtons.Count; solutionIndex++)
                {
                    this.solutionButtons[solutionIndex].enabled = false;
                    this.solutionButtons[solutionIndex].GetComponentInChildren<Text>().text = "Create";
                    this.ruleCountTexts[solutionIndex].text = unknownText;
                    this.cycleCountTexts[solutionIndex].text = unknownText;
                    this.stepCountTexts[solutionIndex].text = unknownText;
                }

                this.bestCyclesText.text = unknownText;
                this.bestRulesText.text = unknownText;
                this.bestStepsText.text = unknownText;
            }
            else
            {
                for (int solutionIndex = 0; solutionIndex < this.solutionButtons.Count; solutionIndex++)
                {
                    this.solutionButtons[solutionIndex].enabled = true;
                    // The length check covers levels that have fewer saved solution slots than
                    // there are buttons. Those extra slots show "Create", the same as empty ones.
                    if (currentLevel.SavedSolutions.Length > solutionIndex && currentLevel.SavedSolutions[solutionIndex] != null)
                    {
                        this.solutionButtons[solutionIndex].GetComponentInChildren<Text>().text = "Load";
                        // A saved but unsolved solution shows "Load" with placeholder counts,
                        // because its numbers are only shown once IsSolved is true.
                        this.ruleCountTexts[solutionIndex].text = currentLevel.SavedSolutions[solutionIndex].IsSolved ? currentLevel.SavedSolutions[solutionIndex].Rules.ToString() : unknownText;
                        this.cycleCountTexts[solutionIndex].text = currentLevel.SavedSolutions[solutionIndex].IsSolved ? currentLevel.SavedSolutions[solutionIndex].Cycles.ToString() : unknownText;
                        this.stepCountTexts[solutionIndex].text = currentLevel.SavedSolutions[solutionIndex].IsSolved ? currentLevel.SavedSolutions[solutionIndex].Steps.ToString() : unknownText;
                    }
                    else
                    {
                        this.solutionButtons[solutionIndex].GetComponentInChildren<Text>().text = "Create";
                        this.ruleCountTexts[solutionIndex].text = unknownText;
                        this.cycleCountTexts[solutionIndex].text = unknownText;
                        this.stepCountTexts[solutionIndex].text = unknownText;
                    }
                }

                // A negative best value is read as no result yet and shown as the placeholder.
                // Zero counts as a real value and is shown as 0.
                this.bestRulesText.text = currentLevel.BestSolution.Rules >= 0 ? currentLevel.BestSolution.Rules.ToString() : unknownText;
                this.bestCyclesText.text = currentLevel.BestSolution.Cycles >= 0 ? currentLevel.BestSolution.Cycles.ToString() : unknownText;
                this.bestStepsText.text = currentLevel.BestSolution.Steps >= 0 ? currentLevel.BestSolution.Steps.ToString() : unknownText;
            }
        }

        /// <summary>
        /// Shows the optional level note only when at least one optional story level is selectable.
        /// Both loops stop at the first match.
        /// </summary>
        internal void UpdateOptionalLevelDisplay()
        {
            var anySelectableOptionalLevels = false;
            foreach (var levelGroup in this.Data.AllLevels)
            {
                foreach (var level in levelGroup.Levels)
                {
                    if (level.IsSelectableInLevelSelect && level.IsOptionalStoryLevel)
                    {
                        anySelectableOptionalLevels = true;
                        break;
                    }
                }

                if (anySelectableOptionalLevels) break;
            }

            this.optionalLevelText.gameObject.SetActive(anySelectableOptionalLevels);
        }

        /// <summary>
        /// Destroys every recorded header and level label and empties both collections. Each label
        /// is detached first because Destroy only takes effect at the end of the frame, and until
        /// then the label would still sit under its panel.
        /// </summary>
        private void RemoveLevelSelectionUI(Transform parentTransform)
        {
            foreach (var levelText in this.LevelGroupTexts)
            {
                levelText.transform.SetParent(null);
                Destroy(levelText.gameObject);
            }

            foreach (var levelText in this.LevelSelectionMap.Values)
            {
                levelText.transform.SetParent(null);
                Destroy(levelText.gameObject);
            }

            this.LevelGroupTexts.Clear();
            this.LevelSelectionMap.Clear();
        }

        void Start()
        {
            // Resolves the controller in Start, because Unity object lookups can't run from a
            // MonoBehaviour constructor.
            this.LevelSelectController = FindObjectOfType<LevelSelectControllerScript>();
        }
    }
}
