using System;
using UnityEngine;
using UnityEngine.UI;

namespace MINELIX.LanguageArts
{
    /// <summary>
    /// The main UI script for the game.
    /// </summary>
    public class GameViewScript : MonoBehaviour
    {
        public GameObject levelSelectPanel;
        public GameObject levelDisplayPanel;
        public GameObject splashScreenPanel;
        /// <summary>
        /// This panel's first child must hold the Text component the bubble displays.
        /// </summary>
        public GameObject helpSpeechBubblePanel;
        public GameObject mainWindowPanel;
        public GameObject mainWindowBodyPanel;

        /// <summary>
        /// Discern whether or not the game's help speech bubble is currently active
        /// </summary>
        internal bool IsShowingHelpBubble { get { return helpSpeechBubblePanel.activeSelf; } }

        /// <summary>
        /// Show the game's help speech bubble and position it appropriately above the source
        /// </summary>
        /// <param name="sourceTransform">Where the game should position the relative center of the help speech bubble's bottom edge</param>
        /// <param name="text">What text the help speech bubble should show</param>
        internal void ShowHelpBubble(RectTransform sourceTransform, string text)
        {
            // Update the text field
            var helpText = helpSpeechBubblePanel.transform.GetChild(0).GetComponent<Text>();
            helpText.text = text;

            // Store references to the transform of the text field being set, the source button being interacted with,
            // the parent window, and our the transform of our help speech bubble
            var helpTextTransform = helpText.GetComponent<RectTransform>();
            // The first Canvas found is used as the reference frame. Positions are computed in its
            // local space.
            var canvas = FindObjectOfType<Canvas>();
            var sourceParent = canvas.GetComponent<RectTransform>();
            // The source's world position is converted into the canvas's local space so the
            // offsets below are in canvas units.
            var relativeBasePosition = sourceParent.InverseTransformPoint(sourceTransform.position);
            var bubbleTransform = helpSpeechBubblePanel.GetComponent<RectTransform>();

            // Enable the help speech bubble so that the LayoutUtility will correctly compute the
            // preferred height and width of the help text field, but don't position it yet
            helpSpeechBubblePanel.SetActive(true);

            // Calculate the required dimensions based on the help text's preferred height
            // and width, plus padding in both cases
            var preferredHeight = LayoutUtility.GetPreferredHeight(helpTextTransform) + 15f;
            // This adds 15 units of vertical padding and 50 units of horizontal padding around the
            // text.
            var preferredWidth = LayoutUtility.GetPreferredWidth(helpTextTransform) + 50f;

            // Adjust the relative base position to be relative to the bottom left corner, but also position the
            // text field above the source button by a small amount
            relativeBasePosition.x -= preferredWidth / 2.0f;
            // The upward lift is half the bubble height, capped at 30.
            relativeBasePosition.y += Math.Min(30f, preferredHeight / 2.0f);
            // A fixed z of -6000 is applied before converting back to world space.
            relativeBasePosition.z = -6000f;

            // Actually update the position in world space
            bubbleTransform.position = sourceParent.TransformPoint(relativeBasePosition);
        }

        /// <summary>
        /// Hide the game's help speech bubble
        /// </summary>
        internal void HideHelpBubble()
        {
            helpSpeechBubblePanel.SetActive(false);
        }

        internal void ShowLevelSelectUI()
        {
            // The two panels are swapped, and any open help bubble is closed along with the view
            // it belonged to.
            levelDisplayPanel.SetActive(false);
            levelSelectPanel.SetActive(true);
            this.HideHelpBubble();
        }

        internal void ShowLevelDisplayUI()
        {
            levelSelectPanel.SetActive(false);
            levelDisplayPanel.SetActive(true);
            this.HideHelpBubble();
        }

        internal void HideSplashScreen()
        {
            splashScreenPanel.SetActive(false);
        }
    }
}
