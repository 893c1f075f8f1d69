/*
 * A bot selection button that shows its bot's localized name and stores that bot as the current
 * one when Selected is called.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
public class SelectableButton : ButtonVR {

    [SerializeField]
    GameObject selectImage;

    [SerializeField]
    private BotsID botId;

    [SerializeField]
    Text nameBot;

    void Start()
    {
        LanguageManager.Instance.OnChangeLanguage += Locolize;
        Locolize(LanguageManager.Instance);
    }

	/// <summary>
	/// Refreshes the name each time the button is enabled, in addition to the language-change
	/// event.
	/// </summary>
	new void OnEnable()
	{
		base.OnEnable();
		Locolize(LanguageManager.Instance);
	}

    public void Locolize(LanguageManager LM)
    {
        // The bot id's enum name is the localization key; the argument is not used.
        nameBot.text = LanguageManager.Instance.GetTextValue(botId.ToString());
    }

    public void Selected()
    {
        UniversalData.CurrentBot = Bots.Collection(botId);
    }

    void OnDestroy()
    {
        LanguageManager.Instance.OnChangeLanguage -= Locolize;
    }

    public void Complate(ActionState actionState)
    {

        // none locks and hides the mark, reback unlocks and hides it, forward unlocks and shows
        // it; other states change nothing.
        switch (actionState)
        {
            case ActionState.none:
                Locked = true;
                selectImage.SetActive(false);
                break;
            case ActionState.reback:
                Locked = false;
                selectImage.SetActive(false);
                break;
            case ActionState.forward:
                Locked = false;
                selectImage.SetActive(true);
                break;

        }
    }

    public BotsID Id { get { return botId; } }
}
