using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// One achievement row; keeps the localisation keys so the texts can be rebuilt when the language
/// changes.
/// </summary>
public class AchiveItem : MonoBehaviour {
    public Image BaseFon;
    public Text Title;
    public Text Info;
    public Image Ima; //рисунок ачивки
    public Color Complate; //цвет при завершенной ачивке

    private string titleID;
    private string desctiplionID;

    private void Awake() {
        // Subscribed in Awake and removed in OnDestroy, so every instance must be destroyed to
        // stop receiving language events.
        LanguageManager.Instance.OnChangeLanguage += UpdateText; //подписка на событие смены языка
    }
    private void OnDestroy() {
        LanguageManager.Instance.OnChangeLanguage -= UpdateText; //отписка
    }
    /// <summary>
    /// Uses the stored keys; before Data is set both keys are null.
    /// </summary>
    void UpdateText(LanguageManager LM) { //при смене языка меняется текст
        Title.text = Universal.Translate(titleID);
        Info.text = Universal.Translate(desctiplionID);
    }

    public DataAchive Data {
        set {
            titleID = value.TitleKey;
            desctiplionID = value.InfoKey;
            Title.text = Universal.Translate(value.TitleKey);
            Info.text = Universal.Translate(value.InfoKey);
            Ima.sprite = value.Ima;
            // The background only ever switches to the completed colour; a later incomplete value
            // does not restore it.
            if (value.Complate) {  //если ачивка завершена то используется компла цвет
                BaseFon.color = Complate;
            }
        }
    }
    /// <summary>
    /// Used for pop-up notices: sets only the title and image and stores no keys, so a language
    /// change retranslates from the keys set by Data, if any.
    /// </summary>
    public DataAchive SimpleData {
        set {
            Title.text = Universal.Translate(value.TitleKey);
            Ima.sprite = value.Ima;
        }
    }
    //самоудаление для итемов всех что есть и появляющихся в последствии
    public void Die() {
        Destroy(gameObject);
    }
    public Sprite SetImage {
        set {
            Ima.sprite = value;
        }
    }
}
