using System.Collections.Generic;
using UnityEngine;

//Класс для обработки на сцене обычной таблицы лидеров
public class ScoreBoard : MonoBehaviour {

    /// <summary>
    /// Shows the ordinary leaderboard and falls back to stored or local data when loading fails.
    /// </summary>
    public GameObject PerfabItem; //шаблон для линии игрока-значений в таблице
    public GameObject Loader; //можно включать значок загрузки
    public RectTransform Mother; //родитель для созаваемых линий в таблице
    public float DeltaY_Item = 52f; //смещение одной линии от другой по Y в локальной системе координат таблицы

    public List<ItemScoreBoard> isbObj = new List<ItemScoreBoard>(); //список ссылок на все линии
    [Range(1, 15)]
    public int LoadItems = 8; //сколько линий всего будет в таблице

    //подписка на событие данных лидерБорда
    public void Awake() {
        UniversalSocial.LoadedLaederBoard += LoadedUsersScore;
    }
    //отписка
    void OnDestroy() {
        UniversalSocial.LoadedLaederBoard -= LoadedUsersScore;
    }
    //метод для кнопочки показа лидерБорда
    public void ScoreBoardLoadData() {
        // The loader is not shown here; it is only hidden again when the result arrives.
        UniversalSocial.Start_LoadLeaderBoard(LoadItems, true);
    }

    //заполнение таблицы объектами-линиями
    private void FillScoreBoard(UserCompact[] val) {
        // Old rows are destroyed before the new ones are built, so a repeated load replaces the
        // table instead of adding to it.
        if (isbObj.Count > 0) {  //если там уже есть дочерние объекты
            for (int i = 0; i < isbObj.Count; i++) {
                Destroy(isbObj[i].gameObject);
            }
            isbObj.Clear();//очистка списка
        }
        Vector2 postion = Vector3.zero;
        for (int i = 0; i < val.Length; i++) {
            ItemScoreBoard a = GameObject.Instantiate(PerfabItem, Mother).GetComponent<ItemScoreBoard>();//создание линии
            isbObj.Add(a);//фиксируем созданную линию в списке линий
            a.Data = val[i];//предоставляем данные 

            // Example with DeltaY_Item 52: rows sit at y 0, -52, -104.
            postion.y = -DeltaY_Item * i;  //так как все в вертикаль то i умножает ДЕЛЬТА по Y
            RectTransform rt = a.GetComponent<RectTransform>(); //получаем рект элемента
            rt.anchoredPosition = postion;
            rt.localScale = Vector3.one;
            // Width 0 keeps the width set by the anchors; height is forced to the row step so rows
            // do not overlap.
            rt.sizeDelta = new Vector2(0, DeltaY_Item);
            rt.localRotation = Quaternion.identity;
        }
    }

    public void LoadedUsersScore(UserCompact[] data, bool succes) {
        Loader.SetActive(false);
        if (succes) {
            // Saved so the championship board can fall back to the last successful data.
            AchiveAndLeaders.Collection = data;   //сохраняем общие данные , в последствии проверим нелу ли загрузка
            FillScoreBoard(AchiveAndLeaders.Collection); //заполняем объектами
        } else { //Если не было Интернета то берем ранние загруженные данные ИЛИ локальные
            // The local data is filled first and then updated before display; the offline table
            // relies on this order.
            AchiveAndLeaders.LocalFillCollection();
            AchiveAndLeaders.UpdateDataCollection();
            FillScoreBoard(AchiveAndLeaders.Collection);
        }
    }
}
