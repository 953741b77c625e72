/*
 * Drives the dialog text panel and the player's command history for the text view. Dialog runs
 * through a DialogSession whose CurrentIndex advances one statement per call, and a level's
 * generated dialog is shown first when one exists. Each normal advance notifies the game
 * controller. Finishing the last statement marks the intro or outro as seen and moves the game
 * state on. Submitted inputs are kept in a capped history that Update lets the player browse with
 * the arrow keys while in the editor.
 */
using System;
using System.Collections.Generic;
using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.GridModel;
using UnityEngine;
using UnityEngine.UI;

namespace MINELIX.LanguageArts {
    public class TextControllerScript : MonoBehaviour {

        /// <summary>
        /// Starts with an empty history and takes the GameData returned by GameData.GetInstance().
        /// </summary>
        public TextControllerScript() {
            this.PlayerInputHistory = new List<string>();
            this.Data = GameData.GetInstance();
        }

        public GameControllerScript gameController = null;

        public TextViewScript textView = null;

        internal List<string> PlayerInputHistory { get; private set; }
        /// <summary>
        /// A value of -1 means the player is not browsing; otherwise it is an index into
        /// PlayerInputHistory.
        /// </summary>
        internal int PlayerHistoryIndex { get; set; }
        /// <summary>
        /// Cap on stored inputs; once 100 are held, adding another drops the oldest.
        /// </summary>
        internal int PlayerHistoryMax { get { return 100; } }
        internal DialogSession CurrentDialogSession { get; set; }

        internal GameData Data { get; set; }

        /// <summary>
        /// On the splash screen this starts the game; in the three dialog states it advances the
        /// dialog; in any other state it does nothing.
        /// </summary>
        public void AdvanceDialogButtonClick() {
            if (this.Data.CurrentGameState == GameState.SplashScreen) {
                this.gameController.StartGame();
                return;
            }
            if (this.Data.CurrentGameState == GameState.InLevelSelectDialog ||
                this.Data.CurrentGameState == GameState.InLevelIntro ||
                this.Data.CurrentGameState == GameState.InLevelOutro) {
                this.AdvanceDialog();
                return;
            }
        }

        internal void AddToPlayerInputHistory(string input) {
            if (this.PlayerInputHistory.Count >= this.PlayerHistoryMax) {
                this.PlayerInputHistory.RemoveAt(0);
            }
            this.PlayerInputHistory.Add(input);
            // Adding an entry resets browsing, so the next Up arrow starts from the newest input.
            this.PlayerHistoryIndex = -1;
        }

        internal void ClearPlayerInputHistory() {
            this.PlayerInputHistory.Clear();
            this.PlayerHistoryIndex = -1;
        }

        internal void ClearDialog() {
            this.textView.ClearDialog();
        }

        internal void StartCurrentLevelIntroDialog() {
            this.StartDialogSession(this.Data.CurrentLevel.IntroDialog);
        }

        internal void StartDialogSession(DialogSession session) {
            if (session == null) {
                throw new ArgumentNullException("session");
            }
            this.CurrentDialogSession = session;

            // Setting the index to -1 makes the first AdvanceDialog show statement 0.
            this.CurrentDialogSession.CurrentIndex = -1; // force start
            this.AdvanceDialog(); // go
        }

        /// <summary>
        /// Example with three statements: successive calls move CurrentIndex from -1 to 0, then 1,
        /// then 2, where the session finishes; a fourth call throws.
        /// </summary>
        internal void AdvanceDialog() {
            // First check if there is a generated dialog
            if (this.Data.CurrentLevel != null) {
                // When a generated statement exists, it is shown instead, the session index does
                // not move, and the game controller is not notified on this path.
                var dialog = Data.CurrentLevel.GetGeneratedDialog(this.CurrentDialogSession);
                if (dialog != null) {
                    this.ShowDialog(dialog);
                    return;
                }
            }

            if (this.CurrentDialogSession == null || this.CurrentDialogSession.CurrentIndex >= this.CurrentDialogSession.Statements.Count - 1) {
                // Cannot advance dialog
                throw new Exception("Cannot advance dialog. Already at the end of the dialog session.");
            }

            this.CurrentDialogSession.CurrentIndex++; // advance index
            this.textView.AddDialog(this.CurrentDialogSession.Statements[this.CurrentDialogSession.CurrentIndex]);
            // Finishing runs right after the last statement is shown, not on a later click.
            if (this.CurrentDialogSession.CurrentIndex >= this.CurrentDialogSession.Statements.Count - 1) {
                // We are done. Finish the dialog
                if (this.CurrentDialogSession == this.Data.CurrentLevel.IntroDialog) {
                    this.Data.CurrentLevel.HasIntroBeenSeen = true;
                } else if (this.CurrentDialogSession == this.Data.CurrentLevel.OutroDialog) {
                    this.Data.CurrentLevel.HasOutroBeenSeen = true;
                }

                // Handle state change
                if (this.Data.CurrentGameState == GameState.InLevelSelectDialog) {
                    this.Data.CurrentGameState = GameState.InLevelSelect;
                } else if (this.Data.CurrentGameState == GameState.InLevelIntro) {
                    this.Data.CurrentGameState = GameState.InEditor;
                    UnityEngine.Object.FindObjectOfType<GridViewScript>().UpdateGridButtons(GridPlayerState.Editing);
                } else if (this.Data.CurrentGameState == GameState.InLevelOutro) {
                    this.Data.CurrentGameState = GameState.InEditor;
                    UnityEngine.Object.FindObjectOfType<GridViewScript>().UpdateGridButtons(GridPlayerState.Completed);
                }
            }
            // Called on every normal advance, whether or not the session has finished.
            this.gameController.NotifyDialogAdvance(this.CurrentDialogSession);
        }

        internal void ShowDialog(DialogStatement statement) {
            this.textView.AddDialog(statement);
        }

        /// <summary>
        /// Updates the active player input text to match the indicated player history index.
        /// </summary>
        void UpdateTextToPlayerHistory() {
            // Expects PlayerHistoryIndex to be within the list; Update only calls this after
            // leaving the index in range.
            this.textView.playerTextInput.text = this.PlayerInputHistory[this.PlayerHistoryIndex];
        }

        private void Update() {
            if (this.Data.CurrentGameState != GameState.InEditor) {
                return;
            }

            if (this.PlayerInputHistory.Count == 0)
                return;

            // Example with history a, b, c: Up shows c (index 2), the next Up shows b, then a, and
            // further Up presses stay on a. Down then moves back toward c and stops there.
            if (Input.GetKeyDown(KeyCode.UpArrow)) {
                if (this.PlayerHistoryIndex < 0) {
                    // Jump to the HEAD of the stack
                    this.PlayerHistoryIndex = this.PlayerInputHistory.Count - 1;
                } else if (this.PlayerHistoryIndex > 0) {
                    // Go one older
                    this.PlayerHistoryIndex--;
                }
                UpdateTextToPlayerHistory();
            } else if (Input.GetKeyDown(KeyCode.DownArrow)) {
                if (this.PlayerHistoryIndex < 0) {
                    // Do nothing
                    return;
                } else if (this.PlayerHistoryIndex < this.PlayerInputHistory.Count - 1) {
                    this.PlayerHistoryIndex++;
                }
                UpdateTextToPlayerHistory();
            }
        }
    }

}
