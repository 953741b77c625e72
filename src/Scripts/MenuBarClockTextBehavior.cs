/*
 * Drives a menu-bar clock label: each frame it writes the current time, and a click switches it to
 * a date view for three seconds before it goes back. OnClick and Update share isShowingDate and
 * toggleTime; OnClick sets them and Update reads them on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MINELIX.LanguageArts.Scripts
{
    public class MenuBarClockTextBehavior : MonoBehaviour
    {

        private bool isShowingDate;

        private System.DateTime toggleTime;

        private Text clockText;
        
        private void Start()
        {
            // Update writes to this Text every frame, so the component must sit on the same
            // object.
            this.clockText = this.GetComponent<Text>();
        }
        
        void Update()
        {
            System.DateTime currentTime = System.DateTime.Now;

            if (isShowingDate)
            {
                System.TimeSpan elapsedToggle = currentTime - toggleTime;

                // Example: after a click at 10:00:00, the date shows until the first frame after
                // 10:00:03. That frame clears the flag and falls through to write the time.
                if (elapsedToggle > System.TimeSpan.FromSeconds(3))
                {
                    isShowingDate = false;
                }
                else
                {
                    // The date keeps today's month and day but always uses the year 1993, which
                    // has no 29 February, so that day shows as the 28th.
                    System.DateTime gameDate = new System.DateTime(1993, currentTime.Month, System.Math.Min(currentTime.Day, System.DateTime.DaysInMonth(1993, currentTime.Month)));
                    clockText.text = gameDate.ToShortDateString();
                    return;
                }
            }
            clockText.text = currentTime.ToShortTimeString();
        }

        public void OnClick()
        {
            // A second click within the three seconds returns to the time view on the next frame.
            if (isShowingDate)
            {
                isShowingDate = false;
            }
            else
            {
                isShowingDate = true;
                toggleTime = System.DateTime.Now;
            }
        }
    }
}
