/*
 * Fills this object's Text or TextMesh with the LanguageManager string for valueKey. It does so on
 * Start, again each time the object is enabled, and on every OnChangeLanguage event, which is
 * subscribed on Start and removed on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// For interface, translate element in another language
/// </summary>
public class LocalizationScript : MonoBehaviour
{
    public string valueKey = string.Empty;

    void Start()
    {
        LanguageManager.Instance.OnChangeLanguage += Locolize;
        Locolize(LanguageManager.Instance);
    }

    void OnEnable()
    {
        Locolize(LanguageManager.Instance);
    }

    /// <summary>
    /// Both components are checked separately, so an object carrying both gets the same string in
    /// each.
    /// </summary>
    public void Locolize(LanguageManager LM)
    {
        if (GetComponent<Text>() != null)
        {
            GetComponent<Text>().text = LanguageManager.Instance.GetTextValue(valueKey);
        }
        if (GetComponent<TextMesh>() != null)
        {
            GetComponent<TextMesh>().text = LanguageManager.Instance.GetTextValue(valueKey);
        }
    }

    void OnDestroy()
    {
        LanguageManager.Instance.OnChangeLanguage -= Locolize;
    }
}
