/*
 * Holds an ordered, mutable list of dialog statements and an index marking the current one.
 */
using System.Collections.Generic;

namespace MINELIX.LanguageArts.GameModel
{
	public class DialogSession
	{
		public DialogSession()
		{
			this.Statements = new List<DialogStatement>();
		}

		public List<DialogStatement> Statements { get; private set; }

		public int CurrentIndex { get; set; }
	}
}
