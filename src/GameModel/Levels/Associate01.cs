/*
 * Defines the first associate level, which is solved when all letters sit in strictly ascending
 * order from the very start of the grid with no gaps. The constructor adds the four start grids,
 * activates the first one, and then builds the hints and both dialogs. IsSolved inspects only the
 * text form of the checked grid and does not compare it with the start grid.
 */
using MINELIX.LanguageArts.RuleModel;
using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.GridModel;

namespace MINELIX.LanguageArts.GameModel.Levels
{
	public class Associate01 : GameLevel
	{
		public Associate01 ()
			: base()
		{
			this.InitializeLevelData ();
		}

		public override bool IsSolved (GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
		{
            // Tracks whether a gap (a space or newline) has appeared; any letter after a gap
            // fails, so all letters must form one unbroken run at the start.
            bool seenSpace = false;
			string source = checkGrid.ToString ();
			for (int i = 0; i < source.Length; ++i) {
				if (source[i] == ' ' || source[i] == '\n') {
					seenSpace = true;
					continue;
				}
				// The first character has no predecessor to compare against.
				if (i == 0) {
					continue;
				}

				if (seenSpace) {
					return false;
				}

				// Each letter must be strictly greater than the one before, so duplicates also
				// fail: "ABC" passes, "ACB" fails at B, and "ABB" fails at the second B. A grid of
				// only spaces and newlines passes.
				if (source [ i ] <= source [ i - 1 ]) {
					return false;
				}
			}

			return true;
		}

		private void InitializeLevelData ()
		{
			this.ID = "ASSOCIATE_01";
			this.Name = "Sorting Things Out";
			this.Goal = "All letters arranged in alphabetical order starting in the upper-left corner, reading left to right without spaces between any of the characters.";

			PuzzleGrid[] startingGrids = new PuzzleGrid[] {
				PuzzleGrid.CreateFromString (3, 10, "JIHGFEDCBA"),
				PuzzleGrid.CreateFromString (3, 10, "A TO Z"),
				PuzzleGrid.CreateFromString (3, 10, "ABC       \n   FED    \n      XYZ "),
                PuzzleGrid.CreateFromString(3, 10, " Z X Y    \nA   B    C\n     U P J")
			}; 

			foreach (PuzzleGrid grid in startingGrids) {
				this.StartGrids.Add (grid);
			}

			// The start grids must be added before this point, because ResetToCurrentStartGrid
			// reads CurrentStartGrid, which is null while the list is empty.
			this.CurrentStartGridIndex = 0;
            this.ResetToCurrentStartGrid();
			this.IsVisibleInLevelSelect = false;
			this.IsSelectableInLevelSelect = false;

			this.CreateHints ();
			// Goal is set above before the intro dialog is built, because the intro's final
			// statement copies the goal text.
			this.CreateIntroDialog ();
			this.CreateOutroDialog ();
		}

		/// <summary>
		/// NextHint hands these out in this order and then cycles back to the first.
		/// </summary>
		private void CreateHints ()
		{
			this.Hints.Add (new LevelHint(Character.Manager, "Well, I don't know how this stuff works. That's not really my job. Did you make sure everything was on the top line?"));
			this.Hints.Add (new LevelHint(Character.NewEmployee2, "We never really had to use the comparison operators > or < in Orientataion, but I think I see how they work."));
			this.Hints.Add (new LevelHint(Character.NewEmployee1, "I think you guys are a little ahead of me. I had to look in the manual to see how compare letters using directions like Left and Right."));
			this.Hints.Add (new LevelHint(Character.NewEmployee2, "Don't forget that HERE is a direction too. It's abbreviated as HR. I wonder if Human Resources knows about that?"));
		}

		private void CreateIntroDialog ()
		{
			this.IntroDialog = new DialogSession ();
			// Brace tokens such as {NPC:BOS} and {PlayerName} are stored verbatim in the text.
			this.IntroDialog.Statements.Add (new DialogStatement (Character.Manager, DialogResponseType.ClickAdvance, null, "Yes, hello? Do I know you? Ah, right, new batch coming in today. Well welcome. I'm your new manager. My name is {NPC:BOS} Michaels."));
			this.IntroDialog.Statements.Add (new DialogStatement (Character.NewEmployee1, DialogResponseType.ClickAdvance, null, "{NPC:BOS} Michaels. Woah. Do you know how common that name is? So cool."));
			this.IntroDialog.Statements.Add (new DialogStatement (Character.Manager, DialogResponseType.ClickAdvance, null, "Right. {NPC:NE1}, {NPC:NE2}, and {PlayerName} - it says here. Glad to have you. Let me show you to your desks. You'll all be sharing an office, by the way. Sorry if it's a bit cramped."));
            this.IntroDialog.Statements.Add(new DialogStatement(Character.Manager, DialogResponseType.ClickAdvance, null, "Now, I believe in the power of teamwork; so consider yourself our newest team. Remember, there's no I in team!"));
			this.IntroDialog.Statements.Add (new DialogStatement (Character.Manager, DialogResponseType.ClickAdvance, null, "There's plenty to do around here. I believe you will find that your computers have work items ready for you."));
            this.IntroDialog.Statements.Add (new DialogStatement (Character.Manager, DialogResponseType.ClickAdvance, null, "Oh, it looks like you've selected one already. Great way to get things off on the right foot, {PlayerName}. Be the best you that you can be!"));
            this.IntroDialog.Statements.Add (new DialogStatement (Character.Manager, DialogResponseType.ClickAdvance, null, "Not really sure what you're supposed to do with all of this, but that's why we've brought you on board. I believe they taught you how to use this thing. So have at it, Associate Language Engineers."));
            // Only this final statement expects player input; every earlier one advances on click.
            this.IntroDialog.Statements.Add(new DialogStatement(Character.Computer, DialogResponseType.PlayerInput, null, "Goal: " + this.Goal));
		}

		private void CreateOutroDialog ()
		{
			this.OutroDialog = new DialogSession ();
			this.OutroDialog.Statements.Add (new DialogStatement (Character.NewEmployee1, DialogResponseType.ClickAdvance, null, "I'm a little confused. Were we supposed to write a rule taking the I out of TEAM?"));
			this.OutroDialog.Statements.Add (new DialogStatement (Character.NewEmployee2, DialogResponseType.ClickAdvance, null, "I usually just ignore all the bosses around here. It makes me feel better when I pretend they are doing something important while we do the work."));
            // As in the intro, the last statement switches to PlayerInput after the click-advanced
            // lines.
            this.OutroDialog.Statements.Add(new DialogStatement(Character.NewEmployee2, DialogResponseType.PlayerInput, null, "Oh, and there's a Yoga class after lunch on Tuesdays and Thursdays. You could come with me if you like."));
        }
    }
}
