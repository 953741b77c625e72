/*
 * Sends a click on this level's text to the game controller as a level-selection request. The
 * request is only made when the assigned level reports that it can be selected in level select;
 * otherwise the click is ignored.
 */
using MINELIX.LanguageArts.GameModel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MINELIX.LanguageArts
{
	public class LevelSelectionTextScript : MonoBehaviour, IPointerClickHandler
	{
		private Text LevelSelectText { get; set; }
		private GameControllerScript GameController { get; set; }
		internal GameLevel Level { get; set; }

		public void OnPointerClick(PointerEventData ev)
		{
			if (this.Level.IsSelectableInLevelSelect)
			{
				this.GameController.RequestLevelSelection(this.Level);
			}
		}

		void Start()
		{
			this.LevelSelectText = GetComponent<Text>();
			this.GameController = FindObjectOfType<GameControllerScript>();
		}
	}
}
