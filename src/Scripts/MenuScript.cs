/*
 * Reports pointer hover over a dropdown panel to the menu view and exposes its header's menu type.
 * MenuType needs menuHeader to be assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MINELIX.LanguageArts.Scripts
{
    public class MenuScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public MenuHeaderScript menuHeader;

        private GameControllerScript GameController { get; set; }

        internal MenuHeaderType MenuType => this.menuHeader.menuType;

        public void OnPointerEnter(PointerEventData ev)
        {
            GameController.menuController.menuView.HoveredMenu = this;
        }

        public void OnPointerExit(PointerEventData ev)
        {
            // Exit always clears HoveredMenu, whichever menu holds it at that moment.
            GameController.menuController.menuView.HoveredMenu = null;
        }

        private void Awake()
        {
            GameController = FindObjectOfType<GameControllerScript>();
        }
    }
}
