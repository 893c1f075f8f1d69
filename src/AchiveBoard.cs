using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Shows one item per achievement and refills them from the online service when the load event
/// fires.
/// </summary>
public class AchiveBoard : MonoBehaviour {
    public GameObject Loader;

    public GameObject PerfabItem;
    public RectTransform Mother;
    /// <summary>
    /// Holds the created AchiveItem objects in the same order as AchiveAndLeaders.GetAchivie, so
    /// INC can index them by achievement position.
    /// </summary>
    ArrayList isbObj = new ArrayList();

    void Start() {
        Create();//создание итемов для вывода информации об ачивках
        //мониторинг загрузки всех ачивок из опенСерра
        UniversalSocial.LoadedAchievements += INC; //подписка на событие что данные о ачивках загружены
    }

    void OnDestroy() {
        UniversalSocial.LoadedAchievements -= INC; //отписка
    }

    //создание итемов для вывода информации об ачивках
    private void Create() {
        Vector2 postion = Vector3.zero;

        //создание итемов
        for (int i = 0; i < AchiveAndLeaders.GetAchivie.Length; i++) {
            AchiveItem a = GameObject.Instantiate(PerfabItem, Mother).GetComponent<AchiveItem>();//создание итема
            isbObj.Add(a);//фиксируем созданный итем в списке итемов
            a.Data = AchiveAndLeaders.GetAchivie[i];//предоставляем данные 
            RectTransform rt = a.GetComponent<RectTransform>(); //получаем рект элемента
            // Spacing uses the instance's size before the sizeDelta line below overwrites it, so
            // each row is placed one item height below the previous one.
            postion.y = -rt.sizeDelta.y * i;
            rt.anchoredPosition = postion;
            rt.localScale = Vector3.one;
            rt.sizeDelta = new Vector2(0, PerfabItem.GetComponent<RectTransform>().sizeDelta.y);
            rt.localRotation = Quaternion.identity;
        }
    }
    //метод возвращения данных о ачивках по завершению их загрузки из опенСерра
    public void INC(bool succes) {
        // The loader is hidden on failure too; the rows then keep the data given in Create.
        Loader.SetActive(false);
        if (succes) {
            // Assumes isbObj has an entry for every achievement, which Create guarantees as long
            // as the count does not change after Start.
            for (int i = 0; i < AchiveAndLeaders.GetAchivie.Length; i++) {
                ((AchiveItem)isbObj[i]).Data = UniversalSocial.GetAchive(i);//предоставляем данные  
            }
        }
    }
}
