/*
 * Hides the assigned window on click and, if a calculator memory text is assigned, clears it too;
 * that field is optional, hence the null check.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MINELIX.LanguageArts.Scripts
{
	public class CloseWindowButtonScript : MonoBehaviour, IPointerClickHandler
	{
		public GameObject windowPanel;
		public UnityEngine.UI.Text calculatorMemoryText;

		public void OnPointerClick(PointerEventData ev)
		{
			this.windowPanel.SetActive(false);
			if (this.calculatorMemoryText != null)
			{
				this.calculatorMemoryText.text = string.Empty;
			}
		}
	}
}
