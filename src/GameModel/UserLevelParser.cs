using System;
using System.IO;
using System.Text;
using MINELIX.LanguageArts.GameModel.Levels;
using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;

namespace MINELIX.LanguageArts.GameModel
{
    /// <summary>
    /// This class implements the code to parse User Defined Puzzle Level source code
    /// into a UserDefinedLevel object.
    /// </summary>
    public class UserLevelParser
    {
        /// <summary>
        /// A list of valid Dialog Speakers that can be parsed as a dialog performer in a User Defined Level.
        /// </summary>
        Character[] validSpeakers = new Character[] { Character.Instructor, Character.Manager, Character.NewEmployee1,
                                                      Character.NewEmployee2, Character.President, Character.Receptionist };

        /// <summary>
        /// Load and parse a User-Defined Level and return a UserDefinedLevel object. This function will either return a valid result or
        /// throw a UserLevelParseException.
        /// </summary>
        /// <param name="filePath">Where the file is located on disk</param>
        /// <param name="fileName">The filename of the level source file</param>
        /// <param name="levelID">The levelID to be used for the scene file name and game phase name - It is expected to start with 'UserLevel'</param>
        /// <returns>A UserDefinedLevel object</returns>
        public UserDefinedLevel Parse(string filePath, string fileName, string levelID)
        {
            // A null or -1 below means "header field not read yet". The five header fields must
            // therefore come first, in the fixed order Name, Goal, Rows, Columns, Colored, one per
            // line.
            string levelName = null;
            string goal = null;
            int rows = -1;
            int columns = -1;
            bool? colorEnabled = null;
            int expectedGridCount = -1;
            bool readingGridsData = false;
            UserDefinedLevel result = null;

            using (var stream = File.OpenRead(filePath))
            {
                using (var sr = new StreamReader(stream))
                {
                    string line;
                    var lineNumber = 0;

                    while ((line = sr.ReadLine()) != null)
                    {
                        // Note: this file is 1-based rather than 0-based. Inline comments label the line after counting 1-based
                        lineNumber++;

                        // Each branch consumes exactly one line and then continues. A field that
                        // is out of order fails in ReadField with "Missing or misplaced".
                        if (levelName == null) // 1
                        {
                            // The level name is limited to 20 characters after trimming.
                            levelName = this.ReadField(line, "Name", fileName, 20);
                            continue;
                        }
                        else if (goal == null) // 2
                        {
                            // The goal is limited to 240 characters after trimming.
                            goal = this.ReadField(line, "Goal", fileName, 240);
                            continue;
                        }
                        else if (rows < 0) // 3
                        {
                            // Rows must be between 1 and 12 inclusive. ReadIntField also caps the
                            // text at 3 characters.
                            rows = this.ReadIntField(line, "Rows", fileName, 1, 12);
                            continue;
                        }
                        else if (columns < 0) // 4
                        {
                            // Columns must be between 3 and 18 inclusive.
                            columns = this.ReadIntField(line, "Columns", fileName, 3, 18);
                            continue;
                        }
                        else if (colorEnabled == null) // 5
                        {
                            colorEnabled = this.ReadBoolField(line, "Colored", fileName);
                            continue;
                        }
                        else if (result == null)  // Create level now that 5 levelData fields are read
                        {
                            // The level is built on the sixth line, the first one after the
                            // header. That same line then falls through to the section parsing
                            // below instead of being skipped.
                            result = new UserDefinedLevel(levelID, levelName, goal, rows, columns, colorEnabled == true);
                        }

                        if (readingGridsData == false)
                        {
                            // Hint, Intro and Outro lines are only accepted before the Grids line.
                            // Everything after Grids is treated as grid data.
                            if (line.StartsWith("Grids:"))
                            {
                                // Between 1 and 9 grids may be declared. ParseGrids expects
                                // exactly this many grid blocks.
                                expectedGridCount = this.ReadIntField(line, "Grids", fileName, 1, 9);
    
                                readingGridsData = true;

                                // The goal is appended as a Computer statement when Grids is
                                // reached, so it always follows every intro line the author wrote.
                                result.AddIntroDialog(Character.Computer, "Goal: " + goal);
                            }
                            else if (line.StartsWith("Hint:"))
                            {
                                // The limit is checked before adding, so a sixth Hint line throws.
                                if (result.Hints.Count >= 5)
                                {
                                    throw new UserLevelParseException(fileName, "A maximum of 5 hints is allowed per level.");
                                }

                                var hintData = this.ReadDialogValue(line, "Hint", fileName);
                                result.AddHint(hintData.Speaker, hintData.Text);
                            }
                            else if (line.StartsWith("Intro:"))
                            {
                                if (result.IntroDialog.Statements.Count >= 8)
                                {
                                    throw new UserLevelParseException(fileName, "A maximum of 8 intro dialog lines is allowed per level.");
                                }

                                var introData = this.ReadDialogValue(line, "Intro", fileName);
                                result.AddIntroDialog(introData.Speaker, introData.Text);
                            }
                            else if (line.StartsWith("Outro:"))
                            {
                                if (result.OutroDialog.Statements.Count >= 4)
                                {
                                    throw new UserLevelParseException(fileName, "A maximum of 4 outro dialog lines is allowed per level.");
                                }

                                var outroData = this.ReadDialogValue(line, "Outro", fileName);
                                result.AddOutroDialog(outroData.Speaker, outroData.Text);
                            }
                            else
                            {
                                // Any other line before Grids, including a blank one, fails here
                                // with a 1-based line number.
                                throw new UserLevelParseException(fileName, string.Format("Unexpected value at line {0}. Expected Hint, Intro, Outro, or " +
                                                                  "Grids value.", lineNumber));
                            }
                        }
                        else // reading grids data
                        {
                            // read the remaining lines of the file into a string
                            var gridsSourceBuilder = new StringBuilder();
                            // The line that follows Grids is kept as the first line of the grid
                            // source. The inner loop then drains the reader, so the outer loop
                            // ends after this branch runs once.
                            gridsSourceBuilder.AppendLine(line);

                            while ((line = sr.ReadLine()) != null)
                            {
                                gridsSourceBuilder.AppendLine(line);
                            }

                            this.ParseGrids(result, gridsSourceBuilder.ToString(), expectedGridCount, fileName, lineNumber - 1);
                        }
                    }
                }
            }

            // A file that ends within its header, or before its grids, is not a valid level.
            if (result == null || result.StartGrids.Count < Math.Max(expectedGridCount, 1))
            {
                throw new UserLevelParseException(fileName, "The file ended before the level's header and grids were complete.");
            }
            return result;
        }

        /// <summary>
        /// Read the embedded grid definition from a StreamReader into a character array with the full size of the intended grid
        /// (characters + horizontal and vertical wall representations)
        /// </summary>
        /// <param name="level"></param>
        /// <param name="sr"></param>
        /// <param name="fileName"></param>
        /// <param name="lineNumber"></param>
        /// <returns></returns>
        private char[,] ReadFullGrid(UserDefinedLevel level, StringReader sr, string fileName, int lineNumber)
        {
            // The character layout interleaves boundary lines with cell lines. A cell (i, j) sits
            // at [2i+1, 2j+1], its top wall at [2i, 2j+1] and its left wall at [2i+1, 2j]. For
            // example, 3 rows by 4 columns gives a 7 x 9 array.
            var result = new char[level.Rows * 2 + 1, level.Columns * 2 + 1];

            for (var i = 0; i < level.Rows; i++)
            {
                var line0 = sr.ReadLine();
                var line1 = sr.ReadLine();
                // The bottom boundary line is read only after the last row, so a grid takes
                // 2*Rows+1 lines in total.
                var line2 = (i == level.Rows - 1) ? sr.ReadLine() : null;

                // Check if there is Insufficient number of rows or columns
                if (line0 == null)
                {
                    throw new UserLevelParseException(fileName, string.Format("Insufficient number of rows for grid at line {0}", lineNumber + i * 2));
                }
                // The line length must match exactly. Trailing spaces or a short line both produce
                // this error.
                if (line0.Length != (level.Columns * 2 + 1))
                {
                    throw new UserLevelParseException(fileName, string.Format("Insufficient number of columns for grid at line {0}", lineNumber + i * 2));
                }
                if (line1 == null)
                {
                    throw new UserLevelParseException(fileName, string.Format("Insufficient number of rows for grid at line {0}", lineNumber + i * 2 + 1));
                }
                if (line1.Length != (level.Columns * 2 + 1))
                {
                    throw new UserLevelParseException(fileName, string.Format("Insufficient number of columns for grid at line {0}", lineNumber + i * 2 + 1));
                }
                if (i == level.Rows - 1)
                {
                    if (line2 == null)
                    {
                        throw new UserLevelParseException(fileName, string.Format("Insufficient number of rows for grid at line {0}", lineNumber + i * 2 + 2));
                    }
                    if (line2.Length != (level.Columns * 2 + 1))
                    {
                        throw new UserLevelParseException(fileName, string.Format("Insufficient number of columns for grid at line {0}", lineNumber + i * 2 + 2));
                    }
                }

                for (var j = 0; j < level.Columns * 2 + 1; j++)
                {
                    result[i * 2, j] = line0[j];
                    result[i * 2 + 1, j] = line1[j];

                    if (i == level.Rows - 1)
                    {
                        result[i * 2 + 2, j] = line2[j];
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Read horizontal and vertical wall data from the character array representing the source grid and
        /// update the grid's wall data
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="gridSource"></param>
        /// <param name="fileName"></param>
        /// <param name="lineNumber"></param>
        private void UpdateWalls(PuzzleGrid grid, char[,] gridSource, string fileName, int lineNumber)
        {
            // Top walls are read from row 1 and left walls from column 1, so only interior walls
            // are read. Characters on the outer boundary are never examined and count as open.
            for (var i = 0; i < grid.Rows; i++)
            {
                for (var j = 0; j < grid.Columns; j++)
                {
                    // Read top wall for (i, j)
                    var wallChar = i > 0 ? gridSource[i * 2, j * 2 + 1] : '-';

                    // In an interior wall slot, '-' means open and '=' means a wall. Any other
                    // character is rejected.
                    if ((wallChar != '-') && (wallChar != '='))
                    {
                        throw new UserLevelParseException(fileName, string.Format("Expected a horizontal wall '=' or boundary '-' character at line {0}, column {1}",
                                                                                  lineNumber + i * 2, j * 2 + 1));
                    }

                    if (wallChar == '=')
                    {
                        grid.AddWall(i, j, GridDirection.Up);
                    }

                    // Read left wall for (i, j)
                    wallChar = j > 0 ? gridSource[i * 2 + 1, j * 2] : '|';
                    // In a vertical wall slot, '|' means open and '/' means a wall.
                    if ((wallChar != '|') && (wallChar != '/'))
                    {
                        throw new UserLevelParseException(fileName, string.Format("Expected a vertical wall '/' or boundary '|' character at line {0}, column {1}",
                                                                                  lineNumber + i * 2 + 1, j * 2));
                    }

                    if (wallChar == '/')
                    {
                        grid.AddWall(i, j, GridDirection.Left);
                    }
                }
            }
        }

        /// <summary>
        /// Read character data from the character array into the occupants for each grid cell
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="gridSource"></param>
        /// <param name="fileName"></param>
        /// <param name="lineNumber"></param>
        private void AddInitialOccupants(PuzzleGrid grid, char[,] gridSource, string fileName, int lineNumber)
        {
            for (var i = 0; i < grid.Rows; i++)
            {
                for (var j = 0; j < grid.Columns; j++)
                {
                    var characterChar = gridSource[i * 2 + 1, j * 2 + 1];

                    // A space marks an empty cell. '~' places a trash pawn. Any other character
                    // becomes a pawn built from that character.
                    if (characterChar == ' ')
                    {
                        continue;
                    }

                    var cell = grid.GetCell(i, j);

                    if (characterChar == '~')
                    {
                        var trashPawn = new Pawn();
                        trashPawn.OccupantType = PawnType.Trash;
                        cell.Occupant = trashPawn;
                    }
                    else
                    {
                        var pawn = new Pawn(characterChar);
                        cell.Occupant = pawn;
                    }
                }
            }
        }

        /// <summary>
        /// Read color data from the character array into the color for each grid cell
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="gridSource"></param>
        /// <param name="fileName"></param>
        /// <param name="lineNumber"></param>
        private void AddInitialColors(PuzzleGrid grid, char[,] gridSource, string fileName, int lineNumber)
        {
            for (var i = 0; i < grid.Rows; i++)
            {
                for (var j = 0; j < grid.Columns; j++)
                {
                    var cell = grid.GetCell(i, j);
                    // Every cell is first reset to white, so a space in the colour grid leaves the
                    // cell white.
                    cell.Color = GridCellColor.White;

                    var colorChar = gridSource[i * 2 + 1, j * 2 + 1];

                    if (colorChar == ' ')
                    {
                        continue;
                    }

                    // Colour IDs are single characters. An ID that cannot be resolved aborts the
                    // whole parse.
                    var color = GridCellColor.GetColorByID(colorChar);

                    if (color == null)
                    {
                        throw new UserLevelParseException(fileName, string.Format("Unknown color ID '{0}' found at line {1}, column {2}", colorChar,
                                                                                  lineNumber + i * 2 + 1, j * 2 + 1));
                    }

                    cell.Color = color;
                    // Only literal pawns take on the cell colour. Trash pawns keep their defaults.
                    if (cell.HasOccupant && cell.Occupant.OccupantType == PawnType.Literal)
                    {
                        cell.Occupant.IsColorEnabled = true;
                        cell.Occupant.Color = color;
                    }
                }
            }
        }

        /// <summary>
        /// Read cell data from a character array into a StringBuilder
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="gridSource"></param>
        /// <param name="fileName"></param>
        /// <param name="lineNumber"></param>
        /// <param name="validateColorIDs"></param>
        /// <returns></returns>
        private string ReadCells(PuzzleGrid grid, char[,] gridSource, string fileName, int lineNumber, bool validateColorIDs)
        {
            var sb = new StringBuilder();

            for (var i = 0; i < grid.Rows; i++)
            {
                for (var j = 0; j < grid.Columns; j++)
                {
                    var cellChar = gridSource[i * 2 + 1, j * 2 + 1];

                    // The character solution is copied as-is. Only colour solutions have each
                    // character checked as a colour ID.
                    if (validateColorIDs && cellChar != ' ' && cellChar != '~')
                    {
                        var color = GridCellColor.GetColorByID(cellChar);

                        if (color == null)
                        {
                            throw new UserLevelParseException(fileName, string.Format("Unknown color ID '{0}' found at line {1}, column {2}", cellChar,
                                                                                      lineNumber + i * 2 + 1, j * 2 + 1));
                        }
                        cellChar = color.ID;
                    }

                    sb.Append(cellChar);
                }

                // Rows are separated by line breaks, with none after the last row.
                if (i < grid.Rows - 1)
                {
                    sb.AppendLine();
                }
            }

            // Removing carriage returns leaves plain "\n" separators whatever the platform newline
            // is, so the stored strings look the same on every platform.
            sb.Replace("\r", string.Empty);
         
            return sb.ToString();
        }

        /// <summary>
        /// Parse the "Grids" section of a User-Defined Level
        /// </summary>
        /// <param name="gridsSource">The grid that the function is parsing</param>
        /// <param name="level">The level that the grid data should be added to</param>
        /// <param name="gridCount">How many grids are specified in the level data</param>
        /// <param name="fileName">The filename to use for error reporting</param>
        /// <param name="lineNumber">The current line number to use for error reporting</param>
        private void ParseGrids(UserDefinedLevel level, string gridsSource, int gridCount, string fileName, int lineNumber)
        {
            // The line before the current grid block, set as each block starts
            var originalLineNumber = lineNumber;

            using (var sr = new StringReader(gridsSource))
            {
                // Grids are numbered from 1. Each grid expects, in order: CharactersStartN, then
                // ColorsStartN if colour is on, then CharactersEndN, then ColorsEndN if colour is
                // on. Each tag is followed by a full grid.
                for (var gridNumberMinusOne = 0; gridNumberMinusOne < gridCount; gridNumberMinusOne++)
                {
                    originalLineNumber = lineNumber;
                    // Read CharactersStart1, ColorStart1 CharactersEnd1, ColorsEnd1, etc.
                    var currentLine = sr.ReadLine();
                    lineNumber++;
                    // The tag comparison is exact and case-sensitive. A missing line (null) fails
                    // this check too.
                    if (!string.Equals(currentLine, "CharactersStart" + (gridNumberMinusOne + 1)))
                    {
                        throw new UserLevelParseException(fileName, string.Format("Expected {0} at line {1}.", 
                                                                                  "CharactersStart" + (gridNumberMinusOne + 1), 
                                                                                  lineNumber));
                    }

                    // Read the character Starting Grid into the gridSource character array
                    var startChars = this.ReadFullGrid(level, sr, fileName, lineNumber);
                    lineNumber += level.Rows * 2 + 1;

                    char[,] startColors = null;
                    if (level.IsColorEnabled)
                    {
                        currentLine = sr.ReadLine();
                        lineNumber++;
                        if (!string.Equals(currentLine, "ColorsStart" + (gridNumberMinusOne + 1)))
                        {
                            throw new UserLevelParseException(fileName, string.Format("Expected {0} at line {1}.", 
                                                                                      "ColorsStart" + (gridNumberMinusOne + 1),
                                                                                      lineNumber));
                        }

                        // Read the colors in the Starting Grid
                        startColors = this.ReadFullGrid(level, sr, fileName, lineNumber);
                        lineNumber += level.Rows * 2 + 1;
                    }

                    currentLine = sr.ReadLine();
                    lineNumber++;
                    if (!string.Equals(currentLine, "CharactersEnd" + (gridNumberMinusOne + 1)))
                    {
                        throw new UserLevelParseException(fileName, string.Format("Expected {0} at line {1}.",
                                                                                  "CharactersEnd" + (gridNumberMinusOne + 1),
                                                                                  lineNumber));
                    }

                    // Read the character Solution Grid into the gridSource character array
                    var endChars = this.ReadFullGrid(level, sr, fileName, lineNumber);
                    lineNumber += level.Rows * 2 + 1;

                    char[,] endColors = null;
                    if (level.IsColorEnabled)
                    {
                        currentLine = sr.ReadLine();
                        lineNumber++;
                        if (!string.Equals(currentLine, "ColorsEnd" + (gridNumberMinusOne + 1)))
                        {
                            throw new UserLevelParseException(fileName, string.Format("Expected {0} at line {1}.",
                                                                                      "ColorsEnd" + (gridNumberMinusOne + 1),
                                                                                      lineNumber));
                        }

                        // Read the colors in the Solution Grid
                        endColors = this.ReadFullGrid(level, sr, fileName, lineNumber);
                    }

                    var grid = new PuzzleGrid(level.Rows, level.Columns);
                    // Walls and occupants are read from the start layout only. Walls in the
                    // solution layout are never read.
                    this.UpdateWalls(grid, startChars, fileName, originalLineNumber);
                    this.AddInitialOccupants(grid, startChars, fileName, originalLineNumber);

                    // Update the line numbers for character parsing
                    lineNumber = originalLineNumber + ((grid.Rows + 1) * 2);

                    // Update the line numbers for color parsing if color is used
                    if (level.IsColorEnabled)
                    {
                        grid.IsColorEnabled = true;
                        this.AddInitialColors(grid, startColors, fileName, lineNumber);
                        lineNumber += (grid.Rows + 1) * 2;
                    }

                    // The start grid's text form becomes the dictionary key. Two grids with
                    // identical start text share one solution entry, and the later grid overwrites
                    // it.
                    var initialCharIdentifierString = grid.ToString();
                    var solutionCharSolutionString = this.ReadCells(grid, endChars, fileName, lineNumber, false);

                    // Update the line numbers for color parsing if color is used
                    lineNumber += (grid.Rows + 1) * 2;

                    string solutionColorString = null;
                    if (level.IsColorEnabled)
                    {
                        solutionColorString = this.ReadCells(grid, endColors, fileName, lineNumber, true);
                        lineNumber += (grid.Rows + 1) * 2;
                    }

                    level.StartGrids.Add(grid);
                    // The character solution is always stored. The colour solution is stored only
                    // when colour is enabled.
                    level.CharacterSolutions[initialCharIdentifierString] = solutionCharSolutionString;

                    if (level.IsColorEnabled)
                    {
                        level.ColorSolutions[initialCharIdentifierString] = solutionColorString;
                    }
                }
            }
        }

        /// <summary>
        /// A utility class to use when parsing dialog data that requires that there be a matching speaker in the string, without trailing whitespace         
        /// </summary>
        /// <param name="line">The line that is being parsed</param>
        /// <param name="fieldName">The fieldName that is expected at the start of the line</param>
        /// <param name="fileName">The fileName to use for error reporting</param>
        /// <returns>A UserLevelParserDialogValue object that is about to parse dialog data</returns>
        private UserLevelParserDialogValue ReadDialogValue(string line, string fieldName, string fileName)
        {
            // Dialog values are capped at 200 characters, counting the speaker name and comma.
            string remainder = this.ReadField(line, fieldName, fileName, 200);

            Character speaker = null;
            foreach (var currentSpeaker in this.validSpeakers)
            {
                // The speaker name is matched case-insensitively and must be followed directly by
                // a comma. The first match in validSpeakers wins.
                if (remainder.StartsWith(currentSpeaker.DisplayName + ',', StringComparison.InvariantCultureIgnoreCase))
                {
                    speaker = currentSpeaker;
                    // The text after the comma is not trimmed, so a space after the comma stays in
                    // the dialog text.
                    remainder = remainder.Substring(currentSpeaker.DisplayName.Length + 1);
                    break;
                }
            }

            if (speaker == null)
            {
                throw new UserLevelParseException(fileName, string.Format("A {0} value did not start with a valid speaker name: {1}", fieldName, remainder));
            }

            // A line holding only a speaker and a comma is rejected.
            if (string.IsNullOrEmpty(remainder))
            {
                throw new UserLevelParseException(fileName, string.Format("A {0} value did not contain any dialog text after the speaker", fieldName));
            }

            return new UserLevelParserDialogValue
            {
                Speaker = speaker,
                Text = remainder.Replace("_PlayerName_", "{PlayerName}")
            };
        }

        /// <summary>
        /// Parse a bool field from a line of data known to contain the field type specified in fieldName
        /// </summary>
        /// <param name="line">The line of data that is being parsed</param>
        /// <param name="fieldName">The fieldName that is expected to be at the start of the line</param>
        /// <param name="fileName">The fileName to use for error reporting</param>
        /// <returns></returns>
        private bool ReadBoolField(string line, string fieldName, string fileName)
        {
            // A 5-character cap is enough for "false", the longest accepted word.
            string value = this.ReadField(line, fieldName, fileName, 5);

            // Yes, true, no and false are accepted in any letter case. Anything else throws.
            if(string.Equals(value, "yes", StringComparison.InvariantCultureIgnoreCase) ||
                string.Equals(value, "true", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            if(string.Equals(value, "no", StringComparison.InvariantCultureIgnoreCase) ||
                string.Equals(value, "false", StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            throw new UserLevelParseException(fileName, string.Format("The {0} value was expected to me 'Yes' or 'No'. Found: {1}", fieldName, value));
        }

        /// <summary>
        /// Parse an int field from a line of data knonw to contain the field type specified in fieldName
        /// </summary>
        /// <param name="line">The line of data that is being parsed</param>
        /// <param name="fieldName">The fieldName that is expected to be at the start of the line</param>
        /// <param name="fileName">The fileName to use for error reporting </param>
        /// <param name="minValue">The minimum legal value for the int</param>
        /// <param name="maxValue">The maximum legal value for the int</param>
        /// <returns></returns>
        private int ReadIntField(string line, string fieldName, string fileName, int minValue, int maxValue)
        {
            // The 3-character cap limits values to "999" or "-99" before the range check applies.
            string valueString = this.ReadField(line, fieldName, fileName, 3);

            int value = -1;
            bool success = int.TryParse(valueString, out value);

            if(!success)
            {
                throw new UserLevelParseException(fileName, string.Format("The {0} value '{1}' was not recognized as an integer number.", fieldName,
                                                                          valueString));
            }

            if(value < minValue)
            {
                throw new UserLevelParseException(fileName, string.Format("The {0} value expects a minimum value of {1}. Found: {2}", fieldName, minValue,
                                                                          value));
            }

            if (value > maxValue)
            {
                throw new UserLevelParseException(fileName, string.Format("The {0} value expects a maximum value of {1}. Found: {2}", fieldName, maxValue,
                                                                          value));
            }

            return value;
        }

        /// <summary>
        ///  Read a field from a line of data that is known to contain the field type specified in fieldName
        /// </summary>
        /// <param name="line">The line of data that is being parsed</param>
        /// <param name="fieldName">The fieldname that is expected to be at the start of the line</param>
        /// <param name="fileName">The fileName to use for error reporting</param>
        /// <param name="maxCharacters">The maximum number of characters permitted by the field type in question</param>
        /// <returns></returns>
        private string ReadField(string line, string fieldName, string fileName, int maxCharacters)
        {
            // The field name and colon must start the line exactly, case-sensitively, with no
            // leading spaces.
            if(!line.StartsWith(fieldName + ':'))
            {
                throw new UserLevelParseException(fileName, string.Format("Missing or misplaced '{0}' field.", fieldName));
            }

            // Whitespace around the value is trimmed before the empty and length checks.
            string result = line.Substring(fieldName.Length + 1).Trim();
            this.CheckValidValue(result, fieldName, fileName, maxCharacters);

            return result;
        }

        /// <summary>
        /// Confirm that a value read from a user-defined level source file is valid - throw a UserLevelParse error if it is not
        /// </summary>
        /// <param name="value">The value that is being checked</param>
        /// <param name="fieldName">The fieldName that is known to be at the start of the string</param>
        /// <param name="fileName">The fileName to use for error reporting</param>
        /// <param name="maxCharacters">The maximum number of characters permitted by the field type in question</param>
        private void CheckValidValue(string value, string fieldName, string fileName, int maxCharacters)
        {
            // A field that is present but blank, such as "Name:", is rejected.
            if(string.IsNullOrEmpty(value))
            {
                throw new UserLevelParseException(fileName, string.Format("The {0} value was empty", fieldName));
            }

            if (value.Length > maxCharacters)
            {
                throw new UserLevelParseException(fileName, string.Format("The {0} value accepts a maximum of {1} characters. The value found had {2} characters.",
                                                                          fieldName, maxCharacters, value.Length));
            }

            foreach (var c in value)
            {
                // Spaces are the only whitespace allowed. Tabs and control characters are
                // rejected.
                if(!char.IsLetterOrDigit(c) && !char.IsPunctuation(c) && !char.IsSymbol(c) && !(c == ' '))
                {
                    throw new UserLevelParseException(fileName, string.Format("The {0} value had an illegal character: {1}", fieldName, c));
                }
            }
        }
    }
}
