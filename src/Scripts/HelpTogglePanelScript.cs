/*
 * On each click, toggles the game controller's help flag and swaps this image between the help-on
 * and help-off sprites. Both sprites are loaded from Resources at start, and the image's first
 * sprite is not set here.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MINELIX.LanguageArts.Scripts
{
	public class HelpTogglePanelScript : MonoBehaviour, IPointerClickHandler
	{
		private GameControllerScript GameController { get; set; }
		private Sprite HelpOnSprite { get; set; }
		private Sprite HelpOffSprite { get; set; }

		public void OnPointerClick(PointerEventData ev)
		{
			Image img = GetComponent<Image>();

			// Toggle help state
			if(this.GameController.IsHelpEnabled)
			{
				img.sprite = this.HelpOffSprite;
				this.GameController.IsHelpEnabled = false;
				// Turning help off also hides any open bubble, so a bubble shown while help was on
				// does not stay up.
				this.GameController.gameView.HideHelpBubble();
			}
			else
			{
				img.sprite = this.HelpOnSprite;
				// Turning help on shows nothing immediately; a bubble appears on the next pointer
				// enter.
				this.GameController.IsHelpEnabled = true;
			}
		}

		void Start()
		{
			this.HelpOnSprite = Resources.Load<Sprite>("MenuHelp");
			this.HelpOffSprite = Resources.Load<Sprite>("MenuHelpOff");
			this.GameController = FindObjectOfType<GameControllerScript>();
		}
	}
}
