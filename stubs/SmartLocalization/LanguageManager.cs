// Replacement for the SmartLocalization plug-in, written from the game's calls: one plain file of
// key=value lines per language (a value keeps its spaces), Localization/<code>.txt under
// StandIn.ResourcesPath (shipped in src/Resources). The first use loads English; ChangeLanguage
// loads another file and tells every OnChangeLanguage listener.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
        public SmartCultureInfo(string languageCode) { this.languageCode = languageCode; }
    }

    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager
    {
        static LanguageManager instance;
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.Load("en");
                }
                return instance;
            }
        }

        public static bool HasInstance { get { return instance != null; } }

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        static string FileOf(string languageCode)
        {
            return Path.Combine(StandIn.ResourcesPath, "Localization", languageCode + ".txt");
        }

        bool Load(string languageCode)
        {
            if (languageCode == null || !File.Exists(FileOf(languageCode))) return false;
            texts.Clear();
            foreach (string line in File.ReadAllLines(FileOf(languageCode)))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1);
            }
            CurrentlyLoadedCulture = new SmartCultureInfo(languageCode);
            return true;
        }

        public void ChangeLanguage(string languageCode)
        {
            if (!Load(languageCode))
            {
                Debug.LogError("LanguageManager: no language " + languageCode);
                return;
            }
            if (OnChangeLanguage != null) OnChangeLanguage(this);
        }

        /// <summary>The text for the key in the loaded language, or null.</summary>
        public string GetTextValue(string key)
        {
            return key != null && texts.TryGetValue(key, out string value) ? value : null;
        }

        /// <summary>The device's language when it has a file, else null.</summary>
        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            return GetCultureInfo(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
        }

        /// <summary>The culture of a language that has a file, else null.</summary>
        public SmartCultureInfo GetCultureInfo(string languageCode)
        {
            return File.Exists(FileOf(languageCode)) ? new SmartCultureInfo(languageCode) : null;
        }
    }
}
