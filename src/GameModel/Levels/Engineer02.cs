/*
 * Defines a word-unscrambling level. Each start grid holds two ten-letter words whose letters were
 * swapped in adjacent pairs, alongside '0' tokens. The level is solved when the result grid reads
 * as exactly four whitespace-separated tokens: '*', the first word with its pairs swapped back,
 * the second word likewise, and '*'. The constructor runs InitializeLevelData, which builds four
 * start grids, puts trash pawns in the top-right and bottom-right cells, selects the first grid
 * and builds the hints and dialogs. IsSolved re-derives the expected words from the start grid on
 * every call through Unmix, so one check serves every start grid.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MINELIX.LanguageArts.GridModel;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    [Serializable]
    public class Engineer02 : GameLevel
    {
        public Engineer02()
        {
            InitializeLevelData();
        }

        /// <summary>
        /// Both grids' text is split on spaces and newlines with empty entries dropped. Blank rows
        /// and runs of spaces therefore vanish, and only the words and marker tokens remain, in
        /// reading order.
        /// </summary>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            string[] startPieces = startGrid.ToString().Split(new char[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            string[] checkPieces = checkGrid.ToString().Split(new char[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            // Any result other than exactly four tokens fails at once. Stray characters left
            // anywhere, or a word broken by a gap, return false before the words are compared.
            if (checkPieces.Length != 4) return false;
            if (checkPieces[0] != "*" || checkPieces[3] != "*") return false;
            // Both middle tokens must be ten characters, the length Unmix produces from a
            // ten-letter start word.
            if (checkPieces[1].Length != 10 || checkPieces[2].Length != 10) return false;

            // In the start layouts a '0' token sits either before both words or between them,
            // which shifts each word by one slot. A '0' token has length 1, so the length test
            // picks whichever candidate slot holds the word.
            string startWord1 = startPieces[1].Length == 10 ? startPieces[1] : startPieces[2];
            string startWord2 = startPieces[3].Length == 10 ? startPieces[3] : startPieces[4];
            string word1 = Unmix(startWord1);
            string word2 = Unmix(startWord2);

            // String.Equals here is ordinal and case-sensitive, so the check grid must hold the
            // restored words letter for letter in the same upper case.
            if (! String.Equals(checkPieces[1], word1)) return false;
            if (! String.Equals(checkPieces[2], word2)) return false;
            return true;
        }

        /// <summary>
        /// Swaps each adjacent pair of characters, so 'ABCD' becomes 'BADC', and applying it twice
        /// gives back the input. The loop steps by two and reads source[i+1], so the input must
        /// have even length, which the ten-letter words meet; an odd length would index past the
        /// end and throw.
        /// </summary>
        private string Unmix(String source) {
            StringBuilder sb = new StringBuilder();
            for(int i = 0; i < source.Length; i+=2) {
                sb.Append(source[i+1]);
                sb.Append(source[i]);
            }
            return sb.ToString();
        }


        private void InitializeLevelData() {

            ID = "Engineer_02";
            Name = "Jumblebugs";
            // Goal is assigned before CreateIntroDialog runs, because the intro's last statement
            // copies Goal's text at the moment it is built.
            Goal = "The ten letter words are mixed up. Swap letters by pairs left to right. Then trash the number.";

            // The strings give rows top to bottom, split at '\n'. Each begins with an empty row
            // and puts the two ten-letter words on separate rows, with '0' rows around or between
            // them.
            List<PuzzleGrid> allGrids = new List<PuzzleGrid>
            {
                PuzzleGrid.CreateFromString(6, 10,
"\n" +
"0\n" +
"UPZZELEMTN\n" +
"AJKCNKFIDE\n" +
"0"),
                PuzzleGrid.CreateFromString(6, 10,
"\n" +
"AMIXIMIZGN\n" +
"0\n" +
"0\n" +
"KSJYCAIKGN"),
                PuzzleGrid.CreateFromString(6, 10,
"\n" +
"0\n" +
"AJKCAHMMRE\n" +
"IKKCOBIXGN\n" +
"0"),
                PuzzleGrid.CreateFromString(6, 10,
"\n" +
"QEAUILIZGN\n" +
"0\n" +
"0\n" +
"ULBMREAJKC"),
            };

            foreach (var grid in allGrids) {
                // Two trash pawns go in each grid, in the last column of the top and bottom rows.
                // Those cells carry no text in any layout above, so no letter is covered.
                GridCell trashCell = grid.GetCell(grid.Rows - 1, grid.Columns - 1);
                GridCell altTrashCell = grid.GetCell(0, grid.Columns - 1);
                // A separate Pawn object is created for each cell rather than one being shared.
                Pawn trash = new Pawn();
                Pawn altTrash = new Pawn();
                trash.OccupantType = PawnType.Trash;
                altTrash.OccupantType = PawnType.Trash;
                trashCell.Occupant = trash;
                altTrashCell.Occupant = altTrash;
                StartGrids.Add(grid);
            }
            // The first grid is selected only after StartGrids is filled, and the reset then
            // starts the level from it.
            CurrentStartGridIndex = 0;
            ResetToCurrentStartGrid();

            IsVisibleInLevelSelect = true;
            // The level is listed in level select but cannot be chosen there.
            IsSelectableInLevelSelect = false;

            // The dialogs are built last, after ID, Name, Goal and the grids are set.
            CreateHints();
            CreateIntroDialog();
            CreateOutroDialog();

        }

        private void CreateHints() {
            // Hints are stored in list order. Braced tokens such as {NPC:2} and {PlayerName} are
            // kept as literal text in the strings.
            Hints.Add(new LevelHint(Character.NewEmployee1, "Ohhhh, nice, {NPC:2}. You're making different sets of rules for the same character tile by changing the number with ADD and SUB."));
            Hints.Add(new LevelHint(Character.NewEmployee2, "{NPC:1}, would you stop looking over my shoulder. You know I'll help you if you just ask. Speaking of which, how did you get that one cycle delay in there?"));
            Hints.Add(new LevelHint(Character.NewEmployee1, "Oh that? I just added 1 to the 0 the first cycle then the only rule for '1' is ALWAYS ADD 1. That's like making 0 into a 2 but with a little pause."));
            Hints.Add(new LevelHint(Character.NewEmployee1, "I like how yours is bouncy. It's like we got some Kris Kross going on. Uh huh. Uh huh."));
        }

        private void CreateIntroDialog() {
            // A fresh DialogSession replaces any earlier intro, so calling this again does not
            // append duplicates.
            IntroDialog = new DialogSession();
            IntroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null,
                "Well this is bad. Worse than bad, intolerable."));
            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee2, DialogResponseType.ClickAdvance, null,
                "Problems, sir?"));
            IntroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null,
                "This new batch of associates. They just don't understand the concept of quality control. Look at this."));
            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee1, DialogResponseType.ClickAdvance, null,
                "Just looks like a bunch of jumbled letters to me."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null,
                "It's the result of a botched work order, and the customer wants this done by tomorrow morning. It's actually fine work. All except the ten letter words."));
            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee1, DialogResponseType.ClickAdvance, null,
                "Oh... those are words?"));
            IntroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null,
                "Well, they were. Every other letter got swapped somehow and then these numbers appear on each page."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null,
                "{PlayerName}, this is right up your alley. You're going to need to drop what you're doing and straighten this out."));


            // Only the closing statement waits for player input instead of a click, and it repeats
            // Goal after the prefix 'Goal: '.
            IntroDialog.Statements.Add(new DialogStatement(Character.Computer, DialogResponseType.PlayerInput, null,
                "Goal: " + Goal));
        }

        private void CreateOutroDialog() {
            // Like the intro, the outro ends on a PlayerInput statement while the earlier ones
            // advance on click.
            OutroDialog = new DialogSession();
            OutroDialog.Statements.Add(new DialogStatement(Character.NewEmployee2, DialogResponseType.ClickAdvance, null,
                "Hmm, I'm sensing a pattern here. And isn't it a bit convenient those numbers being there? Say, wasn't there a Jack in the last batch of Engineers?"));
            OutroDialog.Statements.Add(new DialogStatement(Character.Receptionist, DialogResponseType.ClickAdvance, null,
                "Oh, that'd be Jack Worraps. What a sweetheart. Always got a little twinkle in his eyes, that one."));
            OutroDialog.Statements.Add(new DialogStatement(Character.NewEmployee2, DialogResponseType.PlayerInput, null,
                "Is that right? Well, I think I know the next person we're inviting to our little Puzzle Club."));
        }

    }
}
