/*
 * Draws one dropdown item and passes its release to the menu controller. The controller's
 * IsEnabled decides whether hovering highlights the item and whether its text is drawn black or
 * gray when it is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MINELIX.LanguageArts.Scripts
{
    public class MenuItemScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        private GameControllerScript GameController { get; set; }

        private Image PanelImage { get; set; }

        private Text MenuText { get; set; }

        /// <summary>
        /// ItemName is the label's current text, read each time it is accessed.
        /// </summary>
        internal string ItemName => this.MenuText.text;

        public void OnPointerEnter(PointerEventData ev)
        {
            if (GameController.menuController.IsEnabled(this))
            {
                PanelImage.color = Color.black;
                MenuText.color = Color.white;
            }
        }

        public void OnPointerExit(PointerEventData ev)
        {
            if (GameController.menuController.IsEnabled(this))
            {
                PanelImage.color = Color.white;
                MenuText.color = Color.black;
            }
        }

        public void OnPointerDown(PointerEventData ev)
        {
        }

        /// <summary>
        /// On release it invokes the item, resets its own highlight through OnPointerExit (which
        /// ignores its argument), and clears the hovered menu.
        /// </summary>
        public void OnPointerUp(PointerEventData ev)
        {
            GameController.menuController.InvokeMenuItem(this);
            OnPointerExit(null);
            GameController.menuController.menuView.HoveredMenu = null;
        }

        /// <summary>
        /// Unity runs Awake before OnEnable, so MenuText and GameController are already set here.
        /// </summary>
        private void OnEnable()
        {
            // Disabled items are drawn gray, and the hover handlers leave them untouched.
            MenuText.color = GameController.menuController.IsEnabled(this) ? Color.black : Color.gray;
        }

        private void Awake()
        {
            GameController = FindObjectOfType<GameControllerScript>();
            // The label is taken from the last child, unlike the header, which uses the first
            // child.
            MenuText = transform.GetChild(transform.childCount - 1).GetComponent<Text>();
            PanelImage = GetComponent<Image>();
        }
    }
}
