/*
 * A thin controller that fetches the shared GameData instance when it is constructed and forwards
 * show, refresh and hide requests for the level select screen to the assigned
 * LevelSelectViewScript, which does the actual work.
 */
using UnityEngine;
using UnityEngine.UI;
using MINELIX.LanguageArts.GameModel;

namespace MINELIX.LanguageArts
{
    public class LevelSelectControllerScript : MonoBehaviour
    {
        public GameControllerScript gameController;
        public LevelSelectViewScript levelSelectView;

        internal GameData Data { get; set; }

        public LevelSelectControllerScript()
        {
            this.Data = GameData.GetInstance();
        }

        internal void ShowLevelSelectionUI()
        {
            this.levelSelectView.ShowLevelSelectionUI();
        }

        internal void UpdateLevelSelection()
        {
            this.levelSelectView.UpdateForNewLevelSelection();
        }

        internal void HideLevelSelectionUI()
        {
            this.levelSelectView.HideLevelSelectionUI();
        }
    }
}
