/*
 * Holds a level read from a user level file: its name, goal, size and start grids. For each start
 * grid it keeps the text of the required end board and, when color is on, of the required end
 * colors. UserLevelParser fills it through the constructor, AddHint, the two dialog adders and the
 * two solution dictionaries. IsSolved then compares a board with the entry keyed by the start
 * grid's text.
 */
using System.Text;
using System.Collections.Generic;

using MINELIX.LanguageArts.GridModel;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    public class UserDefinedLevel : GameLevel
    {
        /// <summary>
        /// [string] start grid => [string] end grid
        /// 
        /// It's in string format instead of PuzzleGrid format so we can get a hash of the whole thing
        /// for level completion purposes
        /// </summary>
        public Dictionary<string, string> CharacterSolutions { get; private set; }

        /// <summary>
        /// Solutions for colors are stored separately from the characters
        /// </summary>
        public Dictionary<string, string> ColorSolutions { get; private set; }

        public int Rows { get; set; }
        public int Columns { get; set; }

        public override bool IsUserDefinedLevel { get { return true; } }

        public UserDefinedLevel(string id, string name, string goal, int rows, int columns, bool isColorEnabled)
        {
            ID                  = id;
            Name                = name;
            Goal                = goal;
            Rows                = rows;
            Columns             = columns;
            IsColorEnabled      = isColorEnabled;

            CharacterSolutions  = new Dictionary<string, string>();
            ColorSolutions      = new Dictionary<string, string>();

            Hints               = new List<LevelHint>();
            IntroDialog         = new DialogSession();
            OutroDialog         = new DialogSession();
        }

        /// <summary>
        /// The level is considered solved if the given current game board
        /// contains all characters in the solution set
        /// </summary>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            // The start grid's text is the key into CharacterSolutions, so it must print exactly
            // as it did when the solution was stored. A key that is not present makes the indexer
            // throw KeyNotFoundException.
            string startGridString  = startGrid.ToString();
            string checkGridString  = checkGrid.ToString();
            string requiredEndState = CharacterSolutions[startGridString];

            // Characters are compared position by position, assuming the three strings line up.
            // Newlines, and '~' or '_' in the required text, are not checked. Example: start
            // "ABC\nDEF" with required "C_A\n~~~" demands only 'C' at index 0 and 'A' at index 2.
            for (int i = 0; i < startGridString.Length; ++i)
            {
                if (startGridString[i] == '\n') continue;
                if (requiredEndState[i] == '~') continue;
                if (requiredEndState[i] == '_') continue;
                if (checkGridString[i] != requiredEndState[i]) return false;
            }

            if (IsColorEnabled)
            {
                string requiredColorEndState    = ColorSolutions[startGridString];
                string checkGridColorString     = checkGrid.ToColorString();

                // Colors use the same positions and are looked up by the start grid's character
                // text. Here a space, not '_', marks a cell that is left unchecked.
                for (int i = 0; i < startGridString.Length; ++i)
                {
                    if(startGridString[i] == '\n') continue;
                    if(requiredColorEndState[i] == '~') continue;
                    if(requiredColorEndState[i] == ' ') continue;
                    if(checkGridColorString[i] != requiredColorEndState[i]) return false;
                }
            }

            return true;
        }

        public void AddHint(Character speaker, string text) { Hints.Add(new LevelHint(speaker, text)); }

        public void AddIntroDialog(Character speaker, string text)
        {
            // The new statement is added as PlayerInput and the previous last one is switched to
            // ClickAdvance, so only the final statement waits for player input.
            var dialog      = new DialogStatement(speaker, DialogResponseType.PlayerInput, null, text);
            
            if (IntroDialog.Statements.Count > 0)
                IntroDialog.Statements[IntroDialog.Statements.Count - 1].Response = DialogResponseType.ClickAdvance;
            
            IntroDialog.Statements.Add(dialog);
        }

        public void AddOutroDialog(Character speaker, string text)
        {
            var dialog      = new DialogStatement(speaker, DialogResponseType.PlayerInput, null, text);

            if (OutroDialog.Statements.Count > 0)
                OutroDialog.Statements[OutroDialog.Statements.Count - 1].Response = DialogResponseType.ClickAdvance;
            
            OutroDialog.Statements.Add(dialog);
        }

        /// <summary>
        /// The hash is built from Name and every stored solution, not from the start grids used as
        /// keys, so two levels with the same name and solutions hash alike. Solutions are appended
        /// in the dictionary's key enumeration order.
        /// </summary>
        public override int GetHashCode()
        {
            var builder = new StringBuilder();

            builder.Append(Name);

            foreach (var charSolutionKey in CharacterSolutions.Keys)
            {
                builder.Append(CharacterSolutions[charSolutionKey]);
                if (IsColorEnabled)
                    builder.Append(ColorSolutions[charSolutionKey]);
            }

            return builder.ToString().GetHashCode();
        }
    }
}
