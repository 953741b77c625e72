/*
 * Fills a progress-report window from the GameData singleton. On enable it sizes itself to the
 * main window body and writes the summary, while UpdateReportText rewrites both the summary and
 * the manager's comments. The title depends on which level groups have a visible first level. The
 * rating and award depend on whether an evaluation report exists.
 */
using System.Text;
using MINELIX.LanguageArts.GameModel;
using UnityEngine;
using UnityEngine.UI;

namespace MINELIX.LanguageArts.Scripts
{
    public class ProgressReportWindowScript : MonoBehaviour
    {
        public Text summaryText;

        public Text reportText;

        private void Start()
        {
        }

        /// <summary>
        /// Performed while the panel is being shown.
        /// </summary>
        private void OnEnable()
        {
            GameViewScript gameView = FindObjectOfType<GameViewScript>();
            RectTransform rectTransform = gameView.mainWindowBodyPanel.GetComponent<RectTransform>();
            RectTransform thisRectTransform = this.GetComponent<RectTransform>();
            // Example: a body 800 wide and 600 high gives a sizeDelta of 780 by 592.
            thisRectTransform.sizeDelta = new Vector2(rectTransform.rect.width - 20f, rectTransform.rect.height - 8f);

            GameData dataInstance = GameData.GetInstance();
            // OnEnable refreshes only the summary; the comments text changes only when
            // UpdateReportText is called.
            UpdateSummaryText(dataInstance);
        }

        /// <summary>
        /// Updates the report text.
        /// </summary>
        internal void UpdateReportText()
        {
            GameData dataInstance = GameData.GetInstance();
            this.UpdateSummaryText(dataInstance);
            this.UpdateManagerCommentsText(dataInstance);
        }

        private void UpdateSummaryText(GameData data)
        {
            string titleText = "Associate Language Engineer";
            // Any non-empty evaluation report rates as Exceeds Expectations, whatever its content.
            string ratingText = string.IsNullOrEmpty(data.EvaluationReport) ? "N/A" : "Exceeds Expectations";
            string awardText = CalculateCrpAward(data);

            // AllLevels must reach index 3, and groups 2 and 3 must each have at least one level.
            if (data.AllLevels[2].Levels[0].IsVisibleInLevelSelect)
            {
                titleText = "Language Engineer";
            }

            // This is checked after group 2, so a visible group 3 wins. Group 2 alone gives
            // Language Engineer, and neither group gives the starting title.
            if (data.AllLevels[3].Levels[0].IsVisibleInLevelSelect)
            {
                titleText = "Senior Language Engineer";
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("<b>Name:</b> ");
            sb.AppendLine(data.PlayerName);
            sb.AppendLine("<b>Manager:</b> Dana Whitfield");
            sb.AppendLine("<b>Discipline:</b> Technology");
            sb.AppendLine("<b>Role:</b> Language Engineer");
            sb.Append("<b>Title:</b> ");
            sb.AppendLine(titleText);
            sb.AppendLine();
            sb.Append("<b>Rating:</b> ");
            sb.AppendLine(ratingText);
            sb.Append("<b>CRP Award:</b> ");
            sb.AppendLine(awardText);
            summaryText.text = sb.ToString();
        }

        private string CalculateCrpAward(GameData data)
        {
            if (string.IsNullOrEmpty(data.EvaluationReport))
            {
                return "N/A";
            }
            else
            {
                int awardAmount = 0;
                // Only groups 1 through 4 count, so group 0 never adds to the award; each solved
                // level adds 1000.
                for (int i = 1; i <= 4; i++)
                {
                    GameLevelGroup group = data.AllLevels[i];
                    for (int j = 0; j < group.Levels.Count; j++)
                    {
                        GameLevel level = group.Levels[j];
                        if (level.HasBeenSolved)
                        {
                            awardAmount += 1000;
                        }
                    }
                }

                // Example: 6 solved levels, 2 unlocked objectives and 1 unlocked commendation give
                // 6000 + 1000 + 500 = 7500.
                foreach (Achievement achieve in Achievement.Objectives)
                {
                    if (achieve.IsUnlocked)
                    {
                        awardAmount += 500;
                    }
                }

                foreach (Achievement achieve in Achievement.Commendations)
                {
                    if (achieve.IsUnlocked)
                    {
                        awardAmount += 500;
                    }
                }
                // C0 formats the amount as currency with no decimals using the current culture, so
                // the symbol and separators vary by locale.
                return awardAmount.ToString("C0");
            }
        }

        private void UpdateManagerCommentsText(GameData data)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<b>Manager's Comments:</b>");
            sb.AppendLine();
            sb.Append(string.IsNullOrEmpty(data.EvaluationReport) ? "Report not yet available." : data.EvaluationReport);
            reportText.text = sb.ToString();
        }
    }
}
