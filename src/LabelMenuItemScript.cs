/*
 * Drives one menu entry whose label comes from its child text. Hovering inverts the panel and text
 * colours, and releasing the pointer makes this label the menu controller's selected one. The
 * check mark is visible only while this entry is selected, because it then takes the text colour;
 * otherwise it takes the background colour and blends in.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MINELIX.LanguageArts
{
	public class LabelMenuItemScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
	{
		private GameControllerScript GameController { get; set; }
		private Image PanelImage { get; set; }
		private Image CheckMarkImage { get; set; }
		private Text MenuText { get; set; }

		private string Label
		{
			get
			{
				return this.MenuText.text;
			}
		}

		private bool IsSelected
		{
			get
			{
				return this.GameController.menuController.SelectedLabel == this.Label;
			}
		}

		private bool IsHovered { get; set; }

		public void OnPointerEnter(PointerEventData ev)
		{
			this.IsHovered = true;
			this.Update();
		}

		public void OnPointerExit(PointerEventData ev)
		{
			IsHovered = false;
			this.Update();
		}

		public void OnPointerDown(PointerEventData ev)
		{
		}

		public void OnPointerUp(PointerEventData ev)
		{
			this.GameController.menuController.SelectedLabel = this.Label;
			this.Update();
		}

		/// <summary>
		/// Recomputes all three colours from the hover flag and the shared selection. The event
		/// handlers call it directly so a change shows at once, and Unity also runs it every frame,
		/// so other entries catch up with a new selection.
		/// </summary>
		internal void Update()
		{
			this.PanelImage.color = IsHovered ? Color.black : Color.white;
			this.MenuText.color = IsHovered ? Color.white : Color.black;
			this.CheckMarkImage.color = IsSelected ? this.MenuText.color : this.PanelImage.color;
		}

		void Awake()
		{
			this.GameController = FindObjectOfType<GameControllerScript>();
			// Child order matters here: index 0 must be the check mark image and index 2 the label
			// text.
			this.CheckMarkImage = this.transform.GetChild(0).GetComponent<Image>();
			this.PanelImage = GetComponent<Image>();
			this.MenuText = this.transform.GetChild(2).GetComponent<Text>();
		}
	}
}
