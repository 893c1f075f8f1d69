using UnityEngine;
using UnityEngine.Events;

//обработка элемента интерфейса в режиме кнопка
[RequireComponent(typeof(BoxCollider))]
public class ButtonVR : MonoBehaviour, VR_UI_interface {

    public bool locked;  //заблокированный - мелким
    /// <summary>
    /// Set by onHover and cleared by onLeave or OnEnable.
    /// </summary>
    protected bool Active;//над элементом луч
    /// <summary>
    /// True while a click is held; the press stays down until UnClick clears it.
    /// </summary>
    protected bool Animate;
    Vector3 defaultPosition;
    //визуал
    [Header("General")]
    [Tooltip("Основа кнопки")]
    [SerializeField] public menuObject BaseButton; //для плавного ухода в -определ. точку при входе или зеленым цветом если скан
    public Color LockedButton; // специально для кнопочки при блокировке , особый цвет
    [SerializeField]

    [Header("Contact")]
    [Tooltip("Градиент дополняющий цвет при прикосновении к кнопке")]
    public Gradient gradientContact;
    Vector3 DefScale;
    float tContact;

    public UnityEvent ContactEvents; //например проиграть звук
    public UnityEvent DeContactEvents;

    [Header("Move")]
    [SerializeField]
    [Tooltip("Градиент при движении основы от изначальной позиции до срабатывания _click")]
    public Gradient gradientMove;
    float fullZdist;
    /// <summary>
    /// Click progress: counts up to 1, jumps to 3 after the click fires, then counts down to 0
    /// during reback.
    /// </summary>
    float tScale; //прогресс самого нажатия - вали обратно с dt кнопку
    [Tooltip("Коэффициент смягчения движения основы")]
    [Range(0.5f, 5f)]
    public float smthMove = 2f;
    [Range(0.5f, 5f)]
    public float smthLock = 2f;
    [Range(0.5f, 4f)]
    public float AddScale = 1.2f;

    public UnityEvent ClickEvents;

    [Range(0.5f, 10f)]
    [Tooltip("Коэффициент смягчения изменения цвета")]
    public float smthContact = 4f;
    Action_UI clickAction = Action_UI.none; //действие или возврат - для плавного ухода в -определ. точку при входе


    [Tooltip("Коэффициент смягчения")]
    [Range(0.5f, 10f)]
    [Header("Click")]
    public float smthScale = 4f;
    //важное
    [Header("Press")]
    public UnityEvent PressEvents;
    public bool interactive = true;

    protected void Awake() {
        defaultPosition = BaseButton.transform.localPosition;
        // Full travel distance from the rest position to the origin, used to normalise press depth
        // for gradientMove.
        fullZdist = defaultPosition.magnitude;
        DefScale = BaseButton.transform.localScale; //при вкл эксэмплера чаще всего тоже самое
    }
    protected void OnEnable() {
        Active = false;
        // A disabled button could be left half-pressed; enabling it starts the return.
        if (clickAction == Action_UI.forward || tScale > 0f) {
            clickAction = Action_UI.reback;
        }
    }

    protected void Update() {
        // Locked wins: the locked colour is applied and the later interactive block then returns
        // early.
        if (locked) {  //при локед
            BaseButton.color = Color.Lerp(BaseButton.color, LockedButton, Time.deltaTime * smthLock);
            BaseButton.transform.localScale = Vector3.Lerp(BaseButton.transform.localScale, DefScale, Time.deltaTime * smthMove);
        } else if (!Active) {  //когда луч не над кнопкой
            tContact = 0f;
            BaseButton.color = Color.Lerp(BaseButton.color, gradientContact.Evaluate(tContact), Time.deltaTime * smthContact);
            BaseButton.transform.localScale = Vector3.Lerp(BaseButton.transform.localScale, DefScale, Time.deltaTime * smthMove);

        }
        //поведение при инактиве
        if (!interactive || locked) {
            BaseButton.transform.localPosition = Vector3.Lerp(BaseButton.transform.localPosition, defaultPosition, Time.deltaTime * smthMove);
            BaseButton.transform.localScale = Vector3.Lerp(BaseButton.transform.localScale, DefScale, Time.deltaTime * smthMove);
            return;
        }
        //этот блок кода вне локед - над кнопкой
        if (Active) {
            float progress = (defaultPosition - BaseButton.transform.localPosition).magnitude;

            // tContact grows without limit while hovered; Gradient.Evaluate clamps it to 1.
            BaseButton.color = gradientContact.Evaluate(tContact += Time.deltaTime * smthContact) * gradientMove.Evaluate(progress / fullZdist);
            BaseButton.transform.localScale = Vector3.Lerp(BaseButton.transform.localScale, DefScale * AddScale, Time.deltaTime * smthMove);
        }
        switch (clickAction) { //нажатие к полу
            case Action_UI.forward:
                // After passing 1 the next frame fires ClickEvents once; setting 3 stops it firing
                // again for this press.
                if (tScale <= 1f) {
                    tScale += Time.deltaTime * smthScale;
                } else if (tScale < 2f) { //вывод 1 раз - после достижения основой пола , для реализации родительского скрипта
                    ClickEvents.Invoke();
                    tScale = 3f;
                }
                // Waits until the press is released before returning, so a held click stays down.
                if (tScale > 2f && !Animate) {
                    clickAction = Action_UI.reback;
                }
                // Invoked every frame during forward, not once per click.
                PressEvents.Invoke();
                BaseButton.transform.localPosition = Vector3.Lerp(BaseButton.transform.localPosition, Vector3.zero, Time.deltaTime * smthScale);
                break;

            case Action_UI.reback: //при отведении обратно
                // The return is time-based; the button can reach none before the base has fully
                // eased back.
                if (tScale > 0f) {
                    tScale -= Time.deltaTime * smthScale;
                } else {
                    clickAction = Action_UI.none;
                }
                BaseButton.transform.localPosition = Vector3.Lerp(BaseButton.transform.localPosition, defaultPosition, Time.deltaTime * smthMove);
                break;
        }
    }

    //**************ИНТЕРФЕЙС
    public void LOCK(bool val) {//это блокировка кнопки за которую не важно отвечает ли за что то еще
        Locked = val;
    }
    public bool Locked {
        get {
            return locked;
        }
        set {
            // Locking also disables interaction; unlocking re-enables it.
            interactive = !value; //important
            locked = value;
            // Called after interactive is set, so when locking onLeave returns early and does not
            // reset the hover.
            onLeave();
        }
    }

    //********  IButtonUI
    public void onHover() {
        if (!interactive) {
            return;
        }
        Active = true;
        ContactEvents.Invoke();
    }

    public void onLeave() {
        if (!interactive) {
            return;
        }
        Active = false;
        if (clickAction == Action_UI.forward || tScale > 0f) {
            clickAction = Action_UI.reback;
        }
        DeContactEvents.Invoke();
        // Leaving cancels a held press so the button returns on its own.
        UnClick();
    }
    //клик может отследить родитель
    public void Click() {
        if (!interactive) {
            return;
        }
        // The click sound plays once per press, even if Click is called again while already going
        // down.
        if (clickAction != Action_UI.forward) { //если действие не стартовало
            // A press that comes while the last one returns (tScale still past 2) starts at the
            // click point, so its ClickEvents fire.
            if (tScale > 2f) tScale = 1f;
            Animate = true;
            MenuUniversalController.ClickPlay();
        }
        clickAction = Action_UI.forward;
    }

    public void UnClick() {
        if (!interactive) {
            return;
        }
        if (clickAction == Action_UI.forward) { //если действие стартовало
            Animate = false;
        }
    }
    public bool Interactive {
        get { return interactive; }
        set {  //изменения для объекта-кнопочки при включении/выкл объекта целиком
            interactive = value;
        }
    }
}


[System.Serializable]
public class menuObject {
    [Header("Graphic object")]
    [Tooltip("Для реализации на канвасе")]
    public UnityEngine.UI.MaskableGraphic _image;

    [Header("Transform")]
    public Transform BaseTransform;

    public Transform transform {
        get {
            return BaseTransform;
        }
        set {
            BaseTransform = value;
        }
    }
    public Color color {
        get {
            return _image.color;
        }
        set {
            _image.color = value;
        }
    }
}
