/*
 * Sets up a pattern-removal level. The first three characters of each grid are a pattern in which
 * * stands for any letter, and every match in the second row, plus the pattern itself, must be
 * cleared. Seven start grids are built from text, given two Trash pawns in their third row, and
 * added to StartGrids. IsSolved uses the first three characters of the start grid's text as a key
 * into a table of expected final grids, then compares the player's grid text with the matching
 * entry exactly.
 */
using System.Collections.Generic;
using MINELIX.LanguageArts.GridModel;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    public class Associate03 : GameLevel
    {
        public Associate03()
        {
            InitializeLevelData();
        }

        //overrides & supporting methods
        /// <summary>
        /// Return true if the puzzle is in the game's solved state.
        /// </summary>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            // Both grids are compared in text form. Every start grid begins its first row with the
            // pattern, so the first three characters of start are that pattern.
            string start = startGrid.ToString();
            string check = checkGrid.ToString();

            // Holds the expected final text for each start grid's pattern: first row blank, second
            // row with every match replaced by spaces, and third row with a character in its first
            // and last columns, the cells that hold the Trash pawns. For EN*, "SEEN ENDING IT "
            // becomes "SEEN    ING IT ". END goes, while "EN " after the first S and E stays
            // because * does not match an empty cell.
            Dictionary<string, string> solutionDict = new Dictionary<string, string>
            {
                { "XYZ", "               " + '\n' +
                         "END WITH       " + '\n' +
                         "*             *" },
                { "CEO", "               " + '\n' +
                         "    EVAN WILL  " + '\n' +
                         "*             *" },
                { "ING", "               " + '\n' +
                         "S       SONGS  " + '\n' +
                         "*             *" },
                { "N*T", "               " + '\n' +
                         "NO     A SO    " + '\n' +
                         "*             *" },
                { "EN*", "               " + '\n' +
                         "SEEN    ING IT " + '\n' +
                         "*             *" },
                { "*ED", "               " + '\n' +
                         "    ED IN      " + '\n' +
                         "*             *" },
                { "G*T", "               " + '\n' +
                         "BIG TEN     IT " + '\n' +
                         "*             *" }
            };

            // The key comes from the start grid, not the player's grid, so it is the pattern no
            // matter what the player moved. Substring requires start to have at least three
            // characters.
            string key = start.Substring(0, 3);

            // A start grid whose pattern has no entry can never be solved.
            if (!solutionDict.ContainsKey(key))
            {
                return false;
            }

            // This is an exact ordinal comparison. Leaving a match, removing a non-matching
            // letter, or changing either Trash cell all make the text differ and fail.
            return string.Equals(solutionDict[key], check);
        }

        private void InitializeLevelData()
        {
            ID = "ASSOCIATE_03";
            Name = "Redacted";
            Goal = "A three letter patern is shown in the top left. The * character matches all letters, " +
                "otherwise a match requires the letters to be the same. Remove all matches of this pattern, " +
                "including the pattern itself.";

            // Each grid is 3 rows by 15 columns. The text gives only rows 0 and 1, with the
            // pattern at the start of row 0, matching the keys in IsSolved's table.
            PuzzleGrid[] gridStarters = new PuzzleGrid[7]
            {
                PuzzleGrid.CreateFromString(3, 15,
                    "XYZ            " + '\n' +
                    "END WITH XYZ   " + '\n'),

                PuzzleGrid.CreateFromString(3, 15,
                    "CEO            " + '\n' +
                    "CEO EVAN WILL  " + '\n'),

                PuzzleGrid.CreateFromString(3, 15,
                    "ING            " + '\n' +
                    "SINGING SONGS  " + '\n'),

                PuzzleGrid.CreateFromString(3, 15,
                    "N*T            " + '\n' +
                    "NO NOT A SONET " + '\n'),

                PuzzleGrid.CreateFromString(3, 15,
                    "EN*            " + '\n' +
                    "SEEN ENDING IT " + '\n'),

                PuzzleGrid.CreateFromString(3, 15,
                    "*ED            " + '\n' +
                    "FED ED IN BED  " + '\n'),

                PuzzleGrid.CreateFromString(3, 15,
                    "G*T            " + '\n' +
                    "BIG TEN GOT IT " + '\n')

            };

            //Put the trash markers in to be redacted
            foreach (PuzzleGrid grid in gridStarters)
            {
                // Columns 14 and 0 of row 2 are the last and first cells of the third row, the
                // same cells that IsSolved's expected text keeps filled.
                GridCell firstTrashCell = grid.GetCell(2, 14);
                GridCell secondTrashCell = grid.GetCell(2, 0);
                // Each cell gets its own Pawn instance, and each is typed as Trash before it is
                // placed.
                Pawn trashPawn1 = new Pawn();
                Pawn trashPawn2 = new Pawn();

                trashPawn1.OccupantType = PawnType.Trash;
                trashPawn2.OccupantType = PawnType.Trash;

                firstTrashCell.Occupant = trashPawn1;
                secondTrashCell.Occupant = trashPawn2;

                // The grid is added only after both Trash pawns are placed, so each stored start
                // grid includes them.
                StartGrids.Add(grid);
            }            

            // Index 0 selects the first grid added above. The reset comes only after StartGrids is
            // filled and the index is set.
            CurrentStartGridIndex = 0;
            ResetToCurrentStartGrid();
            IsVisibleInLevelSelect = false;
            IsSelectableInLevelSelect = false;
            CreateHints();
            CreateIntroDialog();
            // Goal was assigned earlier in this method, which matters because the intro built in
            // the previous call copies its text into the final statement.
            CreateOutroDialog();
        }

        /// <summary>
        /// This is the text displayed in the hint panel.
        /// </summary>
        private void CreateHints()
        {
            Hints.Add(new LevelHint(Character.NewEmployee1, "Sometimes you just have to put a lot of ANDs and " +
                "ORs into a single condition."));
            Hints.Add(new LevelHint(Character.NewEmployee2, "Oops. I need to be careful not to match an empty " +
                "spot with the * character."));
            Hints.Add(new LevelHint(Character.NewEmployee1, "Right, right. Comparing a direction like DOWN to " +
                "HERE checks to see if the letter DOWN is the same as the one doing the checking."));
            Hints.Add(new LevelHint(Character.NewEmployee2, "I really can't decide if I want to start by " +
                "moving the two outside characters of the match down first or start with the middle " +
                "character. Maybe both?"));
        }

        /// <summary>
        /// Intro dialog presented to the user right at the beginning of the level.
        /// </summary>
        private void CreateIntroDialog()
        {
            IntroDialog = new DialogSession();
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Receptionist, DialogResponseType.ClickAdvance, null,
                "{NPC:BOS}, dear, here you are. The redacted copies of the " +
                "customer agreements and employee NDAs that you requested."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Manager, DialogResponseType.ClickAdvance, null,
                "Ah, yes. Thank you, {NPC:REC}... {NPC:REC}, why do I smell flowers?"
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Receptionist, DialogResponseType.ClickAdvance, null,
                "Oh, those bins just get so musty. A little perfume on the papers " +
                "brightens the whole place up I say."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Manager, DialogResponseType.ClickAdvance, null,
                "{NPC:REC}, in the future please don't pour flammable liquids " +
                "on the legal paperwork."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.NewEmployee1, DialogResponseType.ClickAdvance, null,
                "What's an NDA anyway? Should I have an NDA?"
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Receptionist, DialogResponseType.ClickAdvance, null,
                "Just another one of the TLAs around here, as far as I'm concerned. " +
                "Yours is in the pile, hun."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Manager, DialogResponseType.ClickAdvance, null,
                "It's a Non Disclosure Agreement, and you all signed them your " +
                "first day here. It means you don't talk about this next assignment... " +
                "to anyone."
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.NewEmployee2, DialogResponseType.ClickAdvance, null,
                "Ok... What's the assignment?"
            ));
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Manager, DialogResponseType.ClickAdvance, null,
                "It's time to use Language Arts to minimize our exposure to... well, " +
                "to perfume at the very least. I need you to create a solution that will " +
                "releave our dear {NPC:REC} of her redacting responsibilities."
            ));
            // This is the intro's last statement and its only PlayerInput one. It shows the goal
            // text as it stood when the statement was built.
            IntroDialog.Statements.Add(new DialogStatement(
                Character.Computer, DialogResponseType.PlayerInput, null,
                "Goal: " + Goal
            ));
        }

        /// <summary>
        /// Outro dialog is the conversation that is shown to the user after the level 
        /// is solved.
        /// </summary>
        private void CreateOutroDialog()
        {
            OutroDialog = new DialogSession();
            OutroDialog.Statements.Add(new DialogStatement(
                Character.Manager,
                DialogResponseType.ClickAdvance,
                reference: null,
                text: "Fantastic. {NPC:REC}, it looks like it's finally time to retire that permanent marker of yours."
            ));
            // The outro ends on its one PlayerInput statement.
            OutroDialog.Statements.Add(new DialogStatement(
                Character.Receptionist,
                DialogResponseType.PlayerInput,
                reference: null,
                text: "Well bless your little hearts, looking after me so. I just knew y'all were the bee's knees."
            ));
        }
    }
}
