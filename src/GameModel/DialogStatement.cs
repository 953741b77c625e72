/*
 * Carries one line of dialog: who speaks it, its text, how the player advances past it, and a free
 * reference string.
 */
namespace MINELIX.LanguageArts.GameModel
{
	public class DialogStatement
	{
		public DialogStatement(Character speaker, DialogResponseType responseType, string reference, string text)
		{
			this.Speaker = speaker;
			this.Text = text;
			this.Response = responseType;
			this.Reference = reference;
		}

		/// <summary>
		/// Resolves the speaker through Character.FindCharacterByID before delegating to the main
		/// constructor.
		/// </summary>
		public DialogStatement(string speakerID, DialogResponseType responseType, string reference, string text)
			: this(Character.FindCharacterByID(speakerID), responseType, reference, text)
		{
		}

		public Character Speaker { get; set; }

		public string Text { get; set; }

		public DialogResponseType Response { get; set; }

		public string Reference { get; set; }
	}
}
