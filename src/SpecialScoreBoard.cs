using UnityEngine;
using UnityEngine.UI;//аналогичный класс только для ЧэмпионатБорда
/// <summary>
/// Championship board: like ScoreBoard, but capped to LoadItems rows and able to mark prize winners
/// and show bonuses.
/// </summary>
public class SpecialScoreBoard : MonoBehaviour {
    [Header("Wins")]
    public Color WinSelect;
    public Image SelectMyWinIma; //если пользователь попал в 3-х лучших то ссылка
    public RectTransform SelectMyWin;//виджет выделения победителя
    public Color UseBonuse; //цвет выделения после испол бонуса
    public GameObject PerfabItem;
    public GameObject Loader;
    public RectTransform Mother;
    private bool isFinal;
    /// <summary>
    /// Number of top rows treated as winners when IsFinal is set.
    /// </summary>
    private int lastFinal;
    //финал - решается по завершению чемпионата
    [Header("Info")]
    public ChampionatBonusPack[] bonusPack;
    public float DeltaY_Item = 52f;
    public System.Collections.Generic.List<ItemScoreBoard> isbObj = new System.Collections.Generic.List<ItemScoreBoard>();
    [Range(1, 15)]
    [SerializeField]
    public int LoadItems = 6;

    public void Awake() {
        UniversalSocial.LoadedChampionship += LoadedUsersScore;
    }
    void OnDestroy() {
        UniversalSocial.LoadedChampionship -= LoadedUsersScore;
    }
    public int LastFinal {
        get { return lastFinal; }
        set {
            lastFinal = value;
        }
    }
    //вызывается на кнопку на сцене
    public void ScoreBoardLoadData(int count) {
        // Must be set before the load, since IsFinal uses it against rows built after the result
        // arrives.
        lastFinal = count;
        UniversalSocial.Start_LoadChampionshipBoard(LoadItems);
    }

    private void FillScoreBoard(UserCompact[] val) {
        if (isbObj.Count > 0) {  //если там уже есть дочерние объекты
            for (int i = 0; i < isbObj.Count; i++) {
                Destroy(isbObj[i].gameObject);
            }
            isbObj.Clear();
        }
        Vector2 postion = Vector3.zero;
        // At most LoadItems rows even if more data arrives.
        for (int i = 0; i < val.Length && i < LoadItems; i++) {
            ItemScoreBoard a = GameObject.Instantiate(PerfabItem, Mother).GetComponent<ItemScoreBoard>();//создание экземпляра
            isbObj.Add(a);//фиксируем созданный экземпляр в списке экземпляров
            a.Data = val[i];//предоставляем данные

            postion.y = -DeltaY_Item * i;
            RectTransform rt = a.GetComponent<RectTransform>(); //получаем рект элемента
            rt.anchoredPosition = postion;
            rt.localScale = Vector3.one;
            rt.sizeDelta = new Vector2(0, DeltaY_Item);  //  размер вертикальная шаблонный
            rt.localRotation = Quaternion.identity;

        }
    }

    /// <summary>
    /// Setting true colours the top lastFinal rows; setting false does not remove the colours or
    /// the frame.
    /// </summary>
    public bool IsFinal {
        get { return isFinal; }
        set {
            isFinal = value;
            if (isFinal) {  //на финалке подсвечивать закраску фона у призеров и виджет в рамке
                for (int i = 0; i < lastFinal && i < isbObj.Count; i++) {
                    isbObj[i].SetNewColor(WinSelect);
                    // The frame is moved onto the current user's row only if that row is among the
                    // winners; otherwise it keeps its previous state.
                    if (isbObj[i].IsMy) {
                        SelectMyWin.gameObject.SetActive(true); //виджет
                        SelectMyWin.localPosition = isbObj[i].GetComponent<RectTransform>().localPosition;
                    }
                }
            }

        }
    }


    public void LoadedUsersScore(UserCompact[] data, bool succes) {
        Loader.SetActive(false);
        if (succes) {
            FillScoreBoard(data); //заполняем объектами
        } else {
            // Uses data saved by the last successful ordinary leaderboard load; if that never
            // happened this may be empty or null.
            FillScoreBoard(AchiveAndLeaders.Collection); //берем из шейредов ранее сохраненные
        }
    }


    //вызывается если Бонус использован
    public void IUseBonuse() {
        SelectMyWinIma.color = UseBonuse;// если попал в призеры то поменять каркас
    }
    //вызывается ChampionatSystem
    public void ShowBonusChampionship(int[] bonus) {
        // Extra bonuses beyond the number of packs, or packs beyond the bonuses, are ignored.
        for (int i = 0; i < bonus.Length && i < bonusPack.Length; i++) {
            bonusPack[i].Show(bonus[i]);
        }
    }
}


[System.Serializable]
//пачка таблички бонус чемипионата
public class ChampionatBonusPack {
    public GameObject GO;
    public Text Count;

    public void Show(int val) {
        GO.SetActive(true);
        Count.text = val.ToString();
    }
}
