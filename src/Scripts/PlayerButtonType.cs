namespace MINELIX.LanguageArts.Scripts
{
    /// <summary>
    /// Types for buttons relating to player controls.
    /// </summary>
    public enum PlayerButtonType
    {
        /// <summary>
        /// The order must match PlayerButtonScript.AllButtonTypes and the sibling order of the
        /// buttons.
        /// </summary>
        Stop,
        Pause,
        Step,
        Play,
        PlayFaster,
        NotSet,
    }
}
