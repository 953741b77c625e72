/*
 * Ties one menu-bar header to the menu controller. Pressing it makes its menuType the active menu,
 * and hovering records it as the hovered header. Every frame it draws itself inverted when it is
 * the active one and normal otherwise, and it shows or hides its dropdown to match. Several
 * headers share the controller's ActiveMenuType, so at most one header per type appears active.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MINELIX.LanguageArts.Scripts
{
    public class MenuHeaderScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        public MenuHeaderType menuType;

        public MenuScript menu; // may be left to null

        private GameControllerScript GameController { get; set; }

        private Image panelImage { get; set; }

        private Text menuText { get; set; }

        public void OnPointerDown(PointerEventData ev)
        {
            GameController.menuController.ActiveMenuType = menuType;
        }

        public void OnPointerEnter(PointerEventData ev)
        {
            GameController.menuController.menuView.HoveredMenuHeader = this;
        }

        public void OnPointerExit(PointerEventData ev)
        {
            // Clears the hover only if this header still holds it, so it does not wipe a hover
            // that another header has since claimed.
            if (GameController.menuController.menuView.HoveredMenuHeader == this)
            {
                GameController.menuController.menuView.HoveredMenuHeader = null;
            }
        }

        private void Awake()
        {
            GameController = FindObjectOfType<GameControllerScript>();
            panelImage = GetComponent<Image>();
            // The label Text is expected on the first child.
            menuText = transform.GetChild(0).GetComponent<Text>();
        }

        private void Update()
        {
            // Update reapplies the colours on every frame, so colour changes made elsewhere to
            // this panel or label are overwritten.
            if (GameController.menuController.ActiveMenuType == menuType)
            {
                panelImage.color = Color.black;
                // The OperatingSystem header keeps its text colour in both states; only its panel
                // colour changes.
                if (menuType != MenuHeaderType.OperatingSystem)
                {
                    menuText.color = Color.white;
                }
                // The activeSelf checks call SetActive only when the dropdown's state differs from
                // what the active type calls for.
                if (menu != null && !(menu.gameObject.activeSelf))
                {
                    menu.gameObject.SetActive(true);
                }
            }
            else
            {
                panelImage.color = Color.white;
                if (menuType != MenuHeaderType.OperatingSystem)
                {
                    menuText.color = Color.black;
                }
                if (menu != null && menu.gameObject.activeSelf)
                {
                    menu.gameObject.SetActive(false);
                }
            }
        }
    }
}
