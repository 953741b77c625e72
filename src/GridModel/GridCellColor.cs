/*
 * Defines a fixed set of named colors, each with an uppercase name, a two-letter code and a
 * one-character ID. Static lookups scan AllColors in order and return the first match or null.
 * Because every stored name and code is uppercase and each lookup uppercases its input first, name
 * and code lookups ignore case.
 */
namespace MINELIX.LanguageArts.GridModel
{
    public class GridCellColor
    {
        /// <summary>
        /// IDs are not always the first letter of the name. Black takes 'B', so Blue uses 'E' and
        /// Brown uses 'N'; parse IDs through GetColorByID rather than by initial.
        /// </summary>
        public static GridCellColor Black = new GridCellColor("BLACK", "BK", 'B');
        public static GridCellColor White = new GridCellColor("WHITE", "WH", 'W');
        public static GridCellColor Red = new GridCellColor("RED", "RD", 'R');
        public static GridCellColor Blue = new GridCellColor("BLUE", "BL", 'E');
        public static GridCellColor Green =	new GridCellColor("GREEN", "GR", 'G');
        public static GridCellColor Yellow = new GridCellColor("YELLOW",  "YL", 'Y');
        public static GridCellColor Brown = new GridCellColor("BROWN", "BN", 'N');
        public static GridCellColor Purple = new GridCellColor("PURPLE", "PU", 'P');
        public static GridCellColor Orange = new GridCellColor("ORANGE", "OR", 'O');
        public static GridCellColor Transparent = new GridCellColor("TRANSPARENT", "TR", 'T');

        // Lookup table of all colors
        public static GridCellColor[] AllColors = new GridCellColor[] {Black, White, Red, Blue, Green, Yellow, Brown, Purple, Orange, Transparent};

        // Constructor cannot be used outside this class
        private GridCellColor(string name, string code, char id)
        {
            this.Name = name;
            this.Code = code;
            this.ID = id;
        }

        public string Name { get; set; }
        public string Code { get; set; }
        public char ID { get; set; }

        /// <summary>
        /// Returns the GridCellColor with the given name or code.
        /// </summary>
        public static GridCellColor GetColorByNameOrCode(string source)
        {
            // Tries the full name first and falls back to the code. For example, "bl" fails as a
            // name, then uppercases to "BL" and returns Blue.
            GridCellColor result = GetColorByName(source);
            return result == null ? GetColorByCode(source) : result;
        }

        /// <summary>
        /// Returns the GridCellColor with the given name or none.
        /// </summary>
        public static GridCellColor GetColorByName(string name)
        {
            // Uppercasing the input is what makes "green" match the stored "GREEN".
            string nameUpper = name.ToUpperInvariant();
            foreach(GridCellColor color in AllColors)
            {
                if(string.Equals(color.Name, nameUpper))
                {
                    return color;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the GridCellColor with the given code or none.
        /// </summary>
        public static GridCellColor GetColorByCode(string code)
        {
            string codeUpper = code.ToUpperInvariant();
            foreach(GridCellColor color in AllColors)
            {
                if(string.Equals(color.Code, codeUpper))
                {
                    return color;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the GridCellColor with the given ID or none.
        /// </summary>
        public static GridCellColor GetColorByID(char id)
        {
            // A lowercase 'e' becomes 'E' and returns Blue.
            char idUpper = char.ToUpperInvariant(id);
            foreach (GridCellColor color in AllColors)
            {
                if (color.ID.Equals(idUpper))
                {
                    return color;
                }
            }
            return null;
        }

        public override string ToString()
        {
            // Returns the full uppercase name, such as "ORANGE", not the code or ID.
            return this.Name;
        }
    }
}
