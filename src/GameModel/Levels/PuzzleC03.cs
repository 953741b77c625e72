/*
 * Builds a single-grid color level with four letter tiles whose rules the player may not edit and
 * a literal '0' tile that the player programs. The constructor first lays out the grid, colors,
 * walls, hints and dialogs, then AddImmutableRules registers one rule set per letter key through
 * AddCommonRules and AddRule. IsModifiableRuleSet blocks edits to exactly those four keys.
 * IsSolved passes only when no cell in the checked grid is White or has a null color, so every
 * White cell the '0' tile can reach must be painted some other color.
 */
using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;
using UnityEngine;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    public class PuzzleC03 : GameLevel
    {
        public PuzzleC03()
            : base()
        {
            InitializeLevelData();
            // Runs after InitializeLevelData, so the letter rule sets are registered only once the
            // grid and dialogs already exist.
            AddImmutableRules();
        }

        /// <summary>
        /// Scans every cell of the checked grid and returns false on the first one that is still
        /// White or has a null color; the start grid is not consulted. The Black cells laid down in
        /// InitializeLevelData already pass, so only the initially White cells need a new color,
        /// and any color other than White is accepted.
        /// </summary>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            for (int i = 0; i < checkGrid.Rows; i++)
            {
                for (int j = 0; j < checkGrid.Columns; j++)
                {
                    GridCell cell = checkGrid.GetCell(i, j);

                    if (cell.Color == null || cell.Color == GridCellColor.White)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false for the four keys "I", "B", "P" and "C" and true for every other key, so
        /// any rule set outside those four stays editable.
        /// </summary>
        public override bool IsModifiableRuleSet(RuleSet ruleSet)
        {
            if (ruleSet.AppliesTo == "I" || ruleSet.AppliesTo == "B" ||
                ruleSet.AppliesTo == "P" || ruleSet.AppliesTo == "C")
            {
                return false;
            }
            return true;
        }

        private void InitializeLevelData()
        {
            ID = "PUZZLE_C03";
            Name = "Ghosts of the Past";
            // Goal is assigned before CreateIntroDialog runs, because the last intro statement
            // copies this text.
            Goal = "Color all cells reachable by the number tile to anything other than White. If any letter tile collides with the number tile, you lose. You may not edit the rules of the letter tiles.";

            IsColorEnabled = true;

            PuzzleGrid[] puzzleGrids = new PuzzleGrid[] 
                { PuzzleGrid.CreateFromString(10, 10, 
                        "\n\n\n" +
                        "  IB  PC\n" +
                        "\n\n\n" +
                    "    0") };

            foreach (PuzzleGrid newGrid in puzzleGrids)
            {
                StartGrids.Add(newGrid);
                newGrid.IsColorEnabled = true;

                // Paints a fixed pattern: rows 3 to 5 at columns 0, 1, 8 and 9, plus row 4 at
                // columns 4 and 5, become Black and every other cell White. For example, (4,4) is
                // Black and (3,4) is White.
                for (int i = 0; i < newGrid.Rows; i++)
                {
                    for (int j = 0; j < newGrid.Columns; j++)
                    {
                        GridCell cell = newGrid.GetCell(i, j);
                        bool isBlack = false;

                        if (i >= 3 && i <= 5)
                        {
                            if (j == 0 || j == 1 || j == 8 || j == 9)
                            {
                                isBlack = true;
                            }
                        }

                        if (i == 4)
                        {
                            if (j == 4 || j == 5)
                            {
                                isBlack = true;
                            }
                        }

                        cell.Color = (isBlack) ? GridCellColor.Black : GridCellColor.White;

                        // The literal '0' tile becomes color enabled with a Black color, and its
                        // cell is forced Black over the pattern color, so its starting cell
                        // already satisfies IsSolved.
                        if (cell.HasOccupant && cell.Occupant.LiteralValue == '0')
                        {
                            cell.Occupant.IsColorEnabled = true;
                            cell.Occupant.Color = GridCellColor.Black;
                            cell.Color = GridCellColor.Black;
                        }
                    }
                }
            }

            // Ten rows of ten characters, one row per grid row, applied to the single grid after
            // its cells are colored.
            string walls =
                ".....<....\n" +
                ".^.^..^.^ \n" +
                ".^.<^X.<^.\n" +
                "^^<X..^<X^\n" +
                "^^<.X^<.X^\n" +
                "^^<<^^.<X^\n" +
                "^^..^X..^^\n" +
                ".^<^..^.X.\n" +
                "^..<^X.<.^\n" +
                ".^^^..^^^.";

            puzzleGrids[0].AddWalls(walls);

            // Only one start grid exists, so 0 is the only valid index, and the reset runs only
            // after the walls and colors are in place.
            CurrentStartGridIndex = 0;
            ResetToCurrentStartGrid();

            IsVisibleInLevelSelect = false;
            IsSelectableInLevelSelect = false;

            CreateHints();
            CreateIntroDialog();
            CreateOutroDialog();
        }

        private void AddImmutableRules()
        {
            // One RuleSet per letter key. AddCommonRules must run on each set before
            // letter-specific rules are appended, because it is also what stores the set in Rules.
            RuleSet ruleSetInky = new RuleSet("I");
            RuleSet ruleSetBlinky = new RuleSet("B");
            RuleSet ruleSetPinky = new RuleSet("P");
            RuleSet ruleSetClyde = new RuleSet("C");

            AddCommonRules(ruleSetInky);
            AddCommonRules(ruleSetBlinky);
            AddCommonRules(ruleSetPinky);
            AddCommonRules(ruleSetClyde);

            // Only the "I" set gets these five extra rules, appended after its four common rules
            // in the order written; the other three sets hold only the common rules.
            AddRule(ruleSetInky,
            "IF RT = WALL AND NOT (UP = WALL) MOVE UP");

            AddRule(ruleSetInky,
            "IF DN = WALL AND NOT (UP = WALL) MOVE UP");

            AddRule(ruleSetInky,
            "IF UP = WALL AND NOT (RT = WALL) AND DN = EMPTY MOVE DN");

            AddRule(ruleSetInky,
            "IF UP = WALL MOVE LT");

            AddRule(ruleSetInky,
            "ALWAYS MOVE RT");
        }

        private void AddCommonRules(RuleSet set)
        {
            // Registers the set in Rules under its AppliesTo key before any rule is added to it.
            Rules[set.AppliesTo] = set;
            RuleTokenizer tokenizer;
            Rule rule;

            // Adds four rules, in the order left, right, up, down, that move toward an adjacent
            // NUMBER. Each source string is tokenized, parsed into a fresh Rule, and appended to
            // the set.
            tokenizer = new RuleTokenizer("IF LT = NUMBER MOVE LT");
            rule = new Rule();
            rule.ParseRule(tokenizer);
            set.Rules.Add(rule);

            tokenizer = new RuleTokenizer("IF RT = NUMBER MOVE RT");
            rule = new Rule();
            rule.ParseRule(tokenizer);
            set.Rules.Add(rule);

            tokenizer = new RuleTokenizer("IF UP = NUMBER MOVE UP");
            rule = new Rule();
            rule.ParseRule(tokenizer);
            set.Rules.Add(rule);

            tokenizer = new RuleTokenizer("IF DN = NUMBER MOVE DN");
            rule = new Rule();
            rule.ParseRule(tokenizer);
            set.Rules.Add(rule);
        }

        private void AddRule(RuleSet ruleSet, string ruleSource)
        {
            // Uses the same tokenize-then-parse sequence as AddCommonRules and appends the parsed
            // Rule to the end of the set's list, so rules keep the order of the calls.
            RuleTokenizer tokenizer = new RuleTokenizer(ruleSource);
            Rule currentRule = new Rule();
            currentRule.ParseRule(tokenizer);
            ruleSet.Rules.Add(currentRule);
        }

        private void CreateHints()
        {
            Hints.Add(new LevelHint(Character.NewEmployee1,
                "Rad. Inki, Blinky, Pinky, and Clyde: I, B, P, and C."));
            Hints.Add(new LevelHint(Character.NewEmployee2,
                string.Empty));
            Hints.Add(new LevelHint(Character.NewEmployee1,
                string.Empty));
            Hints.Add(new LevelHint(Character.NewEmployee2,
                string.Empty));
        }

        private void CreateIntroDialog()
        {
            // The final statement uses PlayerInput rather than ClickAdvance and shows the Goal
            // text, so Goal must already be set.
            IntroDialog = new DialogSession();

            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee1,
                DialogResponseType.ClickAdvance, null,
                "Well, this looks familiar. More arcade fun."));

            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee2,
                DialogResponseType.ClickAdvance, null,
                "It's missing the power pellets though. Someone needs to get a little more creative."));

            IntroDialog.Statements.Add(new DialogStatement(Character.Computer,
                DialogResponseType.PlayerInput, null,
                "Goal: " + Goal));
        }
        private void CreateOutroDialog()
        {
            // A single PlayerInput statement makes up the whole outro.
            OutroDialog = new DialogSession();

            OutroDialog.Statements.Add(new DialogStatement(Character.NewEmployee1,
                DialogResponseType.PlayerInput, null,
                "Good thing we don't have to make it to level 256."));
        }
    }
}
