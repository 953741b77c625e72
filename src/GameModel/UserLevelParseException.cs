namespace MINELIX.LanguageArts.GameModel
{
    /// <summary>
    /// Carries the name of the file that failed to parse along with the message.
    /// </summary>
    public class UserLevelParseException : System.Exception
    {
        public UserLevelParseException(string fileName, string message) : base(message)
        {
            FileName = fileName;
        }

        public string FileName { get; set; }
    }

    /// <summary>
    /// Convenience class for returning two variables from a function
    /// </summary>
    internal class UserLevelParserDialogValue
    {
        public UserLevelParserDialogValue() {}
        public Character Speaker { get; set; }
        public string Text { get; set; }
    }
}
