/*
 * Defines a redaction level. Each start grid holds multi-line text with a '1' in its first
 * position. The player must blank every character from one '*' through the next, reading rows in
 * order and across line breaks, and also remove the '1'. IsSolved builds the exact expected text
 * from the start grid's text and compares whole strings, so every position must match, blanks
 * included. InitializeLevelData builds five grids, puts a trash pawn in the bottom-right cell of
 * each, marks the level as an optional story level, and sets up hints and dialogs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MINELIX.LanguageArts.GridModel;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    [Serializable]
    public class Engineer04 : GameLevel
    {
        public Engineer04()
        {
            InitializeLevelData();
        }

        /// <summary>
        /// Walks the start text once, character by character, carrying isDeleting across rows so a
        /// '*' pair can span lines. For the second grid, the four characters '*NO*' in 'SHOW *NO*
        /// MORE ' become four spaces and the rest of the row is kept.
        /// </summary>
        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            string startText = startGrid.ToString();
            string checkText = checkGrid.ToString();
            bool isDeleting = false;

            StringBuilder expected = new StringBuilder();
            for (int i = 0; i < startText.Length; i++) {
                // Newlines are tested first and always copied, so row breaks stay in place even
                // inside a deleted span. In the third grid, deletion starts at '*FRANCES', stays
                // on through the line break and the blank row, and stops at 'SULLIVAN*'.
                if (startText[i] == '\n') {//new line
                    expected.Append('\n');
                } else if (i == startText.Length - 1) {//page count, must delete
                    expected.Append('*');
                } else if (startText[i] == '*') {//toggle deleting
                    isDeleting = !isDeleting;
                    expected.Append(' ');
                } else if (i == 0) {//page number, must remove
                    expected.Append(' ');
                } else {
                    // Every other character, spaces included, is copied unchanged outside a
                    // deleted span and turned into a space inside one.
                    expected.Append(isDeleting ? ' ' : startText[i]);
                }
            }

            // This is ordinal whole-string equality. An extra, missing or moved character anywhere
            // fails the check, so both grids must render to text of the same length and layout.
            return String.Equals(expected.ToString(), checkText);
        }


        private void InitializeLevelData() {

            ID = "Engineer_04";
            Name = "Cut It Out";
            Goal = "Reading the multi-line text in normal reading order, remove all characters between the * symbols, including the symbols themselves. Also remove the page number.";

            // Each layout puts '1' alone on the first row and alternates text rows with blank
            // rows. Some '*' pairs fall within one row and others span two text rows.
            List<PuzzleGrid> allGrids = new List<PuzzleGrid>
            {
                PuzzleGrid.CreateFromString(6, 15,
"1\n" +
"*EYES ONLY*    \n" +
"\n" +
"VIP ARRIVAL IN \n" +
"\n" +
"*MARCH.* MORE  "),
                PuzzleGrid.CreateFromString(6, 15,
"1\n" +
"INTEL REPORTS  \n" +
"\n" +
"SHOW *NO* MORE \n" +
"\n" +
"TROOP STRENGTH "),
                PuzzleGrid.CreateFromString(6, 15,
"1\n" +
"CPT *FRANCES   \n" +
"\n" +
"SULLIVAN* IS   \n" +
"\n" +
"EXPECTED TO BE "),
                PuzzleGrid.CreateFromString(6, 15,
"1\n" +
"LAST SEEN *IN  \n" +
"\n" +
"MAY W/ RUSSIAN \n" +
"\n" +
"ID* - DO NOT   "),
                PuzzleGrid.CreateFromString(6, 15,
"1\n" +
"X IS NO LONGER \n" +
"\n" +
"YOUR *BIGGEST  \n" +
"\n" +
"THREAT.* DOING "),
            };

            foreach (var grid in allGrids) {
                // The single trash pawn goes in the bottom-right cell, the last cell in reading
                // order.
                GridCell cell = grid.GetCell(grid.Rows - 1, grid.Columns - 1);
                Pawn trash = new Pawn();
                trash.OccupantType = PawnType.Trash;
                cell.Occupant = trash;
                StartGrids.Add(grid);
            }
            CurrentStartGridIndex = 0;
            // The first grid is selected only after all five are added, and the reset then starts
            // the level from it.
            ResetToCurrentStartGrid();

            IsVisibleInLevelSelect = true;
            IsSelectableInLevelSelect = false;

            // Of the Engineer levels in this document, only this one is flagged as an optional
            // story level.
            IsOptionalStoryLevel = true;

            // Dialogs are built after Goal is set, since the intro copies Goal into its closing
            // statement.
            CreateHints();
            CreateIntroDialog();
            CreateOutroDialog();

        }

        private void CreateHints() {
            // The hints form one continuous monologue stored in order. Only the tenth and eleventh
            // describe an approach to the puzzle; the rest carry story.
            Hints.Add(new LevelHint(Character.NewEmployee2, "This one looks like it's a doozy... I wonder if that's a real word: doozy. My dad sure thinks it is."));
            Hints.Add(new LevelHint(Character.NewEmployee2, "What is it with old people anyway? I mean don't get me wrong, I love my dad and all, but he can be a bit weird sometimes."));
            Hints.Add(new LevelHint(Character.NewEmployee2, "Like, have you ever been hanging out with your friends and your dad walks in and starts talking like he's their friend too?"));
            Hints.Add(new LevelHint(Character.NewEmployee2, "And then your friends all play along with it like they're trying to get under your skin - or maybe they really do think he is cool."));
            Hints.Add(new LevelHint(Character.NewEmployee2, "Do they think he might actually be cooler than me? Why would they think that? And why would my dad do something like this to me?"));
            Hints.Add(new LevelHint(Character.NewEmployee2, "He's never really done anything to hurt me before. I mean we've had our little squables from time to time, but who doesn't?"));
            Hints.Add(new LevelHint(Character.NewEmployee2, "Plus he always buys me ice cream after we've had any kind of fight: cherry vanilla. He knows that's my favorite."));
            Hints.Add(new LevelHint(Character.NewEmployee2, "I wonder if he even realizes what he's doing. Maybe I'll know if he brought home some ice cream today... What? Why are you looking at me like that?"));
            Hints.Add(new LevelHint(Character.NewEmployee1, "Ummm... No reason. {PlayerName} was looking for some help..."));
            Hints.Add(new LevelHint(Character.NewEmployee2, "Oh right, the doozy. Well, I'm pretty sure it's going to come down to that number going back and forth across the grid and changing its rule set."));
            Hints.Add(new LevelHint(Character.NewEmployee2, "The tricky part is probably going to be moving down to the next line. You might consider changing the number twice when doing that and moving diagonally."));
            Hints.Add(new LevelHint(Character.NewEmployee2, "And yes, {NPC:NE1}, I do still live with my parents. I will have you know that I am saving up for a place of my own."));
        }

        private void CreateIntroDialog() {
            IntroDialog = new DialogSession();
            // Braced tokens such as {NPC:BOS} and {NPC:NE1} stay literal in the text, and
            // statements advance on click until the closing Goal prompt.
            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee1, DialogResponseType.ClickAdvance, null,
                "Excuse me, {NPC:BOS}, sir, but don't you think these promotions ought to come with a raise?"));
            IntroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null,
                "Excellent question, {NPC:NE1}. Of course the company values your increased contribution as you progress in your career and has a program to encourage your retention."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null,
                "Financial rewards at a higher level of performance are gained through the Common Rewards And Progress program."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null,
                "The better you do, the higher the base value of your CRP."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null,
                "Once you have your base CRP value, the company will announce its annual multiplier based on global performance."));
            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee1, DialogResponseType.ClickAdvance, null,
                "Ah, so just after the announcement we get paid our base bonus times the company multiplier?"));
            IntroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null,
                "Well, almost. You see the payments are spread in even amounts over the course of five years. But the good news is they stack up with each year worked."));
            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee2, DialogResponseType.ClickAdvance, null,
                "Five years? That's total crap."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null,
                "Ah, no. It's CRP. The four letter version didn't test well internally. Remember your TLAs. Speaking of which, for this next one please also remember your NDAs."));

            IntroDialog.Statements.Add(new DialogStatement(Character.Computer, DialogResponseType.PlayerInput, null,
                "Goal: " + Goal));
        }

        private void CreateOutroDialog() {
            OutroDialog = new DialogSession();
            // Like the intro, the outro ends on a PlayerInput statement.
            OutroDialog.Statements.Add(new DialogStatement(Character.NewEmployee2, DialogResponseType.ClickAdvance, null,
                "Out of curiosity how much was the bonus multiplier last year."));
            OutroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null,
                "Ah, hmm, uh, last year... Yes, well it may have been 0.3. Anyway, I'm sure with your contributions this year though things will be much improved."));
            OutroDialog.Statements.Add(new DialogStatement(Character.NewEmployee1, DialogResponseType.PlayerInput, null,
                "This is what they use to retain top talent? I should have been a lawyer."));
        }
    }
}
