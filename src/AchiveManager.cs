using UnityEngine;

/// <summary>
/// Checks achievement conditions after a game and spawns a pop-up notice for each one newly earned.
/// </summary>
public class AchiveManager : MonoBehaviour {
    /// <summary>
    /// The last AchiveManager to run Awake wins; Final throws if no instance exists in the scene.
    /// </summary>
    static AchiveManager instance;//для спауна без привяки
    public Transform SpauneAchive; //позиция куда спаунятся все новые ачивки
    public GameObject AchivePerf;
    private float startY = 0; //начальная позиция где появляется новая ачивка по Y
    public float Add_Y = 42f; //смещение новой ачивки на Y если появляется несколько

    void Awake() {
        instance = this;
    }

    //новое - сравнение полученных значений и значений для ачивок
    public static void Final(SimplePlayersData curentData) {
        // Each check skips achievements already completed, so a notice appears at most once per
        // completion state reported by UniversalSocial.
        if (!UniversalSocial.ComplatedAchive(AchiveAndLeaders.achievement_Welcome) &&
      UniversalData.UsersKills >= 10) {
            UniversalSocial.Start_PostAchive(AchiveAndLeaders.achievement_Welcome);
            instance.AchveSpaune(AchiveAndLeaders.achievement_Welcome);
        }
        if (!UniversalSocial.ComplatedAchive(AchiveAndLeaders.achievement_Profi) &&
curentData.deads == 0 && curentData.points > 0) {
            UniversalSocial.Start_PostAchive(AchiveAndLeaders.achievement_Profi);
            instance.AchveSpaune(AchiveAndLeaders.achievement_Profi);
        }
        if (!UniversalSocial.ComplatedAchive(AchiveAndLeaders.achievement_Diligent) &&
          UniversalData.UsersKills >= 50) {
            UniversalSocial.Start_PostAchive(AchiveAndLeaders.achievement_Diligent);
            instance.AchveSpaune(AchiveAndLeaders.achievement_Diligent);
        }
        if (!UniversalSocial.ComplatedAchive(AchiveAndLeaders.achievement_Straight) &&
         curentData.kills >= 10) {
            UniversalSocial.Start_PostAchive(AchiveAndLeaders.achievement_Straight);
            instance.AchveSpaune(AchiveAndLeaders.achievement_Straight);
        }
        if (!UniversalSocial.ComplatedAchive(AchiveAndLeaders.achievement_Champion) &&
            UniversalData.UsersKills >= 100) {
            UniversalSocial.Start_PostAchive(AchiveAndLeaders.achievement_Champion);
            instance.AchveSpaune(AchiveAndLeaders.achievement_Champion);
        }
    }
    /// <summary>
    /// Stacks notices downward: with Add_Y 42 the first sits at 0, the second at -42, the third at
    /// -84.
    /// </summary>
    public void AchveSpaune(string ID) {
        GameObject go = Instantiate(AchivePerf, SpauneAchive);
        go.transform.localPosition = Vector3.zero + Vector3.up * startY;  //позиция табличек что поялятся по центру
        go.transform.localScale = AchivePerf.transform.localScale;//единица масштаба
        go.transform.localRotation = Quaternion.identity; //нет поворта
        go.GetComponent<AchiveItem>().SimpleData = UniversalSocial.GetAchive(ID);//предоставляем данные 
        // startY is never reset, so notices keep moving further down for the life of this
        // component.
        startY -= Add_Y; //следующая табличка смещается на Add_Y
    }
}
