/*
 * Lists ten solution-player states, from NotInPlayer through editing, stepping, playing, paused
 * and checking, to Completed.
 */
namespace MINELIX.LanguageArts
{
    public enum GridPlayerState
    {
        NotInPlayer,
        Editing,
        StepInitial,
        StepShowingDirection,
        StepMoving,
        Playing,
        PlayingFaster,
        Paused,
        CheckingAllSolutions,
        Completed
    }
}
