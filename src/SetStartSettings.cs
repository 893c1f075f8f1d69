using UnityEngine;
using SmartLocalization;

[AddComponentMenu("Bird/System/SetSetting")]
public class SetStartSettings : MonoBehaviour {

    public UniversalSettings TS;

	void OnEnable () {

        TS.Inicializate();

    }

    void Start()
    {
        var cultureInfo = LanguageManager.Instance.GetDeviceCultureIfSupported();
        string lang = cultureInfo == null ? "en" : cultureInfo.languageCode;

        // Falls back to English when the device language is not supported or has no culture entry;
        // a saved language always wins over either.
        string supportedLang = LanguageManager.Instance.GetCultureInfo(lang) == null ? "en" : lang;

        LanguageManager.Instance.ChangeLanguage(PlayerPrefs.GetString("language", supportedLang));
    }

}
