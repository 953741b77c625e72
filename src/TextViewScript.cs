/*
 * Runs the dialog area of the game view. Each DialogStatement becomes a panel cloned from a
 * prefab, filled with the speaker's portrait, name and placeholder-expanded text, and kept in a
 * queue so the oldest panel can be removed. The statement's response type then decides which
 * controls appear: an active Next button, a disabled waiting message, or the player text input.
 * Portraits are loaded in Start and looked up by character ID, with a silhouette as the fallback.
 */
using MINELIX.LanguageArts.GameModel;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MINELIX.LanguageArts
{
	public class TextViewScript : MonoBehaviour
	{
		public GameObject playerInputPanel;
		public InputField playerTextInput;
		public Button exitButton;

		public GameObject dialogPanel;
		public Button dialogAdvanceButton;
		public GameObject dialogPrefab;

		public GameData Data { get; private set; }
		private Dictionary<string, Sprite> CharacterSprites { get; set; }
		/// <summary>
		/// Oldest first, so Dequeue removes the earliest statement. Holds each dialog panel this
		/// script created and has not yet destroyed.
		/// </summary>
		private Queue<GameObject> VisibleDialogPanels { get; set; }

		public TextViewScript() : base()
		{
			this.CharacterSprites = new Dictionary<string, Sprite>();
			this.VisibleDialogPanels = new Queue<GameObject>();
			this.Data = GameData.GetInstance();
		}

		internal void SetInputText(string value)
		{
			this.playerTextInput.text = value;
		}

		internal void ClearDialog()
		{
			while (this.VisibleDialogPanels.Count > 0)
			{
				var panel = this.VisibleDialogPanels.Dequeue();
				// Detaching before Destroy removes the panel from the layout at once, because
				// Destroy only takes effect at the end of the frame.
				panel.transform.SetParent(null);
				UnityEngine.Object.Destroy(panel);
			}
		}

		internal void ShowWaitingUI()
		{
			this.playerInputPanel.gameObject.SetActive(false);
			this.exitButton.gameObject.SetActive(this.ShouldShowExitButton());
			this.dialogAdvanceButton.gameObject.SetActive(true);
			// The advance button stays visible but cannot be clicked, and its label shows the
			// instruction text.
			this.dialogAdvanceButton.interactable = false;
			this.dialogAdvanceButton.GetComponentInChildren<Text>().text =
				"Select an assignment, then create or edit a solution using the buttons on the right...";
		}

		internal void AddDialog(DialogStatement statement)
		{
			if (statement == null)
			{
				throw new ArgumentNullException("statement");
			}

			Transform panel = this.dialogPanel.transform;
			Transform results = panel.GetChild(0);
			RectTransform resultsRectTransform = results.GetComponent<RectTransform>();
			
			// At most one old panel is removed per call, and only when the dialog panel's first
			// child is shorter than 90 units and at least one panel is queued.
			if (resultsRectTransform.rect.height < 90f && this.VisibleDialogPanels.Count > 0)
			{
				// The outer result panel is getting full, so drop the oldest dialog.
				var removedPanel = this.VisibleDialogPanels.Dequeue();
				removedPanel.transform.SetParent(null);
				UnityEngine.Object.Destroy(removedPanel);
			}

			// The new panel becomes the last child of the dialog panel and the newest entry in the
			// queue.
			GameObject dialogObject = UnityEngine.Object.Instantiate(this.dialogPrefab, this.dialogPanel.transform);
			this.VisibleDialogPanels.Enqueue(dialogObject);

			// On the prefab instance, child[0] is CharacterPortaitFrame
			Transform characterPortraitFrame = dialogObject.transform.GetChild(0);
			// From CharacterPortraitFrame child[0] is PortaitImage
			Transform portaitImage = characterPortraitFrame.transform.GetChild(0);
			// Get the character portrait image and set it
			Image image = portaitImage.GetComponent<Image>();
			// A speaker ID without an entry gets the silhouette sprite.
			image.sprite = this.GetCharacterSprite(statement.Speaker.ID);

			// On the prefab instance, child[1] is CharacterDialogFrame
			Transform characterTextFrame = dialogObject.transform.GetChild(1);

			// Get the chracter name from child[0]
			Transform characterName = characterTextFrame.GetChild(0);
			Text characterNameField = characterName.GetComponent<Text>();

			// Get the character text from childe[1]
			Transform characterText = characterTextFrame.GetChild(1);
			Text characterTextField = characterText.GetComponent<Text>();

			// if debugging, increase the fontsize
			GameControllerScript gameControllerScript = GameControllerScript.GetInstance();
			// The debug flag only raises the dialog text to size 14; otherwise the prefab's size
			// is kept.
			if(gameControllerScript.DebugIncreaseFont)
            {
				characterTextField.fontSize = 14;
            }

			characterNameField.text = statement.Speaker.DisplayName;
			characterTextField.text = this.FormatDialogText(statement);
			
			// Set the UI for the response type
			if (statement.Response == DialogResponseType.ClickAdvance)
			{
				this.playerInputPanel.gameObject.SetActive(false);
				this.exitButton.gameObject.SetActive(this.ShouldShowExitButton());
				this.dialogAdvanceButton.gameObject.SetActive(true);
				this.dialogAdvanceButton.interactable = true;
				this.dialogAdvanceButton.GetComponentInChildren<Text>().text = "Next...";
			}
			else if (statement.Response == DialogResponseType.Wait)
			{
				this.ShowWaitingUI();
			}
			else if (statement.Response == DialogResponseType.PlayerInput)
			{
				this.playerInputPanel.gameObject.SetActive(true);
				this.exitButton.gameObject.SetActive(this.ShouldShowExitButton());
				this.dialogAdvanceButton.gameObject.SetActive(false);
				// Select and ActivateInputField put keyboard focus in the text box so the player
				// can type at once.
				this.playerTextInput.Select();
				this.playerTextInput.ActivateInputField();
			}
		}

		private bool ShouldShowExitButton()
		{
			if (this.Data.CurrentLevel == null)
			{
				return false;
			}

			// The very first level in the game should not show an Exit button
			if (this.Data.CurrentLevel == this.Data.AllLevels[0].Levels[0])
			{
				return false;
			}

			// Otherwise, it should show
			return true;
		}

		private string FormatDialogText(DialogStatement statement)
		{
			// Replace {SpeakerName} with the speaker's display name
			string result = statement.Text.Replace("{SpeakerName}", statement.Speaker.DisplayName);

			// Replace {PlayerName} with theh player's entered name
			result = result.Replace("{PlayerName}", GameData.GetInstance().PlayerName);

			// Replace {NPC:ID} with the NPC's display name
			foreach (Character character in Character.AllNpcs)
			{
				string characterKey = "{NPC:" + character.ID + "}";
				result = result.Replace(characterKey, character.DisplayName);
			}

			return result;
		}

		// Use this for initialization
		void Start()
		{
			// The "ALL" entry holds the fallback silhouette that GetCharacterSprite returns for
			// unknown IDs.
			this.CharacterSprites["ALL"] = Resources.Load<Sprite>("Character_Silhouette");
			this.CharacterSprites[Character.NewEmployee1.ID] = Resources.Load<Sprite>("LawrencePortrait");
			this.CharacterSprites[Character.NewEmployee2.ID] = Resources.Load<Sprite>("AnnePortrait");
			this.CharacterSprites[Character.Instructor.ID] = Resources.Load<Sprite>("PhilPortrait");
			this.CharacterSprites[Character.Receptionist.ID] = Resources.Load<Sprite>("BetsyPortrait");
			this.CharacterSprites[Character.President.ID] = Resources.Load<Sprite>("CeoPortrait");
			this.CharacterSprites[Character.Manager.ID] = Resources.Load<Sprite>("ManagerPortrait");
			this.CharacterSprites[Character.Computer.ID] = Resources.Load<Sprite>("Character_Computer");
			this.CharacterSprites[Character.Error.ID] = Resources.Load<Sprite>("Character_Error");
            this.CharacterSprites[Character.Commendation.ID] = Resources.Load<Sprite>("Ribbon_Active");
            this.CharacterSprites[Character.Objective.ID] = Resources.Load<Sprite>("Trophy_Active");
        }

        /// <summary>
        /// Returns the sprite mapped to the ID, or the "ALL" silhouette when the ID has no entry.
        /// </summary>
        private Sprite GetCharacterSprite(string characterID)
		{
			// Character_Silhouette
			if (this.CharacterSprites.ContainsKey(characterID))
			{
				return this.CharacterSprites[characterID];
			}

			return this.CharacterSprites["ALL"];
		}
	}
}
