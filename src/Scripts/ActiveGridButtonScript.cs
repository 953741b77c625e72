/*
 * Connects a First, Previous, Next or Last button to the grid controller. A click calls
 * HandleGridButtonClick with this button's type, and hovering shows fixed help text for that type
 * when help is enabled. Awake makes the button non-interactable, so it stays disabled until
 * something enables it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MINELIX.LanguageArts.Scripts
{
	public class ActiveGridButtonScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		/// <summary>
		/// The four navigation types, in First, Previous, Next, Last order.
		/// </summary>
		internal static ActiveGridButtonType[] AllButtonTypes = new ActiveGridButtonType[]
							{ ActiveGridButtonType.First,
							  ActiveGridButtonType.Previous,
							  ActiveGridButtonType.Next,
							  ActiveGridButtonType.Last };

		private GameControllerScript GameController { get; set; }
		private GridControllerScript GridController
		{
			get
			{
				// Read through the game controller on every access, so a click needs the
				// controller that Awake looked up.
				return this.GameController.gridController;
			}
		}

		private Button button;
		public ActiveGridButtonType buttonType;

		private void OnButtonClick()
		{
			this.GridController.HandleGridButtonClick(this.buttonType);
		}

		public void OnPointerEnter(PointerEventData ev)
		{
			if (this.GameController == null || !this.GameController.IsHelpEnabled)
			{
				return;
			}

			// The bubble is anchored to this button's RectTransform.
			this.GameController.gameView.ShowHelpBubble(this.button.GetComponent<RectTransform>(), this.GetHelpText());
		}

		public void OnPointerExit(PointerEventData ev)
		{
			if (this.GameController == null || !this.GameController.gameView.IsShowingHelpBubble)
			{
				return;
			}

			this.GameController.gameView.HideHelpBubble();
		}

		private string GetHelpText()
		{
			switch (this.buttonType)
			{
				case ActiveGridButtonType.First: return "Changes the displayed grid to the first one for this level.";
				case ActiveGridButtonType.Previous: return "Changes the displayed grid to the one previous to the\none currently being displayed.";
				case ActiveGridButtonType.Next: return "Changes the displayed grid to the one following the\none currently being displayed.";
				case ActiveGridButtonType.Last: return "Changes the displayed grid to the last one for this level.";
				// Any other enum value gets a generic fallback text instead of an exception.
				default: return "I don't know what kind of button this is";
			}
		}

		void Awake()
		{
			this.GameController = FindObjectOfType<GameControllerScript>();
			this.button = GetComponent<Button>();
			this.button.onClick.AddListener(OnButtonClick);
			this.button.interactable = false;
		}
	}
}
