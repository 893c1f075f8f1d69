/*
 * Acts as the input hub for the VR menus. It tracks whether a right or left Oculus controller is
 * connected, moves and turns the controller model, builds the pointing ray each frame, and
 * raycasts that ray at "VR_UI" colliders to send hover, leave, click and release to VR_UI
 * elements. Without a controller the ray follows the head camera's forward; with one it runs from
 * the camera through TargetDirect. Static properties turn button, touch and mouse input into menu
 * actions whose mapping depends on controller mode, and other scripts read the ray, hit and
 * vectors through the static instance set in Awake. Connection state is held in static fields, so
 * it carries over to the next instance.
 */
using UnityEngine;

using UnityEngine.UI;


public class MenuUniversalController : MonoBehaviour {
    /// <summary>
    /// Back-button hold timer: press is set on Back down, t grows while the button is held and is
    /// checked on release.
    /// </summary>
    bool press = false;
    float t = 0;

    /// <summary>
    /// Raised with the new connection state each time the connection changes, and on the first
    /// evaluation.
    /// </summary>
    public delegate void SimpleBoolDelegate(bool paucnnect);
    public static event SimpleBoolDelegate _connectController;

    [Header("General")]
    public GameObject TargetObj;
    public Image TargetHead;
    /// <summary>
    /// bc is the VR_UI currently hovered; bn is the one hit this frame.
    /// </summary>
    VR_UI bc;
    VR_UI bn;
    RaycastHit CastInfo;
    Transform MainCam;
    Ray ray;
    public AudioClip SoundClick;

    [Header("GearVR Controller")]
    Quaternion ControllerRotate;
    public Image TargetController;
    /// <summary>
    /// Yaw offset in degrees added to the controller rotation in sensor mode; static so a
    /// calibration persists across instances.
    /// </summary>
    static float offsetY = 0;
    public GameObject m_model;
    public Transform ControllerCenter;
    public Transform PositionController;
    public Transform TargetDirect;
    public GameObject ControllerTargetObj;
    public OVRInput.Controller R_m_controller;
    public OVRInput.Controller L_m_controller;

    public static bool R_Connect;
    public static bool L_Connect;
    /// <summary>
    /// Last connection state seen by Update.
    /// </summary>
    private static bool m_prevControllerConnected = false;
    /// <summary>
    /// Stays false until Update has evaluated the connection once, which forces the first pass
    /// through the change branch.
    /// </summary>
    private static bool m_prevControllerConnectedCached = false;
    private static bool controllerConnected = false;
    public Vector3 R_LocalPosition;
    public Vector3 L_LocalPosition;

    public LayerMask mask;
    public float DistRaycast = 15f;
    public static MenuUniversalController instance = null;

    void Awake()
    {
        // The first instance is kept; a later one removes only this component, not its GameObject,
        // and returns before subscribing to calibration.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
            return;
        }
        if (UniversalSettings.Sensor) TPoseCalibration.Complate += TPoseCalibration_Complate;
    }

    void TPoseCalibration_Complate()
    {
        // Captures the yaw of the Y-correction transform when T-pose calibration finishes; Update
        // adds it to the controller yaw.
        offsetY = CamPlatformManager.getYCorrection.localRotation.eulerAngles.y;
    }

    void OnDestroy()
    {
        if (UniversalSettings.Sensor) TPoseCalibration.Complate -= TPoseCalibration_Complate;
    }

    void Start ()
    {
        MainCam = CamPlatformManager.getRatatedHead;
        // Uses the connection state left by an earlier instance so the model is shown and placed
        // before the first Update.
        if (controllerConnected) {
            m_model.SetActive(true);
            TargetObj.SetActive(false);
            if (UniversalSettings.OnlyPhone)
            {
                m_model.transform.position = R_Connect ? Canculate_WorldPos(R_LocalPosition) : Canculate_WorldPos(L_LocalPosition);
            } else
            {
                ControllerCenter.localPosition = Vector3.zero;
            }
        }
    }
	
	void Update ()
    {
        R_Connect = OVRInput.IsControllerConnected(R_m_controller);
        L_Connect = OVRInput.IsControllerConnected(L_m_controller);
        controllerConnected = R_Connect || L_Connect;
        // Runs when the connection changes and once on the first Update even if nothing changed.
        if (controllerConnected != m_prevControllerConnected || !m_prevControllerConnectedCached)
        {
            m_model.SetActive(controllerConnected);
            m_prevControllerConnected = controllerConnected;
            if (UniversalSettings.OnlyPhone)
            {
                // In phone-only mode the model sits at a fixed offset from PositionController for
                // whichever side is connected, right taking precedence.
                m_model.transform.position = R_Connect ? Canculate_WorldPos(R_LocalPosition) : Canculate_WorldPos(L_LocalPosition);
            }
            else
            {
                ControllerCenter.localPosition = Vector3.zero;
            }
            // The analytics event fires only if a controller is connected at the first evaluation,
            // because the cached flag is set right after.
            if (!m_prevControllerConnectedCached && controllerConnected) UniversalAnalytics.ControllerConnect();
            m_prevControllerConnectedCached = true;

            TargetObj.SetActive(!controllerConnected);
            // Listeners get true or false; no call is made when none are subscribed.
            if (controllerConnected && _connectController != null) _connectController(true);
            if (!controllerConnected && _connectController != null) _connectController(false);
        }
        if (controllerConnected)
        {
            // The right controller is read when both are connected.
            ControllerRotate = OVRInput.GetLocalControllerRotation(R_Connect ? R_m_controller : L_m_controller);

            if (UniversalSettings.Sensor)
            {
                // With the body sensor, the model follows the tracked hand and its yaw is shifted
                // by the calibration offset; for example, controller yaw 30 with offsetY 90 gives
                // 120.
                m_model.transform.position = R_Connect ? HeadSkeletonMover.GetR_Hand_Position : HeadSkeletonMover.GetL_Hand_Position;

                Vector3 _rot = ControllerRotate.eulerAngles;
                _rot.y += offsetY;
                ControllerRotate = Quaternion.Euler(_rot);
                m_model.transform.localRotation = ControllerRotate;
            }
            else
            {
                m_model.transform.localRotation = ControllerRotate;
            }
            
            // The ray starts at the head, not the controller, and points through TargetDirect, so
            // aiming is taken from the eye.
            ray = new Ray(MainCam.position, (TargetDirect.position - MainCam.position));
        }
        else
        {
            ray = new Ray(MainCam.position, MainCam.forward);
        }

        if (press)
        {
            // t grows before the Back check, so on the frame Back goes down it is reset to 0
            // afterwards.
            t += Time.deltaTime;
        }
        if (BACK)
        {
            t = 0;
            press = true;
        }
        if (UNBACK)
        {
            press = false;
            // A release within 0.75 s counts as a tap: release after 0.5 s navigates back, while
            // release after 1 s does nothing. When the menu history has nothing to go back to, the
            // app quits.
            if (t <= 0.75f)
            {
                if (!Menu_Manager.BACK_FROM_HISTORY()) LoadControl.Quit();
            }
            t = 0;
        }

        // A hit counts only within DistRaycast, on the masked layers, ignoring triggers, and on a
        // collider tagged "VR_UI"; anything else clears the hover.
        if (Physics.Raycast(ray, out CastInfo, DistRaycast, mask.value, QueryTriggerInteraction.Ignore) && CastInfo.collider.tag == "VR_UI")
        {
            bn = CastInfo.collider.GetComponent<VR_UI>();
            // When the ray moves straight from one element to another, the old one gets onLeave
            // before the new one gets onHover.
            if (bc != null && bn != bc)
            {
                bc.onLeave();
                bc = null;
            }
            // onHover fires only on the first frame an element is hovered, not every frame.
            if (bc == null)
            {
                bn.onHover();
            }
            bc = bn;
            // Click and UnClick go to whatever element is under the ray on that frame, so
            // releasing over a different element sends UnClick to that one.
            if (CLICK_DOWN)
            {
                bc.Click();
            }

            if (CLICK_UP)
            {
                bc.UnClick();
            }
        }
        else
        {
            if (bc != null)
            {
                bc.onLeave();
                bc = null;
            }
        }
    }

    public static bool CLICK_DOWN
    {
        get
        {
            // With a controller, a trigger or touchpad press counts; without one, the left mouse
            // button, button One, or any touch beginning this frame counts.
            if (controllerConnected)
            {
                return (OVRInput.GetDown(OVRInput.Button.PrimaryIndexTrigger, OVRInput.Controller.Active) || 
                           OVRInput.GetDown(OVRInput.Button.PrimaryTouchpad, OVRInput.Controller.Active));
            }
            else
            {
                if (Input.GetKeyDown(KeyCode.Mouse0) ||
                   OVRInput.GetDown(OVRInput.Button.One, OVRInput.Controller.Active))
                {
                    return true;
                }
                foreach (Touch touch in Input.touches)
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
    public static bool CLICK_UP
    {
        get
        {
            // Unlike CLICK_DOWN, touches are not checked here, so a touch release does not count.
            if (controllerConnected)
            {
                return (OVRInput.GetUp(OVRInput.Button.PrimaryIndexTrigger, OVRInput.Controller.Active) || 
                           OVRInput.GetUp(OVRInput.Button.PrimaryTouchpad, OVRInput.Controller.Active));
            }
            else
            {
                if (Input.GetKeyUp(KeyCode.Mouse0) ||
                   OVRInput.GetUp(OVRInput.Button.One, OVRInput.Controller.Active))
                {
                    return true;
                }
                return false;
            }
        }
    }
    public static bool FIRE_MAIN
    {
        get
        {
            if (controllerConnected)
            {
                if (OVRInput.GetDown(OVRInput.Button.PrimaryIndexTrigger, OVRInput.Controller.Active))
                {
                    return true;
                }
            } else
            {
                if (OVRInput.GetDown(OVRInput.Button.DpadLeft, OVRInput.Controller.Active) ||
                        OVRInput.GetDown(OVRInput.Button.PrimaryTouchpad, OVRInput.Controller.Active))
                {
                    return true;
                }
            }
            // This loop runs after either branch, so a new touch counts as main fire in both
            // modes.
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    return true;
                }
            }
            return false;
        }
    }
    public static bool FIRE_ALT
    {
        get
        {
            // Button One counts only with a controller; DpadRight and new touches count in either
            // mode, so a new touch satisfies both FIRE_MAIN and FIRE_ALT on the same frame.
            if (controllerConnected && OVRInput.GetDown(OVRInput.Button.One, OVRInput.Controller.Active))
            {
                return true;
            }
            if (OVRInput.GetDown(OVRInput.Button.DpadRight, OVRInput.Controller.Active))
            {
                return true;
            }
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    return true;
                }
            }
            return false;
        }
    }
    public static bool BACK
    {
        get
        {
            return OVRInput.GetDown(OVRInput.Button.Back, OVRInput.Controller.Active);
        }
    }
    public static bool UNBACK
    {
        get
        {
            return OVRInput.GetUp(OVRInput.Button.Back, OVRInput.Controller.Active);
        }
    }

    public static float HORIZONTAL
    {
        get
        {
            // Dot product of the head's up vector with CamPlatformManager.right: near 0 while they
            // are perpendicular, and its sign shows which way the head is tilted toward that axis.
            return Vector3.Dot(CamPlatformManager.getRatatedHead.up, CamPlatformManager.right);
        }
    }
    public static bool TAB_SHOW
    {
        get
        {
            return
                OVRInput.Get(OVRInput.Button.DpadDown, OVRInput.Controller.Active);
        }
    }
    public static bool TAB_HIDE
    {
        get
        {
            // Holding DpadDown satisfies both TAB_SHOW and TAB_HIDE on the same frame.
            return
                OVRInput.Get(OVRInput.Button.DpadUp, OVRInput.Controller.Active) ||
                OVRInput.Get(OVRInput.Button.DpadDown, OVRInput.Controller.Active);
        }
    }
    public static void ShowTarget()
    {
        // Shows the reticle for the current mode through the static instance, so Awake must have
        // run.
        if (controllerConnected)
        {
            instance.ControllerTargetObj.SetActive(true);
        } else
        {
            instance.TargetObj.SetActive(true);
        }
    }
    public static void HideTarget()
    {
        if (controllerConnected)
        {
            instance.ControllerTargetObj.SetActive(false);
        } else
        {
            instance.TargetObj.SetActive(false);
        }
    }
    public static bool ControllerMode
    {
        get
        {
            return controllerConnected;
        }
    }
    public static RaycastHit GetHitInfo
    {
        get
        {
            // The hit stored by the most recent raycast in Update.
            return instance.CastInfo;
        }
    }
    public static Ray GetLookRay
    {
        get
        {
            return instance.ray;
        }
    }
    public static Vector3 GetPointVector
    {
        get
        {
            if (controllerConnected)
            {
                // The same direction as the Update ray, normalized.
                return (instance.TargetDirect.position - instance.MainCam.position).normalized;
            } else
            {
                return instance.MainCam.forward;
            }
        }
    }
    public static Vector3 GetLookVector
    {
        get
        {
            return instance.MainCam.forward;
        }
    }
    public static Quaternion Controller
    {
        get
        {
            return instance.ControllerRotate;
        }
    }
    public static void ClickPlay()
    {
        AsyncSoundManager.instance.PlayEffect(instance.SoundClick);
    }

    public static void SetColorTarget(Color col)
    {
        // Colors only the reticle of the active mode.
        if (controllerConnected)
        {
            instance.TargetController.color = col;
        } else
        {
            instance.TargetHead.color = col;
        }
    }

    private Vector3 Canculate_WorldPos(Vector3 localPos)
    {
        // Converts an offset in PositionController's local space into a world position.
        return PositionController.TransformPoint(localPos);
    }
}
