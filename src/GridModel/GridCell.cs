/*
 * Models one cell of a PuzzleGrid, holding its fixed row and column, a background color and an
 * optional Pawn occupant. Copying a cell clones its occupant, so pawns in two grids are separate
 * objects. Equality looks only at occupants.
 */
using UnityEngine;
using MINELIX.LanguageArts.RuleModel;

namespace MINELIX.LanguageArts.GridModel
{
    /// <summary>
    /// Represents a single game-grid cell. Ideally this separates visual and mechanical representation.
    /// </summary>
    public class GridCell
    {
        public GridCell(PuzzleGrid parent, int row, int column)
        {
            this.Row = row;
            this.Column = column;
            this.ParentGrid = parent;
            this.Color = GridCellColor.White;
        }

        /// <summary>
        /// Builds a cell for another grid. Position and color carry over and the parent becomes the
        /// given grid. Any occupant is cloned through the Pawn copy constructor, so moving pawns in
        /// one grid leaves the other untouched.
        /// </summary>
        public GridCell(PuzzleGrid parent, GridCell copy)
        {
            if(copy == null)
            {
                throw new System.ArgumentNullException();
            }
            this.Row = copy.Row;
            this.Column = copy.Column;
            this.ParentGrid = parent;
            this.Color = copy.Color;
            if(copy.HasOccupant)
            {
                this.Occupant = new Pawn(copy.Occupant);
            }
        }

        public int Row { get; private set; }

        public int Column { get; private set; }

        /// <summary>
        /// Empty cells count as 0, as do pawns whose own NumericValue is 0.
        /// </summary>
        public int NumericValue { get { return this.HasOccupant ? this.Occupant.NumericValue : 0; } }

        public PuzzleGrid ParentGrid { get; private set; }

        // A pawn or null if this cell is empty
        public Pawn Occupant { get; set; }
        
        // Color should be a light-valued color that can be used for containers.
        public GridCellColor Color { get; set; }

        public bool HasOccupant { get { return this.Occupant != null; } }

        public void ClearOccupant()
        {
            this.Occupant = null;
        }

        /// <summary>
        /// Two empty cells are equal, while an empty and an occupied cell are not. Otherwise the
        /// Pawn comparison decides, and cell color is never compared.
        /// </summary>
        public bool ContentsAreEqual(GridCell otherCell)
        {
            if(otherCell == null)
            {
                throw new System.ArgumentNullException("otherCell");
            }
            if(this.HasOccupant != otherCell.HasOccupant)
            {
                return false;
            }
            if(!this.HasOccupant && !otherCell.HasOccupant)
            {
                return true;
            }
            return this.Occupant.ContentsAreEqual(otherCell.Occupant);
        }
    }
}
