// Stand-in for I2 Localization's LocalizationManager: the current language (kept in PlayerPrefs, default English), the terms read once from Resources "I2Languages", and the language-changed event.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();
        public static event OnLocalizeCallback OnLocalizeEvent;

        private const string LanguageKey = "I2 Language";
        private static Dictionary<string, Dictionary<string, string>> sources;

        public static string CurrentLanguage
        {
            get => PlayerPrefs.GetString(LanguageKey, "English");
            set
            {
                if (value == CurrentLanguage) return;
                PlayerPrefs.SetString(LanguageKey, value);
                OnLocalizeEvent?.Invoke();
            }
        }

        // The term's text in the current language; a term missing there is returned as it is.
        public static string GetTranslation(string term)
        {
            if (sources == null)
            {
                var asset = Resources.Load<TextAsset>("I2Languages");
                sources = asset == null ? new Dictionary<string, Dictionary<string, string>>()
                    : JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(asset.text);
            }
            return term != null && sources.TryGetValue(CurrentLanguage, out var terms) && terms != null
                && terms.TryGetValue(term, out var text) && text != null ? text : term;
        }
    }
}
