/*
 * Cross-fades between two leaderboard panels. A view call picks which canvas group to show and
 * starts the fade; Update fades the current panel out, swaps which object is active, then fades
 * the chosen one in, tinting a shared background as it goes. The one shared t runs down on the way
 * out and up on the way in, so each phase starts where the last one ended. ShowDouble also resizes
 * the view once, using a rect saved earlier by FillNewRectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBoardsControl : MonoBehaviour {

    [Header("Boards")]
    public RectTransform MAIN;
    public RectTransform DOUBLE;
    public CanvasGroup Main;
    public CanvasGroup Doudle;

    private CanvasGroup DOWN; //текущая 
    private CanvasGroup UP; //таблица которую нужно показать
    public Image mainBackground;
    public Gradient MainGra;

    private float t = 0;
    [Header("General")]
    public RectTransform View;
    public Vector2 NewSize; //размер прокрутки
    public Vector2 NewPose;
    ActionState modeAction = ActionState.none; //анимация перехода
    public GameObject Buttons;
    public GameObject off;

    public float SpeedMove = 2f;

    void Start() {
        UP = Main; //старт с обычной таблицы
        DOWN = Doudle;
    }

    public void ViewMain() {
        // This only picks the target panel; the fade-out of the current DOWN panel starts on the
        // next Update.
        modeAction = ActionState.reback;
        DOWN = Doudle;
        UP = Main;
    }

    public void ViewDouble() {
        modeAction = ActionState.reback;
        UP = Doudle;
        DOWN = Main;
    }
    //анимация
    void Update() {
        if (modeAction == ActionState.forward) {
            t += Time.deltaTime * SpeedMove;
            // t is not clamped, so it can overshoot 1 slightly, and the next fade-out starts from
            // that value.
            if (t >= 1) {
                modeAction = ActionState.none;
            }
            UP.alpha = t;
            //цвет фона плавно зависящий от альфы
            if (UP == Main) {
                // Main fully shown sits at gradient 1 and Double at 0. Fading Main out moves 1 to
                // 0.5, then fading Double in moves 0.5 to 0, so the colour never jumps between
                // phases.
                mainBackground.color = MainGra.Evaluate(0.5f + t * 0.5f);
            } else {
                mainBackground.color = MainGra.Evaluate(0.5f - t * 0.5f);
            }
        } else if (modeAction == ActionState.reback) {
            t -= Time.deltaTime * SpeedMove;
            if (t <= 0) {
                modeAction = ActionState.forward;
                // Active objects swap only once the old panel is fully faded out.
                DOWN.gameObject.SetActive(false);
                UP.gameObject.SetActive(true);
            }
            DOWN.alpha = t;
            //цвет фона плавно зависящий от альфы
            if (DOWN == Main) {
                mainBackground.color = MainGra.Evaluate(0.5f + t * 0.5f);
            } else {
                mainBackground.color = MainGra.Evaluate(0.5f - t * 0.5f);
            }
        }
    }

    [ContextMenu("ShowDouble")]
    public void ShowDouble() {
        // Buttons being active acts as a guard, so repeat calls change nothing.
        if (Buttons.activeInHierarchy) {
            return;
        }
        if (off != null) {
            off.SetActive(false);
        }
        Buttons.SetActive(true);
        View.sizeDelta = NewSize;
        View.anchoredPosition = NewPose;
        ViewDouble();
    }

    [ContextMenu("FillNewRectTransform")]
    public void FillNewRectTransform() {
        // Editor helper that saves the view's current layout for ShowDouble to apply later.
        NewSize = View.sizeDelta;
        NewPose = View.anchoredPosition;
    }
}
