/*
 * A grid occupant that is a literal character, a machine, trash or still unset. OccupantType
 * decides which fields matter: literals use LiteralValue, and machines use MachineID. Copies
 * duplicate the planned action and last position but start unselected and with an empty trash
 * list. ContentsAreEqual compares only the fields that match the type.
 */
using System;
using System.Collections.Generic;
using MINELIX.LanguageArts.RuleModel;

namespace MINELIX.LanguageArts.GridModel
{
    /// <summary>
    /// Represents a movable occupant of a GridCell.
    /// </summary>
    public class Pawn
    {
        /// <summary>
        /// Makes a literal pawn from a character literal.
        /// </summary>
        public Pawn(char literal) : this()
        {
            this.OccupantType = PawnType.Literal;
            this.LiteralValue = literal;
        }

        /// <summary>
        /// Makes a pawn from the given copy.
        /// </summary>
        public Pawn(Pawn copy)
        {
            if (copy == null)
            {
                throw new ArgumentNullException("copy");
            }
            this.OccupantType = copy.OccupantType;
            this.LiteralValue = copy.LiteralValue;
            this.MachineID = copy.MachineID;
            this.DesiredAction = copy.DesiredAction == null ? null : new PawnAction(copy.DesiredAction);
            this.LastRow = copy.LastRow;
            this.LastColumn = copy.LastColumn;
            this.IsColorEnabled = copy.IsColorEnabled;
            this.Color = copy.Color;
            this.TrashedPawns = new List<Pawn>();
        }

        /// <summary>
        /// Makes a non-literal pawn (just initializes values)
        /// </summary>
        public Pawn()
        {
            this.OccupantType = PawnType.Unset;
            this.ClearLastPosition();
            this.TrashedPawns = new List<Pawn>();
            this.IsSelected = false;
            this.IsColorEnabled = false;
        }

        public PawnType OccupantType { get; set; }

        public char LiteralValue { get; set; }

        /// <summary>
        /// Subtracts the character code of '0', so '7' yields 7. Letters and non-literal pawns
        /// yield 0.
        /// </summary>
        public int NumericValue { get { return this.IsNumeric ? this.LiteralValue - '0' : 0; } }

        public string MachineID { get; set; }

        public GridCellColor Color { get; set; }

        public bool IsLiteral { get { return this.OccupantType == PawnType.Literal; } }

        public bool IsNumeric { get { return this.IsLiteral && char.IsDigit(this.LiteralValue); } }

        /// <summary>
        /// Only literal pawns can move. Machine, trash and unset pawns stay in place.
        /// </summary>
        public bool IsMoveable { get { return this.IsLiteral; } }

        public bool IsSelected
        {
            get;
            set;
        }

        public bool IsColorEnabled
        {
            get;
            set;
        }

        public bool IsColored
        {
            get
            {
                // A pawn with no color or with Transparent counts as uncolored.
                return this.Color != null && this.Color != GridCellColor.Transparent;
            }
        }

        public PawnAction DesiredAction 
        { 
            get;
            set;
        }
        
        public GridDirection DesiredMovement
        {
            get
            {
                // Null means the pawn has no planned action this step.
                return this.DesiredAction == null ? null : this.DesiredAction.Direction;
            }
        }
        
        // Last position is useful for multi-cell animations, start is the row/column of the source cell (as opposed to destination)
        public int LastRow { get; set; }

        public int LastColumn { get; set; }

        // Useful for memory. Collects all the trash pushed so far in lifetime.
        public List<Pawn> TrashedPawns { get; private set; }

        public void ClearDesiredAction()
        {
            this.DesiredAction = null;
        }

        /// <summary>
        /// -1 marks that there is no previous cell, since valid grid rows and columns are never
        /// negative.
        /// </summary>
        public void ClearLastPosition()
        {
            this.LastRow = -1;
            this.LastColumn = -1;
        }

        /// <summary>
        /// A null other returns false rather than throwing. Literals compare by character, machines
        /// by MachineID, and any two trash pawns are equal. An Unset pawn, or a machine whose own
        /// ID is null or empty, throws instead.
        /// </summary>
        public bool ContentsAreEqual(Pawn other)
        {
            if(other == null)
            {
                return false;
            }
            if(this.OccupantType != other.OccupantType)
            {
                return false;
            }

            if (this.OccupantType == PawnType.Literal)
            {
                return this.LiteralValue == other.LiteralValue;
            }
            else if (this.OccupantType == PawnType.Machine)
            {
                if( string.IsNullOrEmpty(this.MachineID) )
                {
                    throw new Exception("Pawn with Machine type had no Machine ID");
                }
                return this.MachineID.Equals(other.MachineID);
            }
            else if (this.OccupantType == PawnType.Trash)
            {
                return true;
            }
            throw new Exception("Checking for pawn equality on unknown pawn type");
        }

        public override string ToString()
        {
            switch (this.OccupantType)
            {
                case PawnType.Literal:
                    return "Literal: " + this.LiteralValue;
                case PawnType.Machine:
                    return "Machine: " + this.MachineID;
                case PawnType.Trash:
                    return "Trash";
                case PawnType.Unset:
                    return "Unset Pawn";
                default:
                    return "Unknown Pawn Type";
            }
        }
    }
}
