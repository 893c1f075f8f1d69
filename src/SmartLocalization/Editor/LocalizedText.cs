using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
	[RequireComponent(typeof(Text))]
	public class LocalizedText : MonoBehaviour
	{
	    private Text textObject;
		public string localizedKey = "INSERT_KEY_HERE";
		
		// Use this for initialization
		void Start ()
		{
            //Cache the attached Text variable and then update the language.
		    textObject = GetComponent<Text>();
            var languageManager = LanguageManager.Instance;
            //Hook the OnChangeLanguage and set the text to the first localized value.
            languageManager.OnChangeLanguage += OnChangeLanguage;
            // Applied once right away, because the event only fires on later language changes.
            OnChangeLanguage( languageManager);
		}

	    //Clean up our reference to the OnChangeLanguage event.
        void OnDestroy()
        {
            // Only unhook while a manager still exists, since on shutdown it may already be gone.
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
            }
        }
		
	    private void OnChangeLanguage(LanguageManager languageManager)
	    {
	        // The key is looked up again on every change, so an unknown key shows whatever the
	        // manager returns for it.
	        textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
	    }
	}
}
