/*
 * While the pointer is over this UI element, shows its inspector-set help text in the game view's
 * help bubble, but only when the game controller has help enabled, and hides the bubble when the
 * pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MINELIX.LanguageArts
{
	public class HelpBubbleDetectorScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[Multiline]
		public string helpText;

		private GameControllerScript GameController { get; set; }

		public void OnPointerEnter(PointerEventData ev)
		{
			if (this.GameController == null || !this.GameController.IsHelpEnabled)
			{
				return;
			}

			this.GameController.gameView.ShowHelpBubble(GetComponent<RectTransform>(), helpText);
		}

		public void OnPointerExit(PointerEventData ev)
		{
			if (this.GameController == null || !this.GameController.gameView.IsShowingHelpBubble)
			{
				return;
			}

			this.GameController.gameView.HideHelpBubble();
		}

		void Start()
		{
			// The controller is looked up only once, at start; until then the null checks make
			// pointer events do nothing.
			this.GameController = FindObjectOfType<GameControllerScript>();
		}
	}
}
