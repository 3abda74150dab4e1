// Stand-in for I2 Localization (I2.Loc): the current language and term lookup; a term without text is its own text.
namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguageCode = "en";

        public static string GetTranslation(string Term)
        {
            return Term;
        }
    }
}
