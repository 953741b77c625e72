namespace MINELIX.LanguageArts.Scripts
{
    /// <summary>
    /// Types of buttons for switching between solutions.
    /// </summary>
    public enum ActiveGridButtonType
    {
        /// <summary>
        /// Navigation targets for switching between solution grids.
        /// </summary>
        First,
        Previous,
        Next,
        Last
    }
}
