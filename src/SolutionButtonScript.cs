/*
 * Makes a button open the level editor for its solutionIndex when clicked. When help is enabled,
 * hovering shows a fixed help bubble.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MINELIX.LanguageArts
{
    public class SolutionButtonScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// The index goes as it stands to StartLevelEditor; it is not checked here.
        /// </summary>
        public int solutionIndex;

        private GameControllerScript gameController;

        private Button button;

        private void OnButtonClick()
        {
            this.gameController.StartLevelEditor(solutionIndex);
        }

        public void OnPointerEnter(PointerEventData ev)
        {
            if (gameController == null || !gameController.IsHelpEnabled)
            {
                return;
            }
            gameController.gameView.ShowHelpBubble(button.GetComponent<RectTransform>(), "Opens up the level editor.");
        }

        public void OnPointerExit(PointerEventData ev)
        {
            if (gameController == null || !gameController.gameView.IsShowingHelpBubble)
            {
                return;
            }
            gameController.gameView.HideHelpBubble();
        }

        /// <summary>
        /// Setup runs in Start, so pointer events that arrive before it find gameController null
        /// and return early. Clicks reach OnButtonClick only after the listener is added here.
        /// </summary>
        private void Start()
        {
            this.gameController = FindObjectOfType<GameControllerScript>();
            this.button = this.GetComponent<Button>();
            this.button.onClick.AddListener(OnButtonClick);
        }
    }
}
