/*
 * Lists six game states, from SplashScreen through InLevelOutro.
 */
namespace MINELIX.LanguageArts.GameModel
{
    public enum GameState
    {
        SplashScreen,
        InLevelSelectDialog,
        InLevelSelect,
        InLevelIntro,
        InEditor,
        InLevelOutro,
    }
}
