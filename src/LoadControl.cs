using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

//смена уровней с паузами допзагрузки(плохой интернет)
[AddComponentMenu("Bird/System/LoadControl")]
public class LoadControl : MonoBehaviour {

    AsyncOperation asyncOer;

    public enum GameStateLevel { Game, Menu, Awake };
    /// <summary>
    /// Starting value Awake lets the first load of either scene pass the same-scene checks.
    /// </summary>
    public static GameStateLevel currentLevel = GameStateLevel.Awake; //текущий уровень при инициализации - ничего

    // застрахуем себя от многократного вызова
    public static LoadControl instance;
    static bool menuLoaded = false;
    void Awake() {
        if (instance == null) {
            instance = this;
        } else {
            // Only the component is removed, not its GameObject.
            Destroy(this);
        }
    }
    //для последнего выключения загрузочного экрана
    public static bool MenuLoaded {
        get { return menuLoaded; }
        set { menuLoaded = value; }
    }

    public void LookLoadedScene() {
        asyncOer.allowSceneActivation = true;
    }

    /// <summary>
    /// Reloads Game even when it is already the current scene.
    /// </summary>
    public static void StartLoad_GameForever() {
        instance.StartCoruntineLoad("Game");
        currentLevel = GameStateLevel.Game;
    }
    public static void StartLoad_Game() {
        if (currentLevel == GameStateLevel.Game) {
            return;
        }
        instance.StartCoruntineLoad("Game");
        currentLevel = GameStateLevel.Game;
    }
    public void startLoad_menu() {
        StartLoad_Menu();
    }
    public static void StartLoad_Menu() {
        if (currentLevel == GameStateLevel.Menu) {
            return;
        }
        instance.StartCoruntineLoad("Menu");
        currentLevel = GameStateLevel.Menu;
    }


    public void StartCoruntineLoad(string Name_Level) {
        // Activation is held back so the coroutine decides when the new scene replaces the current
        // one.
        asyncOer = SceneManager.LoadSceneAsync(Name_Level, LoadSceneMode.Single);
        asyncOer.allowSceneActivation = false;
        StartCoroutine(LoadLevelCoroutine(asyncOer));
    }

    public void QUIT() {
        Quit();
    }
    public static void Quit() {
        // Kept for testing in the editor, where the platform quit call does not leave Play Mode.
        Debug.Log("Quit"); //для особенности теста в редакторе - выброс из PlayMode
        UniversalAnalytics.EndGame();
        OVRManager.PlatformUIConfirmQuit();
    }

    // Корутина загрузки уровня с последующей активацией сцены
    IEnumerator LoadLevelCoroutine(AsyncOperation async) {

        // progress который достигнет 0.9 по окончанию (нельзя полное убедиться)
        while (asyncOer.progress < 0.9f) {
            yield return null;
        }
        LookLoadedScene(); //включение на сцену
        //также еще один опрос - потом выход
        while (!asyncOer.isDone) {
            yield return null;
        }

        // Wait for the asynchronous operation to complete
        yield return asyncOer;
    }
}
