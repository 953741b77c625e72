/*
 * A mutable row and column pair on a PuzzleGrid with value equality. Its hash is built from the
 * same "(row,column)" text as ToString, so equal positions always hash alike.
 */
namespace MINELIX.LanguageArts.GridModel
{
    /// <summary>
    /// Represents a position on a PuzzleGrid.
    /// </summary>
    public class GridPosition
    {
        public GridPosition(int row, int column)
        {
            this.Row = row;
            this.Column = column;
        }

        public int Row { get; set; }

        public int Column { get; set; }

        public override string ToString()
        {
            return string.Format("({0},{1})", this.Row, this.Column);
        }

        public override bool Equals(object obj)
        {
            GridPosition pos = obj as GridPosition;
            if(pos == null)
            {
                return false;
            }
            return this.Row == pos.Row && this.Column == pos.Column;
        }

        public override int GetHashCode()
        {
            // (2,3) and a separate (2,3) both format to "(2,3)" and so share a hash, which keeps
            // this consistent with Equals.
            return this.ToString().GetHashCode();
        }
    }
}
