/*
 * When clicked, asks the inspector-assigned game controller to leave the level editor.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MINELIX.LanguageArts.Scripts
{
	public class ExitButtonScript : MonoBehaviour, IPointerClickHandler
	{
		public GameControllerScript gameController;
		public void OnPointerClick(PointerEventData ev)
		{
			this.gameController.ExitLevelEditor();
		}
	}
}
