/*
 * On wake, sets each bot toggle button from the saved bot state tree and starts loading sound
 * clips if the menu has not been loaded before. Prev and Next step the interface language through
 * a fixed list with wrap-around, then store the resulting code in UniversalData.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuActions : MonoBehaviour
{
    public bool InMenu;

    //Select LANGUAGE
    private List<string> langList = new List<string> { "en", "pt", "es", "ru" };

    [Header("ToolTips")]
    public SelectableButton[] botChecker;

    void Awake()
    {
        BooleanTree bt = UniversalData.GetBots;
        for (int i = 0; i < botChecker.Length; i++)
        {
            // Each button's Id is looked up in the bot hash table; the entry is cast to TreeItem
            // and its val passed to Complate.
            ActionState _state = (bt.BotHashTable[botChecker[i].Id] as TreeItem).val;
            botChecker[i].Complate(_state);
        }
        if (!LoadControl.MenuLoaded) AsyncSoundManager.LOAD_CLIP();
    }

    public void PrevLanguage()
    {
        // IndexOf gives -1 when the current code is not in the list; Prev then gets -2 and wraps
        // to the last entry.
        int langIter = langList.IndexOf(SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        langIter--;
        if (langIter < 0)
        {
            langIter = langList.Count - 1;
        }
        incLang(langIter);
    }


    public void NextLanguage()
    {
        // Example: at "ru" (3) the index becomes 4 and wraps to 0, "en"; an unlisted code gives -1
        // + 1 = 0, also "en".
        int langIter = langList.IndexOf(SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        langIter++;
        if (langIter >= langList.Count)
        {
            langIter = 0;
        }
        incLang(langIter);
    }

    private void incLang(int langIter)
    {
        SmartLocalization.LanguageManager.Instance.ChangeLanguage(langList[langIter]);
        // Stores the code the manager reports after the change, not the one requested.
        UniversalData.CodeLanguage = SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
    }
}
