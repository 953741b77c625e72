namespace MINELIX.LanguageArts
{
    /// <summary>
    /// Declares sub-menus for organization.
    /// </summary>
    public enum MenuHeaderType
    {
        /// <summary>
        /// None means no menu is active, so every header shows as closed.
        /// </summary>
        None,
        OperatingSystem,
        File,
        Edit,
        Labels,
        Reports
    }
}
