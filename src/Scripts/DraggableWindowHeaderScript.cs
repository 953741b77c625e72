using UnityEngine;
using UnityEngine.EventSystems;

namespace MINELIX.LanguageArts.Scripts
{
	/// <summary>
	/// Drags a window with the mouse, keeping it inside the boundary window's rect.
	/// </summary>
	public class DraggableWindowHeaderScript : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		private Vector3 originalWindowScreenPoint;
		private Vector3 originalCursorScreenPoint;

		public GameObject parentWindow;
		public GameObject boundaryWindow;

		public void OnBeginDrag(PointerEventData ev)
		{
			this.originalWindowScreenPoint = Camera.main.WorldToScreenPoint(this.parentWindow.transform.position);
			// The cursor's z uses the window's screen depth, so the later ScreenToWorldPoint maps
			// back onto the window's plane.
			this.originalCursorScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, this.originalWindowScreenPoint.z);
		}

		int logIndex = 0;
		public void OnDrag(PointerEventData ev)
		{
			// Get the bounding window's width and height
			Vector3 boundaryScreenPosition = Camera.main.WorldToScreenPoint(this.boundaryWindow.transform.position);
			RectTransform boundaryRectTransform = this.boundaryWindow.GetComponent<RectTransform>();
			// Half extents come from rect sizes, which assumes centered pivots and that rect units
			// match screen pixels, meaning an unscaled canvas.
			float boundaryHeight2 = boundaryRectTransform.rect.height / 2.0f;
			float boundaryWidth2 = boundaryRectTransform.rect.width / 2.0f;

			float boundaryTop2 = boundaryScreenPosition.y + boundaryHeight2;
			float boundaryBottom2 = boundaryScreenPosition.y - boundaryHeight2;
			float boundaryLeft2 = boundaryScreenPosition.x - boundaryWidth2;
			float boundaryRight2 = boundaryScreenPosition.x + boundaryWidth2;

			// Find the new screen position of the window
			var cursorPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, this.originalWindowScreenPoint.z);
			Vector3 cursorPositionDifference = this.originalCursorScreenPoint - cursorPosition;
			// The window moves by the same offset the cursor has moved since the drag began.
			var currentPosition = this.originalWindowScreenPoint - cursorPositionDifference;

			// Get the window's width and height
			RectTransform rectTransform = this.parentWindow.GetComponent<RectTransform>();
			float windowHeight2 = rectTransform.rect.height / 2.0f;
			float windowWidth2 = rectTransform.rect.width / 2.0f;

			// Calcualte the coordinates of the edges of the panel
			float windowTop2 = currentPosition.y + windowHeight2;
			float windowBottom2 = currentPosition.y - windowHeight2;
			float windowLeft2 = currentPosition.x - windowWidth2;
			float windowRight2 = currentPosition.x + windowWidth2;

			// find the boundaries of the new screen width and height data.
			// If they go beyond where they should be, then correct those values to keep the window within bounds
			if (windowTop2 > boundaryTop2)
			{
				currentPosition.y = boundaryTop2 - windowHeight2;
			}
			else if (windowBottom2 < boundaryBottom2)
			{
				currentPosition.y = boundaryBottom2 + windowHeight2;
			}

			if (windowLeft2 < boundaryLeft2)
			{
				currentPosition.x = boundaryLeft2 + windowWidth2;
			}
			else if (windowRight2 > boundaryRight2)
			{
				currentPosition.x = boundaryRight2 - windowWidth2;
			}

			// Set the new position
			this.parentWindow.transform.position = Camera.main.ScreenToWorldPoint(currentPosition);
		}

		public void OnEndDrag(PointerEventData ev)
		{
		}
	}
}
