/*
 * Draws a puzzle level's grid in Unity UI and keeps it in step with the game model held by
 * GameData. SetupCurrentLevelGrid sizes the cells to the grid panel, then builds border lines,
 * walls, optional colored cell backgrounds and one object per literal or trash pawn, recording
 * each pawn's object in PawnMap. ResetCurrentLevelGrid rebuilds walls and contents using the sizes
 * already computed. During play the model applies a step first; the AnimatePawnAction coroutine
 * then reads the model to slide moved pawns, refresh letters and colors, and remove trashed pawns.
 * Other methods set button interactability, counters, selection sprites and action arrows from
 * PawnMap and the sprite and color tables loaded in Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;
using MINELIX.LanguageArts.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace MINELIX.LanguageArts
{
    public class GridViewScript : MonoBehaviour
    {
        /// <summary>
        /// Both spacing values are zero, so the spacing and padding terms in
        /// CalculateGridDimensions drop out and cells sit edge to edge.
        /// </summary>
        float cellSpacing = 0;
        float gridPadding = 0;

        public GameObject levelDisplayPanel;
        public GameObject gridPanel;
        public GameObject gridButtonsPanel;
        public GameObject gridCellPrefab;
        public GameObject gridTextPrefab;
        public GameObject gridCellBordersPanel;
        public GameObject gridOutsideBordersPanel;
        public GameObject gridWallsPanel;
        public GameObject gridBackgroundsPanel;
        public Image gridBorderImage;
        public GameObject playerButtonPrefab;
        public GameObject trashPanelPrefab;

        public List<Button> playerButtons;
        public List<Button> activeGridButtons;

        public Text cyclesText;
        public Text activeGridText;

        /// <summary>
        /// True only while AnimatePawnAction is running its frames; it is set at the start of the
        /// coroutine and cleared after trashed pawns are removed.
        /// </summary>
        public bool IsAnimating { get; set; }

        private Sprite tileBackground;
        private Sprite tileBackgroundSelected;
        private Sprite trashEmptySprite;
        private Sprite trashFullSprite;

        /// <summary>
        /// Filled in Start; LookupColor falls back to white for any key not added there, so lookups
        /// made before Start all return white.
        /// </summary>
        private Dictionary<GridCellColor, Color> ColorMap { get; set; } = new Dictionary<GridCellColor, Color>();
        private GameData Data { get; set; } = GameData.GetInstance();
        private GridControllerScript GridController { get; set; }
        /// <summary>
        /// Links each model pawn to its on-screen object. Objects for literal pawns carry a
        /// GridTextScript holding the row and column last drawn, child 1 holds the action arrow
        /// image and child 2 the color overlay image.
        /// </summary>
        private Dictionary<Pawn, GameObject> PawnMap { get; set; } = new Dictionary<Pawn, GameObject>();
        /// <summary>
        /// Keyed by direction codes plus "NO", "ADD", "SUB" and "COLOR"; a key that Start did not
        /// load makes the indexer throw KeyNotFoundException.
        /// </summary>
        internal Dictionary<string, Sprite> DirectionSprites { get; set; } = new Dictionary<string, Sprite>();
        private List<Image> BorderImages { get; set; } = new List<Image>();
        private List<Image> WallImages { get; set; } = new List<Image>();
        /// <summary>
        /// Indexed [row, column]; allocated only when the grid has color or colored backgrounds,
        /// and reset to null when contents are destroyed, so every reader checks for null first.
        /// </summary>
        private GameObject[,] CellBackgrounds {get;set;} = null;
        /// <summary>
        /// CellSize and both paddings are written only by CalculateGridDimensions, so
        /// ResetCurrentLevelGrid and the animation rely on SetupCurrentLevelGrid having run for the
        /// same grid size.
        /// </summary>
        private float CellSize {get;set;}
        private float VerticalPadding {get;set;}
        private float HorizontalPadding {get;set;}
        /// <summary>
        /// Matches the 3-unit thickness of the outer border lines drawn in SetupCurrentLevelGrid.
        /// </summary>
        private float WallThickness {get;set;} = 3;

        internal void ShowLevelGridUI()
        {
            levelDisplayPanel.SetActive(true);
        }

        internal void HideLevelGridUI()
        {
            levelDisplayPanel.SetActive(false);
        }

        /// <summary>
        /// Swaps the pawn's tile sprite between normal and selected; throws for a null pawn or for
        /// one that has no object in PawnMap, which includes pawns already removed after being
        /// trashed.
        /// </summary>
        internal void UpdateSelectedState(Pawn pawn)
        {
            if (pawn == null) {
                throw new ArgumentNullException("pawn");
            }

            if (!PawnMap.ContainsKey(pawn)) {
                throw new ArgumentException("pawn");
            }

            GameObject gridItem = PawnMap[pawn];
            Image image = gridItem.GetComponent<Image>();
            image.sprite = pawn.IsSelected ? tileBackgroundSelected : tileBackground;
        }

        /// <summary>
        /// Sets each player control and each start-grid navigation button from the current player
        /// state. A state matched by none of the branches leaves that player button as it was.
        /// </summary>
        internal void UpdateGridButtons(GridPlayerState playerState)
        {
            #region PlayerButtons
            foreach (var button in playerButtons) {
                PlayerButtonScript script = button.GetComponent<PlayerButtonScript>();

                //When checking all solutions, disable all buttons
                if (playerState == GridPlayerState.NotInPlayer || playerState == GridPlayerState.StepMoving || playerState == GridPlayerState.CheckingAllSolutions) {
                    //Disable all player buttons
                    button.interactable = false;
                }
                else if (playerState == GridPlayerState.Completed) {
                    // Once a run completes, only Stop stays usable.
                    button.interactable = (script.buttonType == PlayerButtonType.Stop);
                }
                else if (playerState == GridPlayerState.Editing) {
                    // While editing, every typed button except Pause is enabled.
                    button.interactable = !(script.buttonType == PlayerButtonType.NotSet || script.buttonType == PlayerButtonType.Pause);
                }
                else if (playerState == GridPlayerState.StepInitial || playerState == GridPlayerState.StepShowingDirection || playerState == GridPlayerState.Paused) {
                    button.interactable = !(script.buttonType == PlayerButtonType.Pause);
                }
                else if (playerState == GridPlayerState.Playing) {
                    // During normal play Step and Play are off, leaving PlayFaster, Pause and the
                    // rest usable; the faster branch below instead turns off Step and PlayFaster.
                    button.interactable = !(script.buttonType == PlayerButtonType.Step || script.buttonType == PlayerButtonType.Play);
                }
                else if (playerState == GridPlayerState.PlayingFaster) {
                    button.interactable = !(script.buttonType == PlayerButtonType.Step || script.buttonType == PlayerButtonType.PlayFaster);
                }
            }
            #endregion

            #region ActiveGridButtons
            foreach (var button in activeGridButtons) {
                ActiveGridButtonScript script = button.GetComponent<ActiveGridButtonScript>();

                // Start grids can be switched only while editing, so every navigation button is
                // disabled in any other state.
                if (playerState != GridPlayerState.Editing) {
                    button.interactable = false;
                }
                else if (script.buttonType == ActiveGridButtonType.First || script.buttonType == ActiveGridButtonType.Previous) {
                    // The First and Previous buttons are enabled only when there is a start grid
                    // before the current one.
                    button.interactable = (Data.CurrentLevel.CurrentStartGridIndex > 0);
                }
                else {
                    // The remaining navigation buttons need a later start grid; with 3 start grids
                    // at index 2 they are disabled, while at index 0 they are enabled and First
                    // and Previous are not.
                    button.interactable = (Data.CurrentLevel.CurrentStartGridIndex < Data.CurrentLevel.StartGrids.Count - 1);
                }
            }
            #endregion
        }

        /// <summary>
        /// Shows the current solution's cycle count, or "0" when there is no solution or the count
        /// is negative.
        /// </summary>
        internal void UpdateCycles()
        {
            if (Data.CurrentSolution != null && Data.CurrentSolution.Cycles >= 0) {
                cyclesText.text = Data.CurrentSolution.Cycles.ToString();
            }
            else {
                cyclesText.text = "0";
            }
        }

        /// <summary>
        /// The index is zero-based, so the first of three start grids shows as "1/3"; a level or
        /// start grid list that is missing shows "0/0".
        /// </summary>
        internal void UpdateActiveGridText()
        {
            if (Data.CurrentLevel == null || Data.CurrentLevel.StartGrids == null) {
                activeGridText.text = "0/0";
            }
            else {
                activeGridText.text = $"{Data.CurrentLevel.CurrentStartGridIndex + 1}/{Data.CurrentLevel.StartGrids.Count}";
            }
        }


        /// <summary>
        /// Fully transparent black, used as the default color overlay on pawns and as the mapped
        /// value for GridCellColor.Transparent.
        /// </summary>
        private static Color transparent = new Color(0,0,0,0);

        /// <summary>
        /// Shows on each literal pawn an arrow or action icon for what it plans to do next. A move
        /// toward Here, or no planned action, gets the "NO" sprite, and in that case the arrow's
        /// previous tint is left unchanged.
        /// </summary>
        internal void ShowDesiredPawnMovement()
        {
            foreach (var pawn in PawnMap.Keys) {
                if (!pawn.IsLiteral) { continue; }

                GameObject parent = PawnMap[pawn];
                RectTransform rectTransform = parent.GetComponent<RectTransform>();
                // Child 1 of the pawn prefab is the arrow overlay image.
                Image overlayArrow = rectTransform.GetChild(1).GetComponent<Image>();

                Sprite arrowSprite = DirectionSprites["NO"];
                if (pawn.DesiredAction != null && pawn.DesiredAction.ActionType == PawnActionType.Move && pawn.DesiredMovement != GridDirection.Here) {
                    // The direction's Code must be one of the keys loaded in Start.
                    arrowSprite = DirectionSprites[pawn.DesiredMovement.Code];
                    overlayArrow.color = Color.green;
                }
                else if (pawn.DesiredAction != null && pawn.DesiredAction.ActionType == PawnActionType.Add) {
                    arrowSprite = DirectionSprites["ADD"];
                    overlayArrow.color = Color.cyan;
                }
                else if (pawn.DesiredAction != null && pawn.DesiredAction.ActionType == PawnActionType.Subtract) {
                    arrowSprite = DirectionSprites["SUB"];
                    overlayArrow.color = Color.cyan;
                }
                else if (pawn.DesiredAction != null && pawn.DesiredAction.ActionType == PawnActionType.Color) {
                    arrowSprite = DirectionSprites["COLOR"];
                    // Color actions tint the icon with the color the pawn will apply, via the same
                    // table as the cell backgrounds.
                    overlayArrow.color = LookupColor(pawn.DesiredAction.ColorValue);
                }
                overlayArrow.sprite = arrowSprite;
            }
        }

        /// <summary>
        /// Resets only the arrow sprite to "NO"; the tint set by ShowDesiredPawnMovement stays on
        /// the image.
        /// </summary>
        internal void HideDesiredPawnAction()
        {
            foreach (var pawn in PawnMap.Keys) {
                if (!pawn.IsLiteral) { continue; }

                GameObject parent = PawnMap[pawn];
                Transform rectTransform = parent.GetComponent<Transform>();
                rectTransform.GetChild(1).GetComponent<Image>().sprite = DirectionSprites["NO"];
            }
        }

        /// <summary>
        /// Coroutine that shows one step the model has already applied: moved literal pawns slide
        /// from their drawn cell to their model cell, trash cans receiving a pawn bulge halfway,
        /// then letters, colors and trashed pawns are brought up to date. Only the stepping and
        /// playing states are accepted; any other throws before IsAnimating is set.
        /// </summary>
        internal IEnumerator AnimatePawnAction(GridPlayerState playerState)
        {
            switch (playerState) {
                case GridPlayerState.StepMoving: case GridPlayerState.Playing: case GridPlayerState.PlayingFaster:
                    break;
                default:
                    throw new ArgumentException("playerState");
            }

            IsAnimating = true;

            // A normal step takes half a second and a fast step 0.05 seconds.
            var durationInSeconds = playerState == GridPlayerState.PlayingFaster ? 0.05f : 0.5f;
            var animationStart = DateTime.Now;
            TimeSpan animationDuration = TimeSpan.FromSeconds(durationInSeconds);
            var animationEnd = animationStart + animationDuration;
            float cellSize = CellSize;
            float vPadding = VerticalPadding;
            float hPadding = HorizontalPadding;

            // Compute what pawns will have moved, and their original and desired grid positions
            List<Pawn> movingPawns = new List<Pawn>();
            // Pixel start and end of each moving pawn, taken before the frame loop so every frame
            // interpolates between the same two points.
            Dictionary<Pawn, Vector2> originalPositions = new Dictionary<Pawn, Vector2>();
            Dictionary<Pawn, Vector2> desiredPositions = new Dictionary<Pawn, Vector2>();
            List<Pawn> trashToBulge = new List<Pawn>();
            foreach (var pawn in PawnMap.Keys) {
                if (!pawn.IsLiteral) { continue; }

                // Check the desired position against the actual location in the data model
                // (Remember, the pawn in the actual data model has taken the action already.)
                GridPosition actualPosition = Data.CurrentLevel.ActiveGrid.FindPawnPosition(pawn);
                // The model already holds the post-step position, so comparing it with the row and
                // column stored on the pawn's object tells whether the pawn moved.
                GridCell actualCell = Data.CurrentLevel.ActiveGrid.GetCell(actualPosition.Row, actualPosition.Column);
                // If this cell has an occupant that is trash, highlight it because
                // it is about to trash a pawn.
                if (actualCell.HasOccupant && actualCell.Occupant.OccupantType == PawnType.Trash) {
                    // A literal pawn standing in a trash cell is about to be trashed, so that
                    // trash can is queued to show its full sprite.
                    trashToBulge.Add(actualCell.Occupant);
                }
                GridTextScript pawnButtonState = PawnMap[pawn].GetComponent<GridTextScript>();
                if (actualPosition.Row != pawnButtonState.Row || actualPosition.Column != pawnButtonState.Column) {
                    movingPawns.Add(pawn);

                    RectTransform rectTransform = pawnButtonState.GetComponent<RectTransform>();
                    var vRectPos = new Vector2(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y);
                    originalPositions[pawn] = vRectPos;
                    float desiredLeft = GetColumnLeft(actualPosition.Column);
                    float desiredTop = GetRowTop(actualPosition.Row);
                    desiredPositions[pawn] = new Vector2(desiredLeft, desiredTop);

                    // Update the pawn's position in the button data (so that the next animation computation does not
                    // add this pawn in if it has not moved to a new grid cell).
                    pawnButtonState.Row = actualPosition.Row;
                    // Storing the new cell here keeps a later step from re-animating a pawn that
                    // did not move again.
                    pawnButtonState.Column = actualPosition.Column;
                }
            }

            // Set a mark at halfway through the animation that triggers to draw the
            // "full" trash can that is about to suck up a pawn.
            var currentTime = DateTime.Now;
            bool isTrashBulged = false;
            while (currentTime < animationEnd) {
                // Fraction of the duration elapsed, from wall-clock ticks; for example with 0.5 s
                // total and 0.2 s left it is 1 - 0.2/0.5 = 0.6, so a pawn is drawn 60% of the way
                // to its target.
                var animationRatio = 1 - ((float)(animationEnd - currentTime).Ticks / (float)animationDuration.Ticks);

                // If it's past the half way point and the trash is not yet bulged
                if (!isTrashBulged && animationRatio >= 0.50) {
                    // The flag keeps the full-trash sprite from being set again on later frames.
                    isTrashBulged = true;
                    foreach (var trash in trashToBulge) {
                        GameObject trashButton = PawnMap[trash];
                        trashButton.GetComponent<Image>().sprite = trashFullSprite;
                    }
                }

                // Move the pawns on screen
                foreach (var pawn in movingPawns) {
                    Vector2 orig = originalPositions[pawn];
                    Vector2 dest = desiredPositions[pawn];
                    if (PawnMap.ContainsKey(pawn)) {
                        GameObject gameObject = PawnMap[pawn];
                        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
                        rectTransform.anchoredPosition = Vector2.Lerp(orig, dest, animationRatio);
                    }
                    else {
                        Debug.LogError($"GridViewScript.AnimatePawnMovement - Unable to find pawn to animate: {pawn.ToString()}");
                    }
                }

                currentTime = DateTime.Now;
                // Yields one frame so the UI redraws between steps of the interpolation.
                yield return null;
            }

            // Ensure that all the moving pawns are at their final locations
            foreach (var pawn in movingPawns) {
                if (!PawnMap.ContainsKey(pawn)) {
                    Debug.Log($"When moving pawns to their final animated position, found a pawn marked as moving that was not in the PawnMap: {pawn}");
                    continue;
                }
                GameObject gameObject = PawnMap[pawn];
                RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
                rectTransform.anchoredPosition = desiredPositions[pawn];

                // Immediately update cell color when a color pawn moves to a new grid position
                if (Data.CurrentLevel.IsColorEnabled && Data.CurrentLevel.ActiveGrid.IsColorEnabled && CellBackgrounds != null && pawn.IsColorEnabled) {
                    GridPosition actualPosition = Data.CurrentLevel.ActiveGrid.FindPawnPosition(pawn);
                    var cellBackgroundGameObject = CellBackgrounds[actualPosition.Row, actualPosition.Column];
                    Image cellBackgroundImage = cellBackgroundGameObject.GetComponent<Image>();
                    // A color pawn stains the cell it lands in, so the background takes the pawn's
                    // color as soon as the pawn arrives.
                    cellBackgroundImage.color = LookupColor(pawn.Color);
                }
            }

            // Update all the text pawn values
            foreach (var pawn in PawnMap.Keys) {
                if (!pawn.IsLiteral) { continue; }
                GameObject gameObject = PawnMap[pawn];

                Text gameText = gameObject.GetComponentInChildren<Text>();
                // The text's first character is compared with the pawn's value, so only pawns
                // whose letter changed during the step are redrawn.
                if (gameText.text[0] != pawn.LiteralValue) {
                    gameText.text = pawn.LiteralValue.ToString();
                    // If this is the selected pawn, change rule set
                    if (pawn.IsSelected) {
                        // Keeps the editable rule set tied to the selected pawn's new letter;
                        // createIfNone is false, so no rule set is created for a letter that has
                        // none.
                        GameControllerScript.GetInstance().rulesController.SetEditableRuleSet(pawn.LiteralValue.ToString(), createIfNone: false, showDebugInfo: false);
                    }
                }
            }

            // Repaints every colored cell and pawn overlay from the model after the step.
            UpdateColors();

            // Trash any trashed object and remove them from the PawnMap
            List<Pawn> trashedPawns = new List<Pawn>();
            // Trash cans go back to the empty sprite, and every pawn listed in a can's
            // TrashedPawns loses its object.
            foreach (var trash in trashToBulge) {
                GameObject trashButton = PawnMap[trash];
                trashButton.GetComponent<Image>().sprite = trashEmptySprite;

                foreach (var otherPawn in PawnMap.Keys) {
                    if (trash.TrashedPawns.Contains(otherPawn)) {
                        GameObject gameObject = PawnMap[otherPawn];
                        // Detached first because Destroy only takes effect at the end of the
                        // frame, and until then the object would still be in the panel's
                        // hierarchy.
                        gameObject.transform.SetParent(null);
                        Destroy(gameObject);
                        trashedPawns.Add(otherPawn);
                    }
                }
            }

            // Map entries are removed after the enumeration above, since removing keys from
            // PawnMap while enumerating its Keys would throw InvalidOperationException.
            foreach (var tPawn in trashedPawns) {
                PawnMap.Remove(tPawn);
            }

            IsAnimating = false;
        }

        /// <summary>
        /// Runs only when both the level and its active grid enable color. Cells whose model color
        /// is null keep their current background, and every color-enabled pawn in PawnMap has its
        /// child 2 overlay tinted.
        /// </summary>
        internal void UpdateColors()
        {
            if (Data.CurrentLevel.IsColorEnabled && Data.CurrentLevel.ActiveGrid.IsColorEnabled) {
                if (CellBackgrounds != null && CellBackgrounds.Length > 0) {
                    for (int row = 0; row < Data.CurrentLevel.ActiveGrid.Rows; row++) {
                        for (int column = 0; column < Data.CurrentLevel.ActiveGrid.Columns; column++) {
                            GridCell gridCell = Data.CurrentLevel.ActiveGrid.GetCell(row, column);
                            if (gridCell.Color != null) {
                                var backgroundGameObject = CellBackgrounds[row, column];
                                var backgroundImage = backgroundGameObject.GetComponent<Image>();
                                backgroundImage.color = LookupColor(gridCell.Color);
                            }
                        }
                    }
                }

                foreach (var pawn in PawnMap.Keys) {
                    if (!pawn.IsColorEnabled) {
                        continue;
                    }
                    GameObject parent = PawnMap[pawn];
                    Image overlay = parent.transform.GetChild(2).GetComponent<Image>();
                    overlay.color = LookupColor(pawn.Color);
                }
            }
        }

        /// <summary>
        /// Rebuilds walls and pawn objects for the active grid using the CellSize and paddings from
        /// the last SetupCurrentLevelGrid; border lines are kept, so the grid must have the same
        /// row and column counts.
        /// </summary>
        internal void ResetCurrentLevelGrid()
        {
            RectTransform gridPanelTransform = gridPanel.GetComponent<RectTransform>();
            ClearAndDrawWalls(Data.CurrentLevel.ActiveGrid);
            DestroyGridContentObjects(gridPanelTransform);
            CreateGridContentObjects(gridPanelTransform);
            UpdateCycles();
        }

        /// <summary>
        /// Full rebuild for a new grid: recompute cell size, clear old borders and contents, draw
        /// outer and inner lines, walls and contents, then size the layout element to the grid's
        /// height.
        /// </summary>
        internal void SetupCurrentLevelGrid()
        {
            CalculateGridDimensions();
            RectTransform gridPanelTransform = gridPanel.GetComponent<RectTransform>();
            DestroyGridBorderObjects(gridPanelTransform);
            DestroyGridContentObjects(gridPanelTransform);

            //Create Grid Borders based on layout
            Vector2 borderPos;

            var grid = Data.CurrentLevel.ActiveGrid;

            //Create cell borders
            var borderGridWidthVertical = grid.Columns * CellSize;
            var borderPosVertical = HorizontalPadding + borderGridWidthVertical / 2.0f;
            // A grid with 4 rows gets 5 horizontal lines, i = 0 to 4, and only the first and last
            // are outer borders.
            for (var i = 0; i <= grid.Rows; i++)
            {
                var isBorder = i == 0 || i == grid.Rows;
                // Outer lines are 3 units thick and black and go on the outside panel; inner ones
                // are 1 unit and gray.
                var borderHeight = isBorder ? 3 : 1.0f;
                var color = isBorder ? Color.black : Color.gray;

                var border = Instantiate(gridBorderImage, isBorder ? gridOutsideBordersPanel.transform : gridCellBordersPanel.transform);
                BorderImages.Add(border);
                border.color = color;
                var rectTransform = border.GetComponent<RectTransform>();
                borderPos = new Vector2(borderPosVertical, VerticalPadding - i * CellSize);

                rectTransform.localPosition = borderPos;
                // Outer lines are 2 units longer than the grid so they overlap at the corners.
                rectTransform.sizeDelta = new Vector2(isBorder ? borderGridWidthVertical + 2.0f : borderGridWidthVertical, borderHeight);
            }

            var borderGridHeightHorizontal = grid.Rows * CellSize;
            // Vertical lines are centred half the grid height below the top edge, with their x
            // stepping one CellSize per column.
            var borderPosHorizontal = VerticalPadding - borderGridHeightHorizontal / 2.0f;
            for (var i = 0; i <= grid.Columns; i++)
            {
                var isBorder = i == 0 || i == grid.Columns;
                var borderWidth = isBorder ? 3 : 1.0f;
                var color = isBorder ? Color.black : Color.gray;

                var border = Instantiate(gridBorderImage, isBorder ? gridOutsideBordersPanel.transform : gridCellBordersPanel.transform);
                BorderImages.Add(border);
                border.color = color;
                var rectTransform = border.GetComponent<RectTransform>();
                borderPos = new Vector2(HorizontalPadding + i * CellSize, borderPosHorizontal);

                rectTransform.localPosition = borderPos;
                rectTransform.sizeDelta = new Vector2(borderWidth, isBorder ? borderGridHeightHorizontal + 2.0f : borderGridHeightHorizontal);
            }

            ClearAndDrawWalls(grid);

            CreateGridContentObjects(gridPanelTransform);

            
            var layoutElement = gridPanel.GetComponent<LayoutElement>();
            layoutElement.preferredHeight = grid.Rows * CellSize;
            UpdateCycles();
        }

        /// <summary>
        /// Destroys walls drawn for the previous grid and draws one bar for each wall in the given
        /// grid, positioned with the current CellSize and paddings.
        /// </summary>
        private void ClearAndDrawWalls(PuzzleGrid grid)
        {
            //Remove Walls before redrawing (if walls are changed from last grid while same level)
            foreach (var wall in WallImages)
            {
                wall.transform.SetParent(null);
                Destroy(wall.gameObject);
            }
            WallImages.Clear();

            //Create wall borders based on level design
            for (var r = 0; r < grid.Rows; r++)
            {
                for (var c = 0; c < grid.Columns; c++)
                {
                    // Only left and top edges are queried, so each interior edge is looked up
                    // once, from the cell to its right or below; edges in row 0 or column 0 are
                    // skipped because the outer border already lies there.
                    var left = c > 0 && grid.HasWall(r, c, GridDirection.Left);
                    var up = r > 0 && grid.HasWall(r, c, GridDirection.Up);

                    if (left)
                    {
                        var wall = Instantiate(gridBorderImage, gridOutsideBordersPanel.transform);
                        WallImages.Add(wall);
                        var wallRectTransform = wall.GetComponent<RectTransform>();
                        // A left wall is a vertical bar centred on the cell's left edge and
                        // halfway down its row, for example x = 10 + 2 * 95 = 200 for column 2
                        // with padding 10 and CellSize 95.
                        var wallPos = new Vector2(HorizontalPadding + (c * CellSize), VerticalPadding - (r + 0.5f) * CellSize);
                        wallRectTransform.localPosition = wallPos;
                        wallRectTransform.sizeDelta = new Vector2(WallThickness, CellSize);
                    }

                    if (up)
                    {
                        var wall = Instantiate(gridBorderImage, gridOutsideBordersPanel.transform);
                        WallImages.Add(wall);
                        var wallRectTransform = wall.GetComponent<RectTransform>();
                        // A top wall is a horizontal bar centred on the cell's top edge and
                        // halfway across its column.
                        var wallPos = new Vector2(HorizontalPadding + (c + 0.5f) * CellSize, VerticalPadding - (r * CellSize));
                        wallRectTransform.localPosition = wallPos;
                        wallRectTransform.sizeDelta = new Vector2(CellSize, WallThickness);
                    }
                }
            }
        }

        private float GetColumnLeft(int column) { 
            return HorizontalPadding + column * CellSize;
        }

        /// <summary>
        /// Negative because rows go down the panel while UI y grows upward; with padding 0 and
        /// CellSize 95, row 2 is at -190.
        /// </summary>
        private float GetRowTop(int row)
        {
            return -1.0f * (VerticalPadding + row * CellSize);
        }

        /// <summary>
        /// Picks a square cell size that fits both the panel width and a fixed height of 380, then
        /// centres the grid horizontally. For a 400-wide panel and a 4 by 4 grid, cells could be
        /// 100 wide or 95 high, so CellSize is 95 and HorizontalPadding is round((400 - 95 - 95 *
        /// 3) / 2) = 10.
        /// </summary>
        private void CalculateGridDimensions()
        {
            RectTransform rectTransform = gridPanel.GetComponent<RectTransform>();
            PuzzleGrid grid = Data.CurrentLevel.ActiveGrid;

            //Size of grid panel
            var availableWidth = rectTransform.rect.width - gridPadding * 2 - (grid.Columns - 1) * cellSpacing;
            var availableHeight = 380 - gridPadding * 2 - (grid.Rows - 1) * cellSpacing;
            var cellWidth = availableWidth / grid.Columns;
            var cellHeight = availableHeight / grid.Rows;

            //Minimum size to fit in all 4 corners
            CellSize = Math.Min(cellWidth, cellHeight);

            //Vertical: 0 - always at top of gridPanel
            VerticalPadding = 0;

            //Horizontal: find the left-most cell's left corner
            //  = (1/2 panel length) - 1/2 cell length - (column - 1)*(1/2 cell length + cell spacing)
            //Rounding will likely fix errors when CellSize happens to work out to weird decimals
            HorizontalPadding = (float) Math.Round((rectTransform.rect.width - gridPadding * 2.0f - CellSize - (CellSize + cellSpacing) * (grid.Columns - 1)) / 2.0f);
        }

        /// <summary>
        /// Instantiates, for each cell, an optional background plus an object for any literal or
        /// trash occupant, placing each at the cell's top-left corner and registering pawn objects
        /// in PawnMap. Callers destroy old contents first, since PawnMap entries are overwritten
        /// without destroying what they held.
        /// </summary>
        private void CreateGridContentObjects(Transform gridPanelTransform)
        {
            PuzzleGrid grid = Data.CurrentLevel.ActiveGrid;

            //Cell content scaled relative to cell size.
            Vector3 textScale = new Vector3(CellSize / 100f, CellSize / 100f, 1);
            Vector3 bgScale = textScale * 1.0f;

            if (grid.IsColorEnabled || grid.IsColorBackgroundEnabled) {
                // Allocated under the same condition that creates backgrounds below, so the array
                // is non-null whenever the color branch for pawns later reads it.
                CellBackgrounds = new GameObject[grid.Rows, grid.Columns];
            }

            for (int i = 0; i < grid.Rows; i++) {
                for (int j = 0; j < grid.Columns; j++) {
                    GridCell cell = grid.GetCell(i, j);

                    //Pixel position from GUI element top left corner, based on cell size
                    float setX = GetColumnLeft(j);
                    float setY = GetRowTop(i);

                    //Now that we have location on screen, load prefab cell at that location
                    if (grid.IsColorEnabled || grid.IsColorBackgroundEnabled) {
                        GameObject cellObject = Instantiate(gridCellPrefab, new Vector3(0 , 0, 0), Quaternion.identity, gridBackgroundsPanel.transform);
                        CellBackgrounds[i, j] = cellObject;
                        RectTransform cellRect = cellObject.GetComponent<RectTransform>();
                        // Background cells are parented to a separate panel so they draw apart
                        // from the pawn objects.
                        cellRect.anchoredPosition = new Vector2(setX, setY);
                        cellRect.localScale = bgScale;

                        // Set the color of the cell
                        if (cell.Color != null)
                        {
                            var cellImage = cellObject.GetComponent<Image>();
                            cellImage.color = LookupColor(cell.Color);
                        }
                    }

                    if (cell.HasOccupant) 
                    {
                        if (cell.Occupant.IsLiteral) {
                            GameObject gridText = Instantiate(gridTextPrefab, new Vector3(0, 0, 0), Quaternion.identity, gridPanelTransform);
                            GridTextScript gridTextScript = gridText.GetComponent<GridTextScript>();
                            gridTextScript.Pawn = cell.Occupant;
                            gridTextScript.Row = i;
                            gridTextScript.Column = j;

                            //Save the GameObject/Pawn pair in the map
                            PawnMap[cell.Occupant] = gridText;

                            //transparent by default
                            var overlay = gridText.transform.GetChild(2).GetComponent<Image>();
                            overlay.color = transparent;

                            RectTransform gridTextRect = gridText.GetComponent<RectTransform>();
                            gridTextRect.anchoredPosition = new Vector2(setX, setY);
                            gridTextRect.localScale = textScale;

                            //Assign text
                            Text gameTextObj = gridText.GetComponentInChildren<Text>();
                            gameTextObj.text = cell.Occupant.LiteralValue.ToString();

                            // Set the color of the background cell and pawn circle overlay
                            if (grid.IsColorEnabled && cell.Occupant.IsColorEnabled)
                            {
                                // Safe to index because IsColorEnabled is one of the conditions
                                // under which the array was allocated.
                                var cellBackgroundGameObject = CellBackgrounds[i, j];

                                //Note: not all pawns are color pawns, so not everything has colors

                                var cellImage = cellBackgroundGameObject.GetComponent<Image>();
                                var color = LookupColor(cell.Occupant.Color);
                                cellImage.color = color;

                                var overlayImage = gridText.transform.GetChild(2).GetComponent<Image>();
                                overlayImage.color = color;
                            }
                        }
                        
                        if (cell.Occupant.OccupantType == PawnType.Trash) {
                            //create trash can pawn
                            GameObject trash = Instantiate(trashPanelPrefab, gridPanelTransform);
                            PawnMap[cell.Occupant] = trash;

                            //Avoids having to activate the gameobject in the inspector
                            trash.SetActive(true);

                            RectTransform trashRect = trash.GetComponent<RectTransform>();
                            trashRect.anchoredPosition = new Vector2(setX, setY);
                            trashRect.localScale = textScale;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns white for any color missing from ColorMap.
        /// </summary>
        private Color LookupColor(GridCellColor gridColor) {
            if (ColorMap.ContainsKey(gridColor)) {
                return ColorMap[gridColor];
            }
            return Color.white;
        }

        /// <summary>
        /// The transform parameter is not read; every border line recorded in BorderImages is
        /// detached, queued for destruction and forgotten.
        /// </summary>
        private void DestroyGridBorderObjects(Transform gridPanelTransform)
        {
            foreach (var border in BorderImages)
            {
                border.transform.SetParent(null);
                Destroy(border.gameObject);
            }
            BorderImages.Clear();
        }

        /// <summary>
        /// Destroys every pawn object and background cell and empties PawnMap and CellBackgrounds,
        /// so later color and animation passes find nothing stale.
        /// </summary>
        private void DestroyGridContentObjects(Transform gridPanelTransform)
        {
            //Destroy pawn objects in PawnMap
            foreach (var pawn in PawnMap.Values) {
                pawn.transform.SetParent(null);
                Destroy(pawn);
            }
            PawnMap.Clear();

            if (CellBackgrounds != null) {
                foreach (var cell in CellBackgrounds) {
                    cell.transform.SetParent(null);
                    Destroy(cell);
                }
                CellBackgrounds = null;
            }
        }

        /// <summary>
        /// Loads the arrow, action, tile and trash sprites by name from Resources and fills the
        /// color table used by LookupColor. It runs once before the grid is drawn, so the lookups
        /// elsewhere have entries to read.
        /// </summary>
        public void Start()
        {
            //Initialize direction sprites connecting current pawn direction to sprite
            DirectionSprites["NO"] = Resources.Load<Sprite>("PawnDirection_NO");
            DirectionSprites["UL"] = Resources.Load<Sprite>("PawnDirection_UL");
            DirectionSprites["UP"] = Resources.Load<Sprite>("PawnDirection_UP");
            DirectionSprites["UR"] = Resources.Load<Sprite>("PawnDirection_UR");
            DirectionSprites["LT"] = Resources.Load<Sprite>("PawnDirection_LT");
            DirectionSprites["RT"] = Resources.Load<Sprite>("PawnDirection_RT");
            DirectionSprites["DL"] = Resources.Load<Sprite>("PawnDirection_DL");
            DirectionSprites["DN"] = Resources.Load<Sprite>("PawnDirection_DN");
            DirectionSprites["DR"] = Resources.Load<Sprite>("PawnDirection_DR");
            DirectionSprites["ADD"] = Resources.Load<Sprite>("PawnPlus");
            DirectionSprites["SUB"] = Resources.Load<Sprite>("PawnMinus");
            DirectionSprites["COLOR"] = Resources.Load<Sprite>("PawnColor");

            tileBackground = Resources.Load<Sprite>("TileBackground");
            tileBackgroundSelected = Resources.Load<Sprite>("TileBackgroundSelected");

            trashEmptySprite = Resources.Load<Sprite>("Trash");
            trashFullSprite = Resources.Load<Sprite>("TrashFull");

            // Find the gridController singleton in the scene
            GridController = FindObjectOfType<GridControllerScript>();
            
            //Initialize mapping of grid cell colors to Unity Colors
            ColorMap[GridCellColor.Black] = new Color(0.2f, 0.2f, 0.2f);
            ColorMap[GridCellColor.Blue] = Color.blue;
            ColorMap[GridCellColor.Brown] = new Color(0.6835f, 0.57f, 0.0f);
            ColorMap[GridCellColor.Green] = Color.green;
            ColorMap[GridCellColor.Purple] = new Color(0.5882f, 0.0824f, 0.6863f);
            ColorMap[GridCellColor.Red] = Color.red;
            ColorMap[GridCellColor.White] = Color.white;
            ColorMap[GridCellColor.Yellow] = Color.yellow;
            ColorMap[GridCellColor.Orange] = new Color(1.0f, 0.4471f, 0.0f);
            ColorMap[GridCellColor.Transparent] = transparent;
        }
    }

}
