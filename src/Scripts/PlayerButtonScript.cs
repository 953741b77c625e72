/*
 * Wires one solution-player button. At Awake it takes its type from its position among its
 * siblings and adds a click listener that passes that type to the grid controller. When help is
 * enabled, hovering shows a help bubble with text chosen by that type.
 */
using System.Text;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MINELIX.LanguageArts.Scripts
{
    public class PlayerButtonScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Order matters: the sibling at index i gets AllButtonTypes[i], so the first five children
        /// map to Stop, Pause, Step, Play and PlayFaster in turn. NotSet is never assigned here.
        /// </summary>
        internal static PlayerButtonType[] AllButtonTypes = new PlayerButtonType[]
        {
            PlayerButtonType.Stop,
            PlayerButtonType.Pause,
            PlayerButtonType.Step,
            PlayerButtonType.Play,
            PlayerButtonType.PlayFaster,
        };

        private Button button;

        public PlayerButtonType buttonType;

        private GameControllerScript GameController { get; set; }

        private GridControllerScript GridController { get; set; }

        public void OnPointerEnter(PointerEventData ev)
        {
            // GameController is null if no GameControllerScript was found at Awake; hovering then
            // does nothing.
            if (GameController == null || !GameController.IsHelpEnabled)
            {
                return;
            }
            GameController.gameView.ShowHelpBubble(button.GetComponent<RectTransform>(), GetHelpText());
        }

        public void OnPointerExit(PointerEventData ev)
        {
            // Hides whatever help bubble the game view is showing, not only one opened by this
            // button.
            if (GameController == null || !GameController.gameView.IsShowingHelpBubble)
            {
                return;
            }
            GameController.gameView.HideHelpBubble();
        }

        private void OnButtonClick()
        {
            GridController.HandleGridButtonClick(this.buttonType);
        }

        private string GetHelpText()
        {
            StringBuilder sb = new StringBuilder();
            // The NotSet type falls to the default case and yields an empty help string.
            switch (this.buttonType)
            {
                case PlayerButtonType.Stop:
                    sb.AppendLine("The Stop button of the Solution Player stops the current play of the solution.");
                    sb.Append("When clicked, it will return the grid to its original starting state.");
                    break;
                case PlayerButtonType.Pause:
                    sb.AppendLine("The Pause button of the Solution Player pauses the current play of the solution.");
                    sb.AppendLine("To continue play once paused, press the Next button or either of the Play buttons.");
                    break;
                case PlayerButtonType.Step:
                    // The Step type is called the Next button in its help text.
                    sb.AppendLine("The Next button of the Solution Player advances the solution one half step at a time.");
                    sb.Append("The first half step shows the next action and the second half step executes that action.");
                    break;
                case PlayerButtonType.Play:
                    sb.AppendLine("The Play button of the Solution Player begins playing the solution or continuing from pause.");
                    sb.AppendLine("The movement of the solution occurs at normal speed.");
                    break;
                case PlayerButtonType.PlayFaster:
                    sb.AppendLine("The Play Fast button of the Solution Player begins playing the solution or continuing from pause.");
                    sb.AppendLine("The movement of the solution occurs at a faster speed than normal.");
                    break;
                default:
                    break;
            }
            return sb.ToString();
        }

        private void Awake()
        {
            GameController = FindObjectOfType<GameControllerScript>();
            GridController = FindObjectOfType<GridControllerScript>();
            // This replaces any buttonType set in the Inspector; for example, the third child
            // (index 2) becomes Step. The button must be one of its parent's first five children.
            this.buttonType = AllButtonTypes[this.GetComponent<Transform>().GetSiblingIndex()];
            this.button = this.GetComponent<Button>();
            button.onClick.AddListener(OnButtonClick);
        }
    }
}
