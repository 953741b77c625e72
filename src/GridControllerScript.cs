using System;
using System.Collections;
using UnityEngine;
using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;
using MINELIX.LanguageArts.Scripts;

namespace MINELIX.LanguageArts
{
    /// <summary>
    /// Primarily handles user interactions and navigates between model and UI. (GridView, GameData, RulesController, PuzzleGrid)
    /// </summary>
    public class GridControllerScript : MonoBehaviour
    {
        // Fields with Inspector exposure this must stay here rather than moving to a Data container
        public RulesControllerScript rulesController;
        public GridViewScript gridView;

        /// <summary>
        /// Unity creates MonoBehaviours itself, so this constructor runs on Unity's side and must
        /// only touch plain data, not scene objects.
        /// </summary>
        private GridControllerScript()
        {
            // Instantiate game data pseudo-singleton
            this.Data = GameData.GetInstance();

            // Start in non-playing state
            this.PlayerState = GridPlayerState.NotInPlayer;
        }
        /// <summary>
        /// Shared game data from GameData.GetInstance(); all level, grid and solution state below
        /// is read and written through it.
        /// </summary>
        internal GameData Data { get; set; }
        /// <summary>
        /// Drives every button and coroutine guard in this class; starts as NotInPlayer until a
        /// level grid is set up.
        /// </summary>
        internal GridPlayerState PlayerState { get; set; }

        #region Grid UI Show/Hide
        // Forwards the show/hide calls for (in)activating puzzle grid UI

        internal void ShowLevelGridUI()
        {
            gridView.ShowLevelGridUI();
        }

        internal void HideLevelGridUI()
        {
            gridView.HideLevelGridUI();
        }
        #endregion

        #region Grid Setup and Reset
        // Restarts the puzzle grid since setup/edit/reset is all the same in this game.

        internal void SetupCurrentLevelGrid()
        {
            // The view is rebuilt before the state becomes Editing, so the buttons, cycle counter
            // and grid text refresh against the new grid.
            gridView.SetupCurrentLevelGrid();
            this.PlayerState = GridPlayerState.Editing;
            gridView.UpdateGridButtons(this.PlayerState);
            gridView.UpdateCycles();
            gridView.UpdateActiveGridText();
        }

        internal void ResetCurrentLevelGrid()
        {
            // Same order as setup; CompleteStopPlayer relies on this to leave the grid in Editing
            // with fresh buttons.
            gridView.ResetCurrentLevelGrid();
            this.PlayerState = GridPlayerState.Editing;
            gridView.UpdateGridButtons(this.PlayerState);
            gridView.UpdateCycles();
            gridView.UpdateActiveGridText();
        }
        #endregion

        #region Handling Grid and Active Grid Buttons

        internal void HandleGridButtonClick(ActiveGridButtonType buttonType)
        {
            // Switching start grids is only allowed while editing; during playback the active grid
            // and solution belong to the run.
            if(this.Data.CurrentGameState != GameState.InEditor || this.PlayerState != GridPlayerState.Editing)
            {
                throw new Exception("Tried to handle an active grid button click while not editing a level.");
            }

            // Any button type other than Previous, Next or Last leaves the target at 0, which
            // selects the first grid.
            int newTargetGridIndex = 0;
            if(buttonType == ActiveGridButtonType.Previous)
            {
                newTargetGridIndex = this.Data.CurrentLevel.CurrentStartGridIndex - 1;
            }
            else if(buttonType == ActiveGridButtonType.Next)
            {
                newTargetGridIndex = this.Data.CurrentLevel.CurrentStartGridIndex + 1;
            }
            else if(buttonType == ActiveGridButtonType.Last)
            {
                newTargetGridIndex = this.Data.CurrentLevel.StartGrids.Count - 1;
            }

            // Previous on grid 0 gives -1 and Next on the last grid gives Count, so both throw
            // instead of wrapping. With no start grids, even the first-grid case throws.
            if(newTargetGridIndex < 0 || newTargetGridIndex >= this.Data.CurrentLevel.StartGrids.Count)
            {
                throw new Exception(
                    string.Format("Tried to change the start grid to an index out of range: {0} (0 - {1})", newTargetGridIndex, this.Data.CurrentLevel.StartGrids.Count - 1)
                );
            }

            this.Data.CurrentLevel.CurrentStartGridIndex = newTargetGridIndex;
            // The active grid is a copy, so running the simulation never changes the stored start
            // grid.
            this.Data.CurrentLevel.ActiveGrid = new PuzzleGrid(this.Data.CurrentLevel.CurrentStartGrid);
            // Any solution recorded against the old start grid is dropped.
            this.Data.CurrentSolution = null;

            this.SetupCurrentLevelGrid();
        }

        internal void HandleGridButtonClick(PlayerButtonType buttonType)
        {
            if( buttonType == PlayerButtonType.Stop )
            {
                this.StopPlayer();
            }
            else if( buttonType == PlayerButtonType.Step )
            {
                // Step and Play run as coroutines so pawn animation can span frames; their state
                // guards drop clicks that arrive mid-move.
                this.StartCoroutine(this.StepPlayer());
            }
            else if( buttonType == PlayerButtonType.Play )
            {
                this.StartCoroutine(this.PlayPlayer(GridPlayerState.Playing));
            }
            else if( buttonType == PlayerButtonType.PlayFaster )
            {
                this.StartCoroutine(this.PlayPlayer(GridPlayerState.PlayingFaster));
            }
            else if( buttonType == PlayerButtonType.Pause )
            {
                this.PausePlayer();
            }
        }
        #endregion

        #region Handling Grid Player State

        internal void PausePlayer()
        {
            this.PlayerState = GridPlayerState.Paused;
        }

        /// <summary>
        /// playSpeed must be Playing or PlayingFaster. Calling this again while already playing
        /// only changes the speed of the running loop.
        /// </summary>
        internal IEnumerator PlayPlayer(GridPlayerState playSpeed)
        {
            // No other inputs should be received during movement.
            if(playSpeed != GridPlayerState.Playing && playSpeed != GridPlayerState.PlayingFaster)
            {
                throw new ArgumentException("playSpeed");
            }
            // Play is ignored during a step animation, outside the player, or after completion.
            // From Paused it resumes with the existing solution.
            if(this.PlayerState == GridPlayerState.StepMoving || this.PlayerState == GridPlayerState.NotInPlayer || this.PlayerState == GridPlayerState.Completed)
            {
                yield break;
            }

            // Pre-movement actions just like in StepPlayer
            if( this.PlayerState == GridPlayerState.StepShowingDirection )
            {
                this.rulesController.ClearDebugInfo();
                this.gridView.HideDesiredPawnAction();
            }

            // Initialize solution or update the starting grid for this attempt
            if( this.PlayerState == GridPlayerState.Editing )
            {
                // A new run starts from Editing. Snapshot 0 is the starting grid, so the first
                // cycle that changes nothing counts as not advancing.
                this.Data.CurrentSolution = new SolutionData();
                this.Data.CurrentSolution.Rules = this.Data.CountCurrentRules();
                this.Data.CurrentSolution.SnapshotHistory.Add(this.Data.CurrentLevel.ActiveGrid.ToString());
                // Colors are recorded only when both level and grid enable them, which keeps
                // SnapshotColors index-aligned with SnapshotHistory.
                if (this.Data.CurrentLevel.IsColorEnabled && this.Data.CurrentLevel.ActiveGrid.IsColorEnabled)
                {
                    this.Data.CurrentSolution.SnapshotColors.Add(this.Data.CurrentLevel.ActiveGrid.ToColorString());
                }
            }

            // Start moving and keep moving until something tells it to stop
            this.PlayerState = playSpeed;
            // If a loop from earlier is still animating, the state change above is enough: that
            // loop keeps running at the new speed, so starting a second one is skipped.
            if(this.gridView.IsAnimating)
            {
                // The pawns are still animating, let them stop before starting again.
                yield break;
            }
            while(this.PlayerState == GridPlayerState.Playing || this.PlayerState == GridPlayerState.PlayingFaster)
            {
                this.gridView.UpdateGridButtons(this.PlayerState);
                // Steps and Cycles grow before the move runs, so a cycle that ends the run is
                // still counted.
                this.Data.CurrentSolution.Steps += this.Data.CurrentLevel.ActiveGrid.CountSteps(this.Data.CurrentLevel);
                this.Data.CurrentSolution.Cycles++;
                this.gridView.UpdateCycles();
                this.Data.CurrentLevel.ActiveGrid.FindActiveActions(this.Data.CurrentLevel);
                this.Data.CurrentLevel.ActiveGrid.RunAllOccupantActions();
                yield return this.StartCoroutine( this.gridView.AnimatePawnAction(this.PlayerState) );

                // Stop during animation only sets Editing (see StopPlayer); the reset is done here
                // once the animation finishes.
                if( this.PlayerState == GridPlayerState.Editing )
                {
                    this.CompleteStopPlayer();
                    yield break;
                }

                // A snapshot is checked only after the animation, so the displayed grid matches
                // the recorded one.
                this.CheckAndUpdateSnapshot();

                // Completed is distinct from stopped. It means the simulation ended successfully (repeated a snapshot entirely or found the target grid).
                if( this.PlayerState == GridPlayerState.Completed )
                {
                    this.gridView.UpdateGridButtons(this.PlayerState);

                    // Perform the completion update
                    GameControllerScript gameController = FindObjectOfType<GameControllerScript>();
                    gameController.ReactToLevelCompletion();
                    yield break;
                }
                // Pause takes effect only between cycles. The current cycle always finishes its
                // animation first.
                if( this.PlayerState == GridPlayerState.Paused || this.PlayerState == GridPlayerState.Editing)
                {
                    this.gridView.UpdateGridButtons(this.PlayerState);
                    yield break;
                }
            }

            yield break;
        }

        internal IEnumerator StepPlayer()
        {
            // No other inputs should be received during movement.
            if(this.PlayerState == GridPlayerState.StepMoving || this.PlayerState == GridPlayerState.NotInPlayer)
            {
                yield break;
            }
            // Stepping is refused during continuous play and after completion; the player must
            // pause or stop first.
            if(this.PlayerState == GridPlayerState.Playing || this.PlayerState == GridPlayerState.PlayingFaster || this.PlayerState == GridPlayerState.Completed)
            {
                yield break;
            }

            // The direction the player chose is automatically chosen for each pawn and animated.
            if( this.PlayerState == GridPlayerState.StepShowingDirection )
            {
                this.rulesController.ClearDebugInfo();
                this.PlayerState = GridPlayerState.StepMoving;
                this.gridView.UpdateGridButtons(this.PlayerState);
                this.Data.CurrentSolution.Steps += this.Data.CurrentLevel.ActiveGrid.CountSteps(this.Data.CurrentLevel);
                this.Data.CurrentSolution.Cycles++;
                this.gridView.UpdateCycles();
                this.Data.CurrentLevel.ActiveGrid.RunAllOccupantActions();
                yield return this.StartCoroutine( this.gridView.AnimatePawnAction(this.PlayerState) );

                if( this.PlayerState == GridPlayerState.Editing )
                {
                    this.CompleteStopPlayer();
                    yield break;
                }

                // The direction arrows are hidden only after the move, so they stay visible while
                // the pawns animate.
                this.gridView.HideDesiredPawnAction();
                this.CheckAndUpdateSnapshot();

                // Completed is distinct from stopped. It means the simulation ended successfully (repeated a snapshot entirely or found the target grid).
                if( this.PlayerState == GridPlayerState.Completed )
                {
                    this.gridView.UpdateGridButtons(this.PlayerState);

                    // Perform the completion update
                    GameControllerScript gameController = FindObjectOfType<GameControllerScript>();
                    gameController.ReactToLevelCompletion();
                    yield break;
                }

                // After a step the player waits in StepInitial; the next Step press chooses and
                // shows new directions.
                this.PlayerState = GridPlayerState.StepInitial;
                this.gridView.UpdateGridButtons(this.PlayerState);
                yield break;
            }

            // Initialize solution or update the starting grid for this attempt
            if( this.PlayerState == GridPlayerState.Editing )
            {
                this.Data.CurrentSolution = new SolutionData();
                this.Data.CurrentSolution.Rules = this.Data.CountCurrentRules();
                this.Data.CurrentSolution.SnapshotHistory.Add(this.Data.CurrentLevel.ActiveGrid.ToString());
                if (this.Data.CurrentLevel.IsColorEnabled && this.Data.CurrentLevel.ActiveGrid.IsColorEnabled)
                {
                    this.Data.CurrentSolution.SnapshotColors.Add(this.Data.CurrentLevel.ActiveGrid.ToColorString());
                }
            }

            // First press of a step: actions are only chosen and displayed here, with nothing
            // moved yet.
            this.Data.CurrentLevel.ActiveGrid.FindActiveActions(this.Data.CurrentLevel);
            this.gridView.ShowDesiredPawnMovement();
            this.rulesController.ShowDebugInfo();
            this.PlayerState = GridPlayerState.StepShowingDirection;
            this.gridView.UpdateGridButtons(this.PlayerState);
        }

        // Parses the current grid and checks for repeats or completions
        private void CheckAndUpdateSnapshot()
        {
            // Color strings are compared only when both level and grid enable color; otherwise
            // null means letters alone decide a match.
            bool checkColors = this.Data.CurrentLevel.IsColorEnabled && this.Data.CurrentLevel.ActiveGrid.IsColorEnabled;
            string currentSnapshot = this.Data.CurrentLevel.ActiveGrid.ToString();
            string currentColors = checkColors ? this.Data.CurrentLevel.ActiveGrid.ToColorString() : null;

            // Check if this grid is a repeat of exactly the previous snapshot
            if( this.IsMatchLastStepInSnapshot(currentSnapshot, currentColors) )
            {
                this.PlayerState = GridPlayerState.Completed;
                this.Data.CurrentSolution.IsSolved = false;
                this.Data.CurrentSolution.IsNotAdvancing = true;
                // The final snapshot is still appended, so the history ends with the grid that
                // caused the stop.
                this.Data.CurrentSolution.SnapshotHistory.Add(currentSnapshot);
                if( checkColors )
                {
                    this.Data.CurrentSolution.SnapshotColors.Add(currentColors);
                }
                return;
            }
            // Check if this grid is a repeat from a previous step in the sequence
            else if( this.HasMatchAllStepsInSnapshot(currentSnapshot, currentColors) )
            {
                this.PlayerState = GridPlayerState.Completed;
                this.Data.CurrentSolution.IsSolved = false;
                this.Data.CurrentSolution.IsRepeating = true;
                this.Data.CurrentSolution.SnapshotHistory.Add(currentSnapshot);
                if( checkColors )
                {
                    this.Data.CurrentSolution.SnapshotColors.Add(currentColors);
                }
                return;
            }
            else
            {
                // Record this snapshot and continue
                this.Data.CurrentSolution.SnapshotHistory.Add(currentSnapshot);
                if( checkColors )
                {
                    this.Data.CurrentSolution.SnapshotColors.Add(currentColors);
                }

                // Check if the level was completed on this step
                if( this.Data.CurrentLevel.IsSolved(this.Data, this.Data.CurrentLevel.CurrentStartGrid, this.Data.CurrentLevel.ActiveGrid) )
                {
                    this.PlayerState = GridPlayerState.Completed;
                    this.Data.CurrentSolution.IsSolved = true;
                    this.Data.CurrentSolution.IsRepeating = false;
                    this.Data.CurrentSolution.IsNotAdvancing = false;
                }
            }
        }

        // Just checks if the given grid data is a match for the last step in the solution snapshot. Supports null match for color information.
        private bool IsMatchLastStepInSnapshot(string currentSnapshot, string colorSnapshot)
        {
            // SnapshotHistory always holds at least the starting snapshot, added when the run
            // began, so Count - 1 is valid.
            bool snapMatch = this.Data.CurrentSolution.SnapshotHistory[this.Data.CurrentSolution.SnapshotHistory.Count - 1] == currentSnapshot;
            if(colorSnapshot == null)
            {
                return snapMatch;
            }

            if(snapMatch == false)
            {
                return false;
            }
            // Relies on SnapshotColors being index-aligned with SnapshotHistory whenever
            // colorSnapshot is non-null.
            return this.Data.CurrentSolution.SnapshotColors[this.Data.CurrentSolution.SnapshotColors.Count - 1] == colorSnapshot;
        }

        // Just checks if the given grid data is a match for any step (including the last) in the solution snapshot. Supports null match for color information.
        private bool HasMatchAllStepsInSnapshot(string currentSnapshot, string colorSnapshot)
        {
            int index = 0;
            foreach (string snapshot in this.Data.CurrentSolution.SnapshotHistory)
            {
                if(snapshot == currentSnapshot)
                {
                    if(colorSnapshot == null)
                    {
                        return true;
                    }
                    // index follows SnapshotHistory, so SnapshotColors must have an entry for
                    // every snapshot when colors are checked.
                    if (this.Data.CurrentSolution.SnapshotColors[index] == colorSnapshot)
                    {
                        return true;
                    }
                }
                index++;
            }
            return false;
        }

        // Stops immediately if not in playing state, otherwise waits for the next pause
        internal void StopPlayer()
        {
            bool wasPlaying = false;
            // While a coroutine is moving pawns, the reset is left to that coroutine after its
            // animation, so the grid is not swapped mid-animation.
            if(this.PlayerState == GridPlayerState.StepMoving || this.PlayerState == GridPlayerState.Playing || this.PlayerState == GridPlayerState.PlayingFaster || this.gridView.IsAnimating)
            {
                wasPlaying = true;
            }
            // Editing is also the signal the running coroutines check to end after their current
            // animation.
            this.PlayerState = GridPlayerState.Editing;
            if(!wasPlaying)
            {
                this.CompleteStopPlayer();
            }
        }

        // Stops immediately in all cases. Always reset like when editing.
        private void CompleteStopPlayer()
        {
            this.gridView.HideDesiredPawnAction();
            this.rulesController.ClearDebugInfo();
            this.Data.CurrentSolution = null;
            // Restores a fresh copy of the current start grid and discards all run progress.
            this.Data.CurrentLevel.ActiveGrid = new PuzzleGrid(this.Data.CurrentLevel.CurrentStartGrid);
            this.ResetCurrentLevelGrid();
        }

        #endregion

        #region Handling Pawn Selection

        internal void HandlePawnClick(GameObject pawnUI, Pawn pawn)
        {
            // Toggle the selection. Let the UI show that selection happened.
            if(pawn.IsSelected == false)
            {
                this.SelectPawn(pawn);
            }
            else
            {
                this.ClearPawnSelection();
            }
        }

        // Clears all pawn selections
        internal void ClearPawnSelection()
        {
            GridCell[,] cells = this.Data.CurrentLevel.ActiveGrid.Cells;
            int rows = cells.GetLength(0);
            int columns = cells.GetLength(1);

            GridCell cell;
            for(int r = 0; r < rows; r++)
            {
                for(int c = 0; c < columns; c++)
                {
                    cell = cells[r,c];
                    // Clears every selected pawn rather than stopping at the first, so a stray
                    // extra selection is also cleared.
                    if(cell.HasOccupant && cell.Occupant.IsSelected)
                    {
                        // Found a selection!
                        cell.Occupant.IsSelected = false;
                        this.gridView.UpdateSelectedState(cell.Occupant);
                        this.rulesController.ClearDebugInfo();
                    }
                }
            }
        }

        // Ensures only the given pawn in the selection, with editability if that makes sense
        internal void SelectPawn(Pawn pawn)
        {
            // Turn off anyone else already selected. There should never be more than 0 or 1 at a time.
            this.ClearPawnSelection();

            // Now select the target pawn
            pawn.IsSelected = true;
            this.gridView.UpdateSelectedState(pawn);
            // The rule set is keyed by the pawn's letter, so pawns with the same letter share one
            // rule set.
            this.rulesController.SetEditableRuleSet(pawn.LiteralValue.ToString(), false, this.PlayerState == GridPlayerState.StepShowingDirection);
        }

        #endregion        
    }
}
