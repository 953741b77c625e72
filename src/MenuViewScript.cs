/*
 * Holds the scene references for the menu bar: its five drop-down menus and the windows that menu
 * items open. It also holds the header and drop-down currently under the pointer, which
 * MenuControllerScript reads each frame to decide which menu stays open.
 */
using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace MINELIX.LanguageArts
{
    public class MenuViewScript : MonoBehaviour
    {
        public GameControllerScript gameController;

        public GameObject aboutThisComputerWindow;
        public GameObject calculatorWindow;
        public GameObject achievementsWindow;
        public GameObject evaluationWindow;

        public Text calculatorMemoryText;
        public Text versionText;

        public MenuScript osMenu;
        public MenuScript fileMenu;
        public MenuScript editMenu;
        public MenuScript labelsMenu;
        public MenuScript reportsMenu;

        internal MenuHeaderScript HoveredMenuHeader { get; set; }
        internal MenuScript HoveredMenu { get; set; }
        /// <summary>
        /// Filled in Awake from the serialized menu fields, which are not yet set when the
        /// constructor runs.
        /// </summary>
        internal MenuScript[] AllMenus;

        public MenuViewScript()
        {
            this.HoveredMenuHeader = null;
            this.HoveredMenu = null;
        }

        private void Awake()
        {
            this.AllMenus = new MenuScript[] { this.osMenu, this.fileMenu, this.editMenu, this.labelsMenu, this.reportsMenu };
        }

        /// <summary>
        /// Runs Update right away on each label item under the labels menu, so the labels show a
        /// changed selection without waiting for the next frame. GetComponentsInChildren skips
        /// inactive objects by default, so only active labels are updated.
        /// </summary>
        internal void UpdateLabels()
        {
            var allLabels = this.labelsMenu.GetComponentsInChildren<LabelMenuItemScript>();
            foreach (var label in allLabels)
            {
                label.Update();
            }
        }

        /// <summary>
        /// Maps a header type to its drop-down menu. None, and any value not listed, gives null.
        /// </summary>
        private MenuScript GetMenuOfType(MenuHeaderType headerType)
        {
            switch (headerType)
            {
                case MenuHeaderType.Edit:
                    return this.editMenu;
                case MenuHeaderType.File:
                    return this.fileMenu;
                case MenuHeaderType.Labels:
                    return this.labelsMenu;
                case MenuHeaderType.OperatingSystem:
                    return this.osMenu;
                case MenuHeaderType.Reports:
                    return this.reportsMenu;
                case MenuHeaderType.None:
                default:
                    return null;
            }
        }
    }
}
