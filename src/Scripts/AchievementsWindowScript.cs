/*
 * Builds one panel per objective and one per commendation when the window wakes, keeps them in
 * dictionaries keyed by achievement, and later restyles them from game data. Awake reuses the
 * prefab object itself as the first entry and clones it for the rest, so
 * UpdateAchievementStatusView depends on Awake having run and on every achievement in the static
 * lists having a panel. Each time the window is enabled, it is resized to match the game view's
 * main body panel.
 */
using MINELIX.LanguageArts.GameModel;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MINELIX.LanguageArts.Scripts
{
	public class AchievementsWindowScript : MonoBehaviour
	{
		public Image band1Image;
		public Image band2Image;
		public Image band3Image;

		public GameObject objectivesPanel;
		public GameObject commendationsPanel;

		public GameObject objectivePrefab;
		public GameObject commendationPrefab;

		/// <summary>
		/// Filled only in Awake and read with the indexer, so an achievement that was never
		/// registered there cannot be looked up.
		/// </summary>
		private Dictionary<Achievement, GameObject> ObjectivePanels;
		private Dictionary<Achievement, GameObject> CommendationPanels;

		public Sprite band1Sprite;
		public Sprite band2Sprite;
		public Sprite band3Sprite;

		public Sprite objectiveSprite;
		public Sprite commendationSprite;

		public AchievementsWindowScript() : base()
		{
			this.ObjectivePanels = new Dictionary<Achievement, GameObject>();
			this.CommendationPanels = new Dictionary<Achievement, GameObject>();
		}

		public void UpdateAchievementStatusView()
		{
			GameData data = GameData.GetInstance();
			// Each band image switches to its unlocked sprite once level group 1, 2 or 3 is
			// visible. Group 0 has no band, and nothing here switches a band back.
			if (data.AllLevels[1].IsVisibleInLevelSelect)
			{
				this.band1Image.sprite = this.band1Sprite;
			}

			if (data.AllLevels[2].IsVisibleInLevelSelect)
			{
				this.band2Image.sprite = this.band2Sprite;
			}

			if (data.AllLevels[3].IsVisibleInLevelSelect)
			{
				this.band3Image.sprite = this.band3Sprite;
			}

			foreach (Achievement objective in Achievement.Objectives)
			{
				GameObject objectivePanel = this.ObjectivePanels[objective];
				// Locked entries are left untouched, so a refresh only ever moves an entry toward
				// the unlocked look.
				if (objective.IsUnlocked)
				{
					// Trophy.png
					Image trophyImage = objectivePanel.transform.GetChild(0).GetComponent<Image>();
					// Change to unlocked
					trophyImage.sprite = this.objectiveSprite;
					
					// Get the text component
					Text achievementText = objectivePanel.transform.GetChild(1).GetComponent<Text>();
					// Change to black
					achievementText.color = Color.black;
				}
			}
			
			foreach (Achievement commendation in Achievement.Commendations)
			{
				GameObject commendationPanel = this.CommendationPanels[commendation];
				if (commendation.IsUnlocked)
				{
					// Ribbon.png
					Image ribbonImage = commendationPanel.transform.GetChild(0).GetComponent<Image>();
					// Change to unlocked
					ribbonImage.sprite = this.commendationSprite;

					// Get the text component
					Text commendationText = commendationPanel.transform.GetChild(1).GetComponent<Text>();
					// Change to black
					commendationText.color = Color.black;
					// The commendation text is filled in only after unlock, replacing the
					// placeholder set in Awake with a bold title, an italic giver and the
					// description.
					commendationText.text =
						string.Format("<b>{0}</b>\n<i>From {1}:</i> {2}",
							commendation.Title,
							commendation.Gifter.DisplayName,
							commendation.Description);
				}
			}
		}

		void Awake()
		{
			for (int i = 0; i < Achievement.Objectives.Length; i++)
			{
				Achievement objective = Achievement.Objectives[i];

				// Index 0 uses the prefab reference itself, which must therefore be an object
				// already placed in the panel; only later entries are clones.
				GameObject objectivePanel = this.objectivePrefab;
				if (i > 0)
				{
					objectivePanel = UnityEngine.Object.Instantiate(this.objectivePrefab, this.objectivesPanel.transform);
					// Each clone is moved ahead of the panel's former last child, so that child
					// stays at the end. For example, with two children before cloning, the new
					// clone is the third child and moves to index 1.
					objectivePanel.transform.SetSiblingIndex(this.objectivesPanel.transform.childCount - 2);
				}

				this.ObjectivePanels[Achievement.Objectives[i]] = objectivePanel;
				Text objectiveText = objectivePanel.GetComponentInChildren<Text>();
				objectiveText.text = string.Format("<b>{0}</b>\n{1}", objective.Title, objective.Description);
			}

			for (int i = 0; i < Achievement.Commendations.Length; i++)
			{
				GameObject commendationPanel = this.commendationPrefab;
				if (i > 0)
				{
					commendationPanel = UnityEngine.Object.Instantiate(this.commendationPrefab, this.commendationsPanel.transform);
					commendationPanel.transform.SetSiblingIndex(this.commendationsPanel.transform.childCount - 2);
				}

				this.CommendationPanels[Achievement.Commendations[i]] = commendationPanel;
				Text commendationText = commendationPanel.GetComponentInChildren<Text>();
				// Placeholder until UpdateAchievementStatusView finds this commendation unlocked.
				commendationText.text = "<i>This commendation has yet to be given</i>";
			}
		}

		private void OnEnable()
		{
			// Get the presentation window
			GameViewScript gameView = FindObjectOfType<GameViewScript>();
			RectTransform gameViewRect = gameView.mainWindowBodyPanel.GetComponent<RectTransform>();

			// Make that achievements window be the same size, but smaller so it fits into the window edges by bits
			RectTransform rectTransform = this.GetComponent<RectTransform>();
			// Subtracts 20 from the width and 8 from the height so the window sits just inside the
			// body panel's edges.
			rectTransform.sizeDelta = new Vector2(gameViewRect.rect.width - 20, gameViewRect.rect.height - 8);
		}
	}
}
