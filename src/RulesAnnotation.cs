/*
 * Lists four annotations; None is first, so it is value 0 and the default.
 */
namespace MINELIX.LanguageArts {
    public enum RulesAnnotation {
        None,
        Match,
        NoMatch,
        Skip
    }
}
