// Stand-in for I2 Localization's ScriptLocalization: looks a term up for the current language.
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string term) => LocalizationManager.GetTranslation(term);
    }
}
