/*
 * Defines three named response kinds: ClickAdvance, PlayerInput and Wait.
 */
namespace MINELIX.LanguageArts.GameModel
{
    public enum DialogResponseType
    {
        ClickAdvance,
        PlayerInput,
        Wait
    }
}
