/*
 * Pairs a speaking character with a line of hint text, and provides a shared pool of twelve
 * fallback lines spoken by five characters.
 */
namespace MINELIX.LanguageArts.GameModel
{
	public class LevelHint
	{
		public LevelHint(Character speaker, string text)
		{
			this.Speaker = speaker;
			this.Text = text;
		}

		public Character Speaker { get; set; }

		public string Text { get; set; }

		/// <summary>
		/// One static array shared by every caller. Each entry has public setters for Speaker and
		/// Text, so a change to one entry is seen everywhere that entry is used.
		/// </summary>
		public static LevelHint[] NoMoreHints = new LevelHint[]
		{
			 new LevelHint(Character.NewEmployee1, "Yeah, I got nothing else."),
			 new LevelHint(Character.NewEmployee1, "Hint? Maybe you mean Hit. If you want some more trivia, just throw out a recent year."),
			 new LevelHint(Character.NewEmployee2, "You know I'd love to help more, but I do have some of my own assignments to get to over here. Maybe later."),
			 new LevelHint(Character.NewEmployee2, "I'll think about it."),
			 new LevelHint(Character.NewEmployee2, "Nothing more from me. I'm sure you've got some great ideas you can use too. There's certainly more than one way to solve these things."),
			 new LevelHint(Character.NewEmployee1, "Well, how about... no... drawing a blank."),
			 new LevelHint(Character.NewEmployee1, "Don't know that I have any new ideas."),
			 new LevelHint(Character.Manager, "Uhm... Twiddle some of the thingies?"),
			 new LevelHint(Character.Instructor, "If you're stuck maybe we have some time to finally do those trust falls."),
			 new LevelHint(Character.Receptionist, "You all are just so clever. Keep at it, hun. I'm sure you'll figure it out in the end."),
			 new LevelHint(Character.NewEmployee2, "At this point, I don't know what to say."),
			 new LevelHint(Character.NewEmployee1, "I think you've got this now.")
		 };
	}
}
