// Stand-in for I2 Localization (I2.Loc): the terms come from Resources/I2Languages.tsv beside the
// build (a Key column, then one column per language, headed "Name [code]"). GoogleTranslation
// stands in for Google's translation service, which can't be reached here: it marks each line.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static string[][] rowArray = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.tsv"))
            .Where(line => line != string.Empty).Select(line => line.Split('\t')).ToArray();
        static string[] codeArray = rowArray[0].Skip(1).Select(header => header.Split('[', ']')[1]).ToArray();

        // Starts at the system language if the file has it, else at the first language.
        public static string CurrentLanguageCode { get; set; } =
            codeArray.Contains(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) ? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName : codeArray[0];

        public static string GetLanguageFromCode(string code, bool exactMatch = true)
        {
            int index = Array.IndexOf(codeArray, code);
            return index < 0 ? string.Empty : rowArray[0][index + 1].Split(" [")[0];
        }

        internal static string getTermFunction(string term)
        {
            string[] row = rowArray.Skip(1).FirstOrDefault(r => r[0] == term);
            int index = Array.IndexOf(codeArray, CurrentLanguageCode) + 1;
            return row == null || index == 0 || index >= row.Length ? string.Empty : row[index];
        }
    }

    public static class ScriptLocalization
    {
        // string.Empty when the term or its text in the current language is missing.
        public static string Get(string Term) { return LocalizationManager.getTermFunction(Term); }
    }

    public static class GoogleTranslation
    {
        public static void Translate(string text, string LanguageCodeFrom, string LanguageCodeTo, Action<string> OnTranslationReady)
        {
            OnTranslationReady(string.Join("\n", text.Split('\n').Select(line => line == string.Empty ? line : "[" + LanguageCodeTo + "] " + line)));
        }
    }
}
