using System;
using System.IO;
using MINELIX.LanguageArts.RuleModel;
using MINELIX.LanguageArts.GameModel;
using System.Collections.Generic;
using System.Text;

namespace MINELIX.LanguageArts.GridModel
{
	public class PuzzleGrid
	{
		#region Core Functionality

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="rows">Number of rows to create.</param>
		/// <param name="columns">Number of columns to create.</param>
		public PuzzleGrid(int rows, int columns)
		{
			// Cells is the only stored size, so Rows and Columns are read back from this array
			// rather than kept in fields.
			Cells = new GridCell[rows, columns];

			// Walls sit on edges, not cells. WallsUp[r, c] is the edge above cell (r, c), so row r
			// + 1 is the edge below it and a grid of n rows needs n + 1 rows of horizontal edges.
			// WallsLeft works the same way for columns.
			WallsUp = new bool[rows + 1, columns];
			WallsLeft = new bool[rows, columns + 1];

			IsColorEnabled = false;

			// Every cell must exist before AddBorderWalls or any caller runs, because GetCell and
			// the scans never check for a null cell.
			for(int i = 0; i < Rows; i++)
			{
				for(int j = 0; j < Columns; j ++)
				{
					Cells[i, j] = new GridCell(this, i, j);
				}
			}

			// Border walls are always added, so every level starts fully enclosed whatever wall
			// source is applied later.
			AddBorderWalls();
		}

		/// <summary>
		/// Makes a deep copy.
		/// </summary>
		/// <param name="copy">Grid to copy.</param>
		public PuzzleGrid(PuzzleGrid copy)
		{
			if (copy == null)
			{
				throw new ArgumentNullException("copy");
			}

			Cells = new GridCell[copy.Rows, copy.Columns];
			WallsUp = new bool[copy.Rows + 1, copy.Columns];
			WallsLeft = new bool[copy.Rows, copy.Columns + 1];

			IsColorEnabled = copy.IsColorEnabled;
			IsColorBackgroundEnabled = copy.IsColorBackgroundEnabled;

			// One pass covers three arrays of different shapes, so the bounds are inclusive and
			// each copy is guarded by its own array's limits. For 2x3 the loop runs i 0..2 and j
			// 0..3: cells use i<2 and j<3, WallsLeft uses i<2 (j up to 3), and WallsUp uses j<3 (i
			// up to 2).
			for(int i = 0; i <= copy.Rows; i++)
			{
				for (int j = 0; j <= copy.Columns; j++)
				{
					if (i < copy.Rows && j < copy.Columns)
					{
						// Cells get the new grid as owner, so the copied cells belong to this grid
						// and not to the source.
						Cells[i, j] = new GridCell(this, copy.Cells[i, j]);
					}

					if (i < copy.Rows)
					{
						WallsLeft[i, j] = copy.WallsLeft[i, j];
					}

					if (j < copy.Columns)
					{
						WallsUp[i, j] = copy.WallsUp[i, j];
					}
				}
			}
		}

		#endregion

		#region Class Properties
		/// <summary>
		/// This class primarily exists to manage and manipulate this property
		/// </summary>
		public GridCell[,] Cells { get; private set; }


		public int Rows
		{
			// GetUpperBound is the last index, so one is added to get a count. A 4x5 array gives 3
			// + 1 = 4 rows.
			get { return Cells.GetUpperBound(0) + 1; }
		}


		public int Columns
		{
			get { return Cells.GetUpperBound(1) + 1; }
		}


		public bool IsColorEnabled { get; set; }


		public bool IsColorBackgroundEnabled { get; set; }


		private bool[,] WallsUp { get; set; }


		private bool[,] WallsLeft { get; set; }

		#endregion

		#region Find or Get State First

		/// <summary>
		/// Gets the Pawn that should be moved by the player.
		/// </summary>
		/// <returns>The Pawn that the player should move, or null if nothing should be moved.</returns>
		public Pawn GetSelectedPawn()
		{
			// Scans row by row from the top left and returns the first selected pawn. If several
			// are selected, the others are ignored.
			for (int row = 0; row < Rows; row++)
			{
				for(int col = 0; col < Columns; col ++)
				{
					GridCell cell = Cells[row, col];

					if (cell.HasOccupant && cell.Occupant.IsSelected)
					{
						return cell.Occupant;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Get all occupants that have been trashed from this grid.
		/// </summary>
		/// <returns>All the Trash occupants on the grid.</returns>
		public List<Pawn> GetTrashPawns()
		{
			List<Pawn> trashPawns = new List<Pawn>();

			for (int row = 0; row < Rows; row++)
			{
				for (int col = 0; col < Columns; col++)
				{
					GridCell cell = Cells[row, col];

					// Pawns that moved into a trash pawn are kept in its TrashedPawns list, not
					// here. Only the trash pawns themselves are returned.
					if (cell.HasOccupant && cell.Occupant.OccupantType == PawnType.Trash)
					{
						trashPawns.Add(cell.Occupant);
					}
				}
			}

			return trashPawns;
		}

		#endregion

		#region Query State

		public bool ContainsLiteral(char literal)
		{
			for (int row = 0; row < Rows; row++)
			{
				for (int col = 0; col < Columns; col++)
				{
					GridCell cell = Cells[row, col];

					if (cell.HasOccupant && cell.Occupant.IsLiteral &&
					   cell.Occupant.LiteralValue == literal)
					{
						return true;
					}
				}
			}

			return false;
		}

		#endregion

		#region Create From Strings

		/// <summary>
		/// Creates a grid with the given number of rows and columns, and put
		/// pawns in the grid based on the string given. Pawn types will be
		/// figured out based on the characters in the given string.
		/// </summary>
		/// <param name="rows">Number of rows to create for the grid.</param>
		/// <param name="columns">Number of columns to create for the grid.</param>
		/// <param name="values">The string representation of all the pawns to create in the grid.</param>
		/// <returns>A new grid with the given dimensions that has the given Pawns in it.</returns>
		/// <exception cref="System.ArgumentException">
		/// Thrown if there are too many rows or lines in the given string
		/// (given string must have number of rows <= number of rows given, and
		/// number of lines <= number of columns given).
		/// </exception>
		public static PuzzleGrid CreateFromString(int rows, int columns, string values)
		{
			PuzzleGrid grid = new PuzzleGrid(rows, columns);

			int currentRow = 0;
			using (StringReader reader = new StringReader(values))
			{
				string line = null;
				// StringReader.ReadLine accepts both "\n" and "\r\n" endings, so level text saved
				// either way is read the same.
				while ((line = reader.ReadLine()) != null)
				{
					if (line.Length > columns)
					{
						throw new ArgumentException(
							string.Format("Grid values string had line with {0} characters. Expected <= {1}: {2}",
							    line.Length, columns, line));
					}

					for (int col = 0; col < line.Length; col++)
					{
						// Whitespace leaves the cell empty, so spaces can pad out a row and short
						// lines leave the rest of the row empty.
						if (!char.IsWhiteSpace(line[col]))
						{
							Pawn pawn = new Pawn(line[col]);
							grid.GetCell(currentRow, col).Occupant = pawn;
						}
					}

					currentRow++;

					// The check comes after the increment, so it fails only once a line beyond the
					// last row has been read. With rows = 3 the fourth line gives currentRow = 4
					// and the error reports 3 lines.
					if (currentRow > rows)
					{
						throw new ArgumentException(
							string.Format("Grid values string had {0} lines. Expected <= {1}",
								currentRow - 1, rows));
					}
				}
			}

			return grid;
		}

		/// <summary>
		/// Creates a grid with the given number of rows and columns, and put
		/// pawns in the grid based on the string given. Pawn types will be
		/// figured out based on the characters in the given string.
		/// Includes colors for the grid cells.
		/// </summary>
		/// <param name="rows">Number of rows to create for the grid.</param>
		/// <param name="columns">Number of columns to create for the grid.</param>
		/// <param name="values">The string representation of all the pawns to create in the grid.</param>
		/// <param name="colors">The colors to put in the grid.</param>
		/// <returns>A new grid with the given dimensions that has the given Pawns in it.</returns>
		/// <exception cref="System.ArgumentException">
		/// Thrown if there are too many rows or lines in the given string
		/// (given string must have number of rows <= number of rows given, and
		/// number of lines <= number of columns given).
		/// </exception>
		public static PuzzleGrid CreateFromString(
			int rows, int columns, string values, string colors)
		{
			// Pawns are placed first, so the colour pass only sets cell colours and never creates
			// pawns.
			PuzzleGrid grid = CreateFromString(rows, columns, values);
			// A colour string turns colour on even if it is empty. The single-string overload
			// leaves colour off.
			grid.IsColorEnabled = true;

			int currentRow = 0;
			using (StringReader colorsReader = new StringReader(colors))
			{
				string line = null;
				while ((line = colorsReader.ReadLine()) != null)
				{
					if (line.Length > columns)
					{
						throw new ArgumentException(
							string.Format(
							"Grid colors string had line with {0} characters. Expected <= {1}: {2}",
							    line.Length, columns, line));
					}

					for (int col = 0; col < line.Length; col++)
					{
						if (!char.IsWhiteSpace(line[col]))
						{
							// Any non-space character must be a known colour ID. An unknown one
							// stops the whole load instead of being skipped.
							GridCellColor color = GridCellColor.GetColorByID(line[col]);
							if (color == null)
							{
								throw new ArgumentException(
									string.Format("Unrecognized color ID in colors: {0}",
										line[col]));
							}

							grid.GetCell(currentRow, col).Color = color;
						}
					}

					currentRow++;

					if (currentRow > rows)
					{
						throw new ArgumentException(
							string.Format("Grid colors string had {0} lines. Expected <= {1}",
								currentRow - 1, rows));
					}
				}
			}

			return grid;
		}

		#endregion

		#region Walls
        
		public bool HasWall(int row, int column, GridDirection direction)
		{
			if (row < 0 || row >= Rows)
			{
				throw new ArgumentException("row");
			}

			if (column < 0 || column >= Columns)
			{
				throw new ArgumentException("column");
			}

			if (direction == null)
			{
				throw new ArgumentNullException("direction");
			}

			// Down and Right are read from the neighbour's edge slot, so a wall between two cells
			// is one stored value seen from both sides.
			if (direction == GridDirection.Up)
			{
				return WallsUp[row, column];
			}
			if (direction == GridDirection.Left) {
				return WallsLeft[row, column];
			} 

            if (direction == GridDirection.Down)
            {
                return WallsUp[row + 1, column];
            }

            if (direction == GridDirection.Right) 
            {
                return WallsLeft[row, column + 1];
            }
            
            throw new ArgumentException("Checking for a wall can only be done in directions Up, Down, Left, or Right. Got: " + direction.ToString());
           
		}

		public void AddWalls(string wallSource)
		{
			// Only '\n' splits lines here, unlike CreateFromString. A trailing '\r' on a line is
			// not a wall character and is rejected by the default case.
			string[] lines = wallSource.Split(new [] { '\n' });
			if (lines.Length > Rows)
			{
				throw new ArgumentException("Number of lines in the wall source was greater than the number of rows in the grid", "wallSource");
			}

			for (int row = 0; row < lines.Length; row++)
			{
				string line = lines[row];
				if (line.Length > Columns)
				{
					throw new ArgumentException("A line in the wall sources was longer than the number of columns in the grid. Row: " + row, "wallSource");
				}
                
				for (int col = 0; col < line.Length; col++)
				{
					// Each character describes only the top and left edges of its cell. Bottom and
					// right edges come from the next row or column, or from the border.
					switch (line[col])
					{
					case '^':
						AddWall(row, col, GridDirection.Up);
						break;
					case '<':
						AddWall(row, col, GridDirection.Left);
						break;
					case 'X':
					case 'x':
						AddWall(row, col, GridDirection.Up);
						AddWall(row, col, GridDirection.Left);
						break;
					case ' ':
					case '.':
						// Nothing to do for an empty space
						break;
					default:
						throw new ArgumentException("Unknown character found in AddWalls source. Expected ^ < or X. Found: " + line[col], wallSource);
					}
				}
			}
		}

		/// <summary>
		/// Adds a wall in the given direction from the given cell.
		/// </summary>
		public void AddWall(int row, int column, GridDirection direction)
		{
			AddOrClearWall(row, column, direction, true);
		}

		/// <summary>
		/// Clears a wall from the given cell going in the given direction.
		/// </summary>
		public void ClearWall(int row, int column, GridDirection direction)
		{
			AddOrClearWall(row, column, direction, false);
		}

		#endregion

		#region Take Actions

		/// <summary>
		/// Finds the active actions of all moveable pawns and returns the
		/// highest number of rules that were checked for any single pawn.
		/// </summary>
		public int CountSteps(GameLevel level)
		{
			// Returns the longest rule scan of any moveable pawn, so a caller can size a
			// step-by-step replay. A pawn with no rule set counts as 0.
			int maxSteps = 0;

			for (int row = 0; row < Rows; row++)
			{
				for (int col = 0; col < Columns; col++)
				{
					GridCell cell = GetCell(row, col);

					if (cell.HasOccupant && cell.Occupant.IsMoveable)
					{
						int steps = FindActiveAction(level, row, col, cell);
						if (steps > maxSteps)
						{
							maxSteps = steps;
						}
					}
				}
			}

			return maxSteps;
		}

		/// <summary>
		/// Sets the desired action of every moveable pawn based on the level's rules.
		/// </summary>
		public void FindActiveActions(GameLevel level)
		{
			for (int row = 0; row < Rows; row++)
			{
				for (int col = 0; col < Columns; col++)
				{
					GridCell cell = GetCell(row, col);

					if (cell.HasOccupant && cell.Occupant.IsMoveable)
					{
						FindActiveAction(level, row, col, cell);
					}
				}
			}
		}

		/// <summary>
		/// Given that the pawns in the grid have already been told what to do
		/// for their action, moves all pawns as they specified and then
		/// runs the other pawn actions that don't specify movement.
		/// 
		/// IMPORTANT: Don't call this method if you're trying to simulate animations and order
		/// of actions happening etc.
		/// </summary>
		public void RunAllOccupantActions()
		{
			// Movement must finish before the arithmetic and colour pass, because Add and Subtract
			// read neighbours by direction from the pawn's final cell.
			MoveOccupants();
			RunNonMovementActions();
		}

		/// <summary>
		/// Moves all the pawns in the grid sequentially one-by-one based on their
		/// desired movements. Pawns will attempt to move from the upper left corner
		/// of the grid to the lower right.
		/// 
		/// This method also sets the last positions of pawns that moved.
		/// </summary>
		public void MoveOccupants()
		{
            MoveOccupantsV2();
		}

		private void MoveOccupantsV1()
		{
			for (string currentSnapshot = this.ToString(), 
			     lastSnapshot = string.Empty; 
			     currentSnapshot != lastSnapshot; 
			     lastSnapshot = this.ToString())
			{
				currentSnapshot = this.ToString();
				for (int currentRow = 0; currentRow < Rows; currentRow++)
				{
					for (int currentCol = 0; currentCol < Columns; currentCol++)
					{
						GridCell currentCell = GetCell(currentRow, currentCol);

						if (currentCell.HasOccupant &&
						    currentCell.Occupant.IsMoveable &&
						    currentCell.Occupant.DesiredAction != null &&
						    currentCell.Occupant.DesiredAction.ActionType == PawnActionType.Move &&
						    currentCell.Occupant.DesiredMovement != null)
						{
							if (IsWallBlocking(currentRow, currentCol, 
							               currentCell.Occupant.DesiredMovement))
							{
								// Can't move, so skip this cell.
								continue;
							}

							MoveOccupant(currentCell.Occupant, currentRow, currentCol);
						}
					}
				}
			}
		}

        private void MoveOccupantsV2()
        {
            // Pawns move one at a time from the top left. After any successful move the scan
            // restarts from (0, 0), so a pawn whose way was blocked by a pawn further on gets
            // another try once that pawn has moved.
            for (int currentRow = 0; currentRow < Rows; currentRow++)
            {
                for (int currentCol = 0; currentCol < Columns; currentCol++)
                {
                    GridCell currentCell = GetCell(currentRow, currentCol);

                    if (currentCell.HasOccupant &&
                        currentCell.Occupant.IsMoveable &&
                        currentCell.Occupant.DesiredAction != null &&
                        currentCell.Occupant.DesiredAction.ActionType == PawnActionType.Move &&
                        currentCell.Occupant.DesiredMovement != null)
                    {
                        // Real quick make sure if this occupant is moving that there's
                        // not a wall in their way.
                        if (IsWallBlocking(currentRow, currentCol,
                                           currentCell.Occupant.DesiredMovement))
                        {
                            // Can't move, so skip this cell.
                            continue;
                        }

                        // Every successful move clears the mover's desired action, and a swap
                        // clears both pawns. Each restart therefore leaves one fewer pending move,
                        // and the loop ends.
                        bool moved = MoveOccupant(currentCell.Occupant, currentRow, currentCol);
                        if (moved)
                        {
                            // The loop's increment turns -1 into 0, and the break leaves the
                            // column loop, so the next pass starts at the top-left cell.
                            currentRow = -1; // Restart the full operation
                            break;
                        }
                    }
                }
            }
        }


		public void RunNonMovementActions()
		{
			for (int row = 0; row < Rows; row++)
			{
				for (int col = 0; col < Columns; col++)
				{
					GridCell currentCell = Cells[row, col];
					if (currentCell.HasOccupant && currentCell.Occupant.DesiredAction != null)
					{
						if (currentCell.Occupant.DesiredAction.ActionType == PawnActionType.Add)
						{
							// Add and Subtract apply only to digit pawns. Any other pawn skips the
							// clearing at the end, so its desired action stays set.
							if (!currentCell.Occupant.IsLiteral || !char.IsDigit(currentCell.Occupant.LiteralValue))
							{
								continue;
							}

							// A non-negative amount is a fixed value. A negative amount means take
							// the value from the cell in the action's direction.
							if (currentCell.Occupant.DesiredAction.NumericValue >= 0)
							{
								// The result is clamped so it stays a single digit. 7 + 5 = 12
								// becomes 9, and its first character '9' is stored.
								currentCell.Occupant.LiteralValue =
										Math.Min(currentCell.Occupant.NumericValue +
											     currentCell.Occupant.DesiredAction.NumericValue,
												 9).ToString()[0];
							}
							else
							{
								GridCell targetCell = FindCellInDirection(row, col,
									currentCell.Occupant.DesiredAction.Direction);

								// A direction that points off the grid counts as 0, like an empty cell.
								currentCell.Occupant.LiteralValue =
										Math.Min(currentCell.Occupant.NumericValue +
											     (targetCell == null ? 0 : targetCell.NumericValue), 9).ToString()[0];

							}
						}
						else if (currentCell.Occupant.DesiredAction.ActionType == PawnActionType.Subtract)
						{
							if (!currentCell.Occupant.IsLiteral || !char.IsDigit(currentCell.Occupant.LiteralValue))
							{
								continue;
							}

							if (currentCell.Occupant.DesiredAction.NumericValue >= 0)
							{
								// The result is clamped at 0 so it never becomes a two-character
								// "-2". 3 - 5 becomes 0.
								currentCell.Occupant.LiteralValue =
										Math.Max(currentCell.Occupant.NumericValue -
											     currentCell.Occupant.DesiredAction.NumericValue,
												 0).ToString()[0];
							}
							else
							{
								GridCell targetCell = FindCellInDirection(row, col,
									currentCell.Occupant.DesiredAction.Direction);

								currentCell.Occupant.LiteralValue =
									Math.Max(currentCell.Occupant.NumericValue -
										(targetCell == null ? 0 : targetCell.NumericValue), 0).ToString()[0];

							}
						}
						else if (currentCell.Occupant.DesiredAction.ActionType == PawnActionType.Color &&
						         IsColorEnabled && currentCell.Occupant.IsColorEnabled)
						{
							currentCell.Occupant.Color = currentCell.Occupant.DesiredAction.ColorValue;

							// Only a coloured pawn paints its cell. Otherwise only the pawn's own
							// colour changes.
							if (currentCell.Occupant.IsColored)
							{
								currentCell.Color = currentCell.Occupant.DesiredAction.ColorValue;
							}
						}

						currentCell.Occupant.ClearDesiredAction();
					}
				}
			}
		}

		#endregion

		#region Clear Occupant Variables

		public void ClearAllDesiredActions()
		{
			foreach (GridCell currentCell in Cells)
			{
				if (currentCell.HasOccupant && currentCell.Occupant.IsMoveable)
				{
					currentCell.Occupant.ClearDesiredAction();
				}
			}
		}


		public void ClearAllLastPositions()
		{
			foreach (GridCell currentCell in Cells)
			{
				if (currentCell.HasOccupant && currentCell.Occupant.IsMoveable)
				{
					currentCell.Occupant.ClearLastPosition();
				}
			}
		}


		public void ClearAllColors()
		{
			if (!IsColorEnabled)
			{
				return;
			}

			for (int row = 0; row < Rows; row++)
			{
				for (int col = 0; col < Columns; col++)
				{
					GridCell cell = GetCell(row, col);

					cell.Color = GridCellColor.White;

					// Only literal pawns lose their colour here. Cells always go back to white.
					if (cell.HasOccupant && cell.Occupant.IsLiteral &&
					    cell.Occupant.IsColorEnabled)
					{
						cell.Occupant.Color = GridCellColor.Transparent;
					}
				}
			}
		}

		#endregion

		#region Cell Methods

		/// <summary>
		/// Gets a reference to the cell in the given row and column of
		/// this grid. All rows and columns are indexed starting at 0.
		/// </summary>
		/// <param name="row">Row of the cell to get, starting at 0.</param>
		/// <param name="column">Column of cell to get, starting at 0.</param>
		/// <returns>Cell in the given row and column of this grid.</returns>
		public GridCell GetCell(int row, int column)
		{
			if (row < 0 || row >= Rows)
			{
				throw new ArgumentOutOfRangeException("row");
			}

			if (column < 0 || column >= Columns)
			{
				throw new ArgumentOutOfRangeException("column");
			}

			return Cells[row, column];
		}


		/// <summary>
		/// Searches for the supplied pawn in the grid, and returns its GridPosition.
		/// </summary>
		/// <param name="pawn">Pawn to search for the location of.</param>
		/// <returns>Position of the given pawn in the grid, or null if not found.</returns>
		public GridPosition FindPawnPosition(Pawn pawn)
		{
			for (int row = 0; row < Rows; row++)
			{
				for (int col = 0; col < Columns; col++)
				{
					GridCell cell = Cells[row, col];

					if (cell.HasOccupant && cell.Occupant == pawn)
					{
						return new GridPosition(row, col);
					}

					// A pawn that moved into trash is no longer in any cell. It is reported at the
					// position of the trash pawn that holds it.
					if (cell.HasOccupant && cell.Occupant.OccupantType == 
					    PawnType.Trash && cell.Occupant.TrashedPawns.Contains(pawn))
					{
						return new GridPosition(row, col);
					}
				}
			}

			return null;
		}

		#endregion

		#region String Representations

		/// <summary>
		/// Turns this grid into a string representation.
		/// </summary>
		/// <returns>String representation of this grid.</returns>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();

			for (int row = 0; row < Rows; row++)
			{
				for (int col = 0; col < Columns; col++)
				{
					GridCell cell = GetCell(row, col);
					if (cell.HasOccupant)
					{
						builder.Append(GetPawnCharacterRepresentation(cell.Occupant));
					}
					else
					{
						builder.Append(' ');
					}
				}

				// Don't waste space at the end of the grid
				if (row < Rows - 1)
				{
					builder.Append('\n');
				}
			}

			return builder.ToString();
		}


		public string ToColorString()
		{
			StringBuilder builder = new StringBuilder();

			// Background colors
			for (int row = 0; row < Rows; row++)
			{
				for (int col = 0; col < Columns; col++)
				{
					// With colour off, every position is still written as a space, so the string
					// always has the same shape.
					if (!IsColorEnabled)
					{
						builder.Append(' ');
					}
					else
					{
						GridCell cell = GetCell(row, col);

						// A cell without a color is written as white.
						builder.Append(cell.Color == null ? 'W' : cell.Color.ID);
					}
				}

				// The background block always ends with a newline, even on its last row. This
				// separates it from the literal block, so the output is 2 × Rows lines.
				builder.Append('\n');
			}

			// Literal colors
			for (int row = 0; row < Rows; row++)
			{
				for (int col = 0; col < Columns; col++)
				{
					if (!IsColorEnabled)
					{
						builder.Append(' ');
					}
					else
					{
						GridCell cell = GetCell(row, col);

						if (cell.HasOccupant && cell.Occupant.IsColorEnabled)
						{
							builder.Append(cell.Occupant.Color == null ? ' ' : cell.Occupant.Color.ID);
						}
						else
						{
							builder.Append(' ');
						}
					}
				}

				// Don't waste space at the end of the grid
				if (row < Rows - 1)
				{
					builder.Append('\n');
				}
			}

			return builder.ToString();
		}


		private char GetPawnCharacterRepresentation(Pawn pawn)
		{
			// Non-literal pawns such as trash all show as '*', so ToString cannot tell them apart.
			return pawn.IsLiteral ? pawn.LiteralValue : '*';
		}

		#endregion

		#region Rule Evaluation

		/// <summary>
		/// Gets the numeric value (0-9) at the given row and column. Returns
		/// 0 if the row or column doesn't exist, or if there is no occupant
		/// in the cell or the occupant is not a numeric literal.
		/// </summary>
		public int GetCellNumericValue(int row, int col)
		{
			// Out of range returns 0 instead of throwing, so callers can probe neighbours past the
			// edge.
			if (row < 0 || col < 0 || row >= Rows || col >= Columns)
			{
				return 0;
			}

			GridCell cell = GetCell(row, col);

			return cell == null ? 0 : cell.NumericValue;
		}


		public bool EvaluateRule(Rule rule, int row, int column)
		{
			if (row < 0 || row >= Rows)
			{
				throw new ArgumentException("row");
			}

			if (column < 0 || column >= Columns)
			{
				throw new ArgumentException("columns");
			}

			// A constant condition ignores the grid entirely, so the row and column checks above
			// are the only cell-dependent part.
			if (rule.Condition.IsConstant)
			{
				return rule.Condition.ConstantValue;
			}

			return EvaluateExpression(rule.Condition.Expression, row, column);
		}


		public bool EvaluateRule(Rule rule, Pawn pawn)
		{
			for(int row = 0; row < Rows; row++)
			{
				for (int col = 0; col < Columns; col++)
				{
					GridCell cell = Cells[row, col];

					// Only literal pawns are searched, so a trash pawn, or a pawn that is not in
					// the grid, ends in the exception below.
					if (!cell.HasOccupant || !cell.Occupant.IsLiteral)
					{
						continue;
					}

					if (cell.Occupant == pawn)
					{
						return EvaluateRule(rule, row, col);
					}
				}
			}

			throw new Exception("Unable to find pawn in puzzle grid");
		}


		public void ClearOccupant(int row, int column)
		{
			if (row < 0 || row >= Rows)
			{
				throw new ArgumentException("row");
			}

			if (column < 0 || column >= Columns)
			{
				throw new ArgumentException("columns");
			}

			GridCell cell = GetCell(row, column);

			if (!cell.HasOccupant)
			{
				// Not an error to clear out a cell that has no occupant.
				return;
			}

			cell.ClearOccupant();
		}

		#endregion

		#region Wall Methods

		private void AddBorderWalls()
		{
			for (int row = 0; row <= Rows; row++)
			{
				for (int col = 0; col <= Columns; col++)
				{
					if (row == 0 || row == Rows)
					{
						if (col < Columns)
						{
							// Row 0 is the top edge and row Rows is the bottom edge. The col <
							// Columns guard is needed because WallsUp has only Columns columns.
							WallsUp[row, col] = true;
						}
					}

					if (col == 0 || col == Columns)
					{
						if (row < Rows)
						{
							// Column 0 and column Columns are the left and right edges, and
							// WallsLeft has only Rows rows.
							WallsLeft[row, col] = true;
						}
					}
				}
			}
		}


		private void AddOrClearWall(int row, int column, GridDirection direction, bool isAdd)
		{
			if (row < 0 || row >= Rows)
			{
				throw new ArgumentException("row");
			}

			if (column < 0 || column >= Columns)
			{
				throw new ArgumentException("column");
			}

			if (direction == null)
			{
				throw new ArgumentNullException("direction");
			}

			if (direction == GridDirection.Up)
			{
				WallsUp[row, column] = isAdd;
			}
			else if (direction == GridDirection.Left)
			{
				WallsLeft[row, column] = isAdd;
			}
			else if (direction == GridDirection.Down) 
			{
				WallsUp[row + 1, column] = isAdd;
			}
			else if (direction == GridDirection.Right) 
			{
				WallsLeft[row, column + 1] = isAdd;

			}
			else
			{
				throw new ArgumentException("Adding or clearing a wall can only be done in directions Up, Down, Left, or Right. Got: " + direction.ToString());
			}
		}

		#endregion

		#region Private Grid Helper Methods

		/// <summary>
		/// Moves the occupant in the passed cell accordingly if it is a pawn and
		/// has a move action set. Does NOT check if there is a wall making the movement
		/// impossible - the caller is responsible for doing that.
		/// </summary>
		private bool MoveOccupant(Pawn pawn, int row, int col)
		{
			if (pawn.DesiredAction == null ||
			   pawn.DesiredAction.ActionType != PawnActionType.Move)
			{
				// No movement to make
				return false;
			}

			// Moving Here is not a move. The action is cleared and false is returned, so no
			// restart is triggered.
			if (pawn.DesiredMovement == GridDirection.Here)
			{
				pawn.ClearDesiredAction();
				return false;
			}
            
			GridCell targetCell = FindCellInDirection(row, col, pawn.DesiredMovement);

			// A pawn aimed off the board loses its action, so it is not retried on later passes.
			if (targetCell == null)
			{
				// Would be moving off the board - ignore.
				pawn.ClearDesiredAction();
				return false;
			}

			if (!targetCell.HasOccupant)
			{
				// Go move in there
				targetCell.Occupant = pawn;
				// A coloured pawn paints the cell it enters. The cell it leaves keeps its colour.
				if (IsColorEnabled && pawn.IsColorEnabled && pawn.IsColored)
				{
					targetCell.Color = pawn.Color;
				}

				CompleteMovement(pawn, row, col);
				return true;
			}

			// Cell has an occupant already, so we have to interact.
			if (targetCell.Occupant.OccupantType == PawnType.Machine)
			{
				pawn.ClearDesiredAction();
				throw new Exception("Machines were never implemented");
			}

			if (targetCell.Occupant.OccupantType == PawnType.Unset)
			{
				throw new Exception("Found an Occupant with no Pawn Type set");
			}

			if (targetCell.Occupant.OccupantType == PawnType.Trash)
			{
				// The pawn is moved into the trash pawn's list and its old cell is emptied. It
				// takes no cell on the grid.
				targetCell.Occupant.TrashedPawns.Add(pawn);
				CompleteMovement(pawn, row, col);
				return true;
			}

			if (targetCell.Occupant.OccupantType == PawnType.Literal)
			{
				// Two literals trade places only when each wants to move into the other. A literal
				// that is simply in the way blocks the mover, and the mover keeps its action for a
				// later pass.
				if (pawn.DesiredMovement.IsOppositeOf(targetCell.Occupant.DesiredMovement))
				{
					Pawn startCellPawn = targetCell.Occupant;

					// Move to the new cell.
					targetCell.Occupant = pawn;
					// CompleteMovement empties the start cell, so the other pawn must be put back
					// in after this call. Doing it the other way round would clear the pawn that
					// was just placed there.
					CompleteMovement(pawn, row, col);

					// Get the starting cell, move the targeted pawn back to there.
					GridCell startCell = GetCell(row, col);
					startCell.Occupant = startCellPawn;
					startCellPawn.ClearDesiredAction();
					// The returned pawn's last position is the target cell, so both pawns report
					// where they came from.
					startCellPawn.LastRow = targetCell.Row;
					startCellPawn.LastColumn = targetCell.Column;

					if (IsColorEnabled)
					{
						if (pawn.IsColorEnabled && pawn.IsColored)
						{
							targetCell.Color = pawn.Color;
						}

						if (startCellPawn.IsColorEnabled && startCellPawn.IsColored)
						{
							startCell.Color = startCellPawn.Color;
						}
					}

					return true;
				}

				// The target literal is not swapping places with this one, so don't move.
				return false;
			}

			// We missed a type
			throw new Exception("Unknown pawn type");

		}


		private void CompleteMovement(Pawn movedPawn, int lastRow, int lastCol)
		{
			movedPawn.ClearDesiredAction();
			// The last position is recorded before the cell is emptied, so animations can play
			// from the old cell.
			movedPawn.LastRow = lastRow;
			movedPawn.LastColumn = lastCol;

			ClearOccupant(lastRow, lastCol);
		}


		private int FindActiveAction(GameLevel level, int row, int col, GridCell cell)
		{
			// Find the active ruleset for that literal
			string occupantString = cell.Occupant.LiteralValue.ToString();

			RuleSet ruleSet = null;
			// Rule sets are keyed by the pawn's character as a string. If a pawn has no set of its
			// own, the universal set is used.
			if (level.Rules.ContainsKey(occupantString))
			{
				ruleSet = level.Rules[occupantString];
			}

			if (ruleSet == null)
			{
				ruleSet = level.GetUniversalRuleSet();
			}

			if (ruleSet == null)
			{
				// No rules available.
				return 0;
			}

			int ruleCount = 0;

			// See if any of the rules apply
			foreach (var rule in ruleSet.Rules)
			{
				// The count includes the rule that matched, so it is the number of rules
				// evaluated. A match on the third rule returns 3, and no match returns the full
				// count.
				ruleCount++;

				if (EvaluateRule(rule, row, col))
				{
					// Action applies, otherwise move on to the next one
					if (rule.Action.ActionType == PawnActionType.Add ||
					    rule.Action.ActionType == PawnActionType.Subtract)
					{
						// Make sure it's a math literal
						if (!char.IsDigit(occupantString[0]))
						{
							continue;
						}
					}

					cell.Occupant.DesiredAction = rule.Action;
					// Only the first applicable rule sets the action.
					break;
				}
			}

			return ruleCount;
		}


		private bool EvaluateExpression(BooleanExpression exp, int row, int col)
		{
			if (exp.ExpressionType == BooleanExpressionType.BinaryAnd)
			{
				return EvaluateExpression(exp.LeftExpression, row, col) &&
				       EvaluateExpression(exp.RightExpression, row, col);
			}

			if (exp.ExpressionType == BooleanExpressionType.BinaryOr)
			{
				return EvaluateExpression(exp.LeftExpression, row, col) ||
				       EvaluateExpression(exp.RightExpression, row, col);
			}

			if (exp.ExpressionType == BooleanExpressionType.UnaryNegation)
			{
				return !EvaluateExpression(exp.LeftExpression, row, col);
			}

			if (exp.ExpressionType == BooleanExpressionType.DirectionComparison)
			{
				GridCell leftCell = FindCellInDirection(row, col, exp.LeftDirection);
				GridCell rightCell = FindCellInDirection(row, col, exp.RightDirection);

				// Make sure neither cell is disqualified by a wall.
				//
				// Unless the operator is equals and both sides are blocked, in which
				// case the comparison counts as true.
				bool leftBlocked = exp.LeftDirection.IsDiagonal() ||
				                   exp.LeftDirection == GridDirection.Here ? false : HasWall(row, col, exp.LeftDirection);
				bool rightBlocked = exp.RightDirection.IsDiagonal() ||
				                    exp.RightDirection == GridDirection.Here ? false : HasWall(row, col, exp.RightDirection);
                
				// This check comes before the null check because a border wall also means off
				// grid. Two walled sides compare equal even with no cells behind them.
				if (exp.ComparisonOperator == "=" && leftBlocked && rightBlocked)
				{
					// Both sides are blocked, which counts as equal.
					return true;
				}

				if (leftCell == null || rightCell == null)
				{
					// Not possible to make the comparison since we're off the grid,
					// so this is false.
					return false;
				}

				if (exp.ComparisonOperator == "=")
				{
					// Only one side is blocked
					if (leftBlocked || rightBlocked)
					{
						return false;
					}

					return leftCell.ContentsAreEqual(rightCell);
				}
				else
				{
					if (leftBlocked || rightBlocked)
					{
						return false;
					}

					// Do numeric comparison
					if (leftCell.HasOccupant && leftCell.Occupant.IsLiteral && 
					    rightCell.HasOccupant && rightCell.Occupant.IsLiteral)
					{
						// Have to check < or > or >= or <= now
						char leftLiteral = leftCell.Occupant.LiteralValue;
						char rightLiteral = rightCell.Occupant.LiteralValue;

						switch (exp.ComparisonOperator)
						{
						case ">":
							// Literals are compared by character code. Digits and same-case
							// letters follow their usual order, but mixing kinds compares raw
							// codes, so '9' < 'A'.
							return leftLiteral > rightLiteral;
						case "<":
							return leftLiteral < rightLiteral;
						case ">=":
							return leftLiteral >= rightLiteral;
						case "<=":
							return leftLiteral <= rightLiteral;
						default:
							throw new Exception("Unknown comparison operator: " + exp.ComparisonOperator);
						}
					}
					else
					{
						// Can't do the comparison, since one cell or the other has
						// a symbol/match/etc. instead of something comparable.
						return false;
					}
				}
			}

			if (exp.ExpressionType == BooleanExpressionType.LiteralComparison)
			{
				GridCell cell = FindCellInDirection(row, col, exp.LeftDirection);
				if (cell == null)
				{
					return false;
				}

				if (!cell.HasOccupant || !cell.Occupant.IsLiteral)
				{
					return false;
				}

				char leftLiteral = cell.Occupant.LiteralValue;
				char rightLiteral = exp.RightLiteral;

				switch (exp.ComparisonOperator)
				{
				case "=":
					return leftLiteral == rightLiteral;
				case ">":
					return leftLiteral > rightLiteral;
				case "<":
					return leftLiteral < rightLiteral;
				case ">=":
					return leftLiteral >= rightLiteral;
				case "<=":
					return leftLiteral <= rightLiteral;
				default:
					throw new Exception(
						"Unknown comparison operator found: " + exp.ComparisonOperator);
				}
			}

			if (exp.ExpressionType == BooleanExpressionType.OccupantComparison)
			{
                GridCell leftCell;
                bool leftBlocked;
                leftCell = FindCellInDirection(row, col, exp.LeftDirection);
                // The wall test comes before the off-grid test, so at the border the neighbour
                // counts as WALL and not as missing.
                leftBlocked = IsWallBlocking(row, col, exp.LeftDirection);

                if (leftBlocked)
                {
                    if (exp.RightOccupant == "WALL")
                    {
                        return true; // Can compare wall to wall
                    }
                    return false; // Can't compare specified occupant to a wall
                }

                // Left is open, so it can't match a wall
                if (exp.RightOccupant == "WALL")
                {
                    return false;
                }

                if (leftCell == null)
                {
                    return false; // Not possible to make a comparison since we're off the cells
                }

                return EvaluateOccupantExpression(exp, leftCell);
			}

			if (exp.ExpressionType == BooleanExpressionType.ColorComparison)
			{
                // Uses IsWallBlocking so diagonal colour checks also respect walls. A blocked side
                // never matches any colour, not even transparent.
                if (IsWallBlocking(row, col, exp.LeftDirection))
                {
                    // Color is out of bounds, so there's no color present.
                    return false;
                }

				// Only this combination reads the pawn. Every other colour check reads the cell's
				// background.
				if (exp.LeftDirection == GridDirection.Here &&
				    exp.RightColor == GridCellColor.Transparent)
				{
					// Checking for no color here looks at the pawn's color
					// rather than the cell's.
					GridCell hereCell = GetCell(row, col);
					if (!hereCell.HasOccupant)
					{
						return false;
					}

					if (!hereCell.Occupant.IsColorEnabled)
					{
						return false;
					}

					return hereCell.Occupant.Color == GridCellColor.Transparent;
				}

				// Get color at the comparison position.
				GridCell cell = FindCellInDirection(row, col, exp.LeftDirection);
					// cell is not checked for null, so a direction that is off the grid must
					// already be caught by the wall test above.
					return cell.Color == exp.RightColor;
			}

			if (exp.ExpressionType == BooleanExpressionType.WrappedExpression)
			{
				return EvaluateExpression(exp.LeftExpression, row, col);
			}

			throw new Exception("Tried to evaluate an unset or unknown expression type");
		}


		private bool EvaluateOccupantExpression(BooleanExpression exp, GridCell cell)
		{
			// EMPTY and BLANK are synonyms.
			if (exp.RightOccupant == "EMPTY" || exp.RightOccupant == "BLANK")
			{
				return !cell.HasOccupant;
			}

			if (exp.RightOccupant == "CHARACTER")
			{
				return cell.HasOccupant && cell.Occupant.IsLiteral;
			}

			if (exp.RightOccupant == "NUMBER")
			{
				return cell.HasOccupant && cell.Occupant.IsLiteral &&
					   char.IsDigit(cell.Occupant.LiteralValue);
			}

			if (exp.RightOccupant == "LETTER")
			{
				return cell.HasOccupant && cell.Occupant.IsLiteral &&
					   char.IsLetter(cell.Occupant.LiteralValue);
			}

			if (exp.RightOccupant == "MACHINE")
			{
				return cell.HasOccupant && cell.Occupant.OccupantType == PawnType.Machine;
			}

			if (exp.RightOccupant == "TRASH")
			{
				return cell.HasOccupant && cell.Occupant.OccupantType == PawnType.Trash;
			}

			if (exp.RightOccupant == "SYMBOL")
			{
				// A symbol is any literal that is neither a letter nor a digit, such as '+' or
				// '?'.
				return cell.HasOccupant && cell.Occupant.IsLiteral &&
					   !char.IsLetterOrDigit(cell.Occupant.LiteralValue);
			}

			throw new Exception("Tried to evaluate unknown occupant type: " + exp.RightOccupant);
		}

        /// <summary>
        /// Determines whether or not there is a wall blocking a move in this direction.
        /// </summary>
        /// <returns><c>true</c>, if there is a wall blocking, <c>false</c> otherwise.</returns>
		private bool IsWallBlocking(int row, int col, GridDirection direction)
		{
			// Here needs no wall test, so it is never blocked.
			if (direction == GridDirection.Here)
			{
				// No wall needed for here.
				return false;
			}

            // A diagonal step is blocked by either straight edge of this cell, or by an edge that
            // the corner touches from a neighbouring cell. The neighbour checks are guarded so
            // that row - 1 and col - 1 stay on the grid.
            if (direction == GridDirection.UpLeft)
            {
                // Has Left Wall or Up Wall
                // Or an Up then a Left from above Wall
                // Or a Left then an Up to the left Wall
                if (HasWall(row, col, GridDirection.Left) ||
                    HasWall(row, col, GridDirection.Up))
                {
                    return true;
                }
                if (row >= 1 && HasWall(row - 1, col, GridDirection.Left))
                {
                    return true;
                }
                if (col >= 1 && HasWall(row, col - 1, GridDirection.Up))
                {
                    return true;
                }
                return false;
            }
                
            if (direction == GridDirection.UpRight)
                {
                // Has Right Wall or Up Wall
                // Or an Up then a Right from above Wall
                // Or a Right then an Up to the right Wall
                if (HasWall(row, col, GridDirection.Right) ||
                    HasWall(row, col, GridDirection.Up))
                {
                    return true;
                }
                if (row >= 1 && HasWall(row - 1, col, GridDirection.Right))
                {
                    return true;
                }
                if (col - 1 < Columns && HasWall(row, col + 1, GridDirection.Up))
                {
                    return true;
                }
                return false;
            }
                
            if (direction == GridDirection.DownLeft)
                {
                // Has Left Wall or Down Wall
                // Or an Down then a Left from below
                // Or a Left then an Down from the left
                if (HasWall(row, col, GridDirection.Left) ||
                    HasWall(row, col, GridDirection.Down))
                {
                    return true;
                }
                if (row - 1 < Rows && HasWall(row + 1, col, GridDirection.Left))
                {
                    return true;
                }
                if (col >= 1 && HasWall(row, col - 1, GridDirection.Down))
                {
                    return true;
                }
                return false;
            }

            if (direction == GridDirection.DownRight)
            {
                // Has Right Wall or Down Wall
                // Or an Down then a Right from below
                // Or a Right then an Down from the right
                if (HasWall(row, col, GridDirection.Right) ||
                    HasWall(row, col, GridDirection.Down))
                {
                    return true;
                }
                if (row - 1 < Rows && HasWall(row + 1, col, GridDirection.Right))
                {
                    return true;
                }
                if (col - 1 < Columns && HasWall(row, col + 1, GridDirection.Down))
                {
                    return true;
                }
                return false;
            }
			// The straight directions map directly onto the edge arrays through HasWall.
			return HasWall(row, col, direction);
		}


		/// <summary>
		/// Here, and any direction not listed, leaves the offsets at zero and returns the cell
		/// itself. Only moves that leave the grid give null.
		/// </summary>
		private GridCell FindCellInDirection(int row, int col, GridDirection direction)
		{
			int newRow = row;
			int newCol = col;

			if (direction == GridDirection.Down)
			{
				newRow++;
			}
			else if (direction == GridDirection.DownLeft)
			{
				newCol--;
				newRow++;

			}
			else if (direction == GridDirection.DownRight)
			{
				newCol++;
				newRow++;

			}
			else if (direction == GridDirection.Left)
			{
				newCol--;
			}
			else if (direction == GridDirection.Right)
			{
				newCol++;
			}
			else if (direction == GridDirection.Up)
			{
				newRow--;
			}
			else if (direction == GridDirection.UpLeft)
			{
				newCol--;
				newRow--;

			}
			else if (direction == GridDirection.UpRight)
			{
				newCol++;
				newRow--;
			}

			if (newRow < 0 || newRow >= Rows || newCol < 0 || newCol >= Columns)
			{
				// Off of the grid, so no cell to operate on.
				return null;
			}

			return GetCell(newRow, newCol);
		}

		#endregion
	}
}
