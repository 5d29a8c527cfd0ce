/*
 * Switches the WPF application's UI language at runtime by swapping the merged resource dictionary
 * that holds the localized strings. Apply maps the enum to a culture code, removes any merged
 * dictionary whose Source path contains the language file prefix, adds the new one and then raises
 * Changed. Find reads a string by key from the application's resources, and that lookup sees
 * whichever language dictionary is merged at that point.
 */
using Miteren.Tools;
using System.Windows;

namespace Miteren.Managers
{
    public enum ApplicationLanguage
    {
        Chinese = 0,
        English = 1,
    }

    public delegate void LanguageChangedEvent(ApplicationLanguage currentLanguage);

    internal class LanguageManager
    {
        public static event LanguageChangedEvent Changed;

        public static ApplicationLanguage CurrentApplicationLanguage { get; private set; }

        /// <summary>
        /// CurrentApplicationLanguage is set before the dictionary loads, so it changes even if
        /// loading the file fails. Any exception is only logged, and Changed is not raised in that
        /// case.
        /// </summary>
        public static void Apply(ApplicationLanguage lan)
        {
            try
            {
                CurrentApplicationLanguage = lan;
                var code = string.Empty;
                switch (CurrentApplicationLanguage)
                {
                    case ApplicationLanguage.Chinese:
                        code = "zh-CN";
                        break;
                    case ApplicationLanguage.English:
                        code = "en-US";
                        break;
                }

                var resources = Application.Current.Resources;
                // Removes the language dictionary merged before (App.xaml's or the last Apply's, both
                // found by their Source) before adding the new one.
                var dict = resources.MergedDictionaries.FirstOrDefault(dict => dict.Source != null && dict.Source.OriginalString.Contains("Language/Language."));
                if (dict != null)
                    resources.MergedDictionaries.Remove(dict);

                // For English the built path is Language/Language.en-US.xaml, relative to the
                // application.
                var language = new ResourceDictionary { Source = new Uri($"Language/Language.{code}.xaml", UriKind.Relative) };
                resources.MergedDictionaries.Add(language);
                // Raised only after the new dictionary is merged, so handlers that call Find
                // already get strings in the new language.
                Changed?.Invoke(CurrentApplicationLanguage);
            }
            catch (Exception ex)
            {
                ConsoleLogHelper.WriteLine(ex.Message);
            }

        }

        /// <summary>
        /// The resource indexer gives null for a missing key, and the cast passes that null
        /// through. Only a value that is not a string throws; the error is logged and the method
        /// returns an empty string.
        /// </summary>
        public static string Find(string key)
        {
            var rd = System.Windows.Application.Current.Resources;
            try
            {
                return (string)rd[key];
            }
            catch(Exception ex)
            {
                ConsoleLogHelper.WriteError(ex.Message);
            }
            return string.Empty;
        }
    }
}
