/*
 * Builds or adopts the player's camera rig as a child of this object and exposes it through static
 * getters. Awake stores this component as the shared instance. It then either keeps an assigned
 * rig and looks up only its missing head and camera, or instantiates the sensor or plain prefab,
 * zeroes it under this transform and finds its head and camera. The static properties all read
 * that shared instance, so they work only after Awake has run.
 */
using UnityEngine;

[AddComponentMenu ("Theft/Man/CamPlatformManager") ]
public class CamPlatformManager : MonoBehaviour { // Пускается как первый объект
    public Transform PerfabGearCam;
    public Transform PerfabSensorGearCam;
    public Transform HUD;

    public Transform ActualTransform;

	public static CamPlatformManager localCPM; // Синглтон

	[Header("Shit")]
	public Transform RIGHT;

    [SerializeField] Transform ActualHead;
    [SerializeField] Camera ActualCamera;

	// Use this for initialization
	void Awake () {
	    localCPM = this;

        // An assigned rig is left where it is; only a rig created here is reparented and zeroed.
        if(ActualTransform != null)
        {
            if(ActualHead == null) FindAndSetHead();
            if(ActualCamera == null) FindAndSetCamera();
        } else 
        {
            if(UniversalSettings.Sensor) ActualTransform = Instantiate(PerfabSensorGearCam);
            else                         ActualTransform = Instantiate(PerfabGearCam);

            ActualZero();
        }

	}

    private void ActualZero()
    {
        ActualTransform.parent = this.transform;
        ActualTransform.localPosition = Vector3.zero;
        ActualTransform.localRotation = Quaternion.Euler(0, 0, 0);

        FindAndSetHead();
        FindAndSetCamera();

        if (HUD != null)
        {
            // Parenting the HUD to the head makes it follow head movement.
            HUD.parent = ActualHead;
        }
    }

    private void FindAndSetHead()
    {
        if (UniversalSettings.Sensor)
        {
            // The lookup path is relative to this transform, so the rig must be its direct child;
            // the sensor prefab has an extra YCorrector level above TrackingSpace.
            ActualHead = transform.Find(ActualTransform.name + "/YCorrector/TrackingSpace/CenterEyeAnchor");
        }
        else
        {
            ActualHead = transform.Find(ActualTransform.name + "/TrackingSpace/CenterEyeAnchor");   
        }
    }

    private void FindAndSetCamera()
    {
        if (UniversalSettings.Sensor)
        {
            ActualCamera =ActualHead.GetComponent<Camera>();
        }
        else
        {
            ActualCamera = ActualHead.GetComponent<Camera>();
        }
    }

    public static Transform getYCorrection
    {
        get
        {
            return localCPM.transform.Find(localCPM.ActualTransform.name + "/YCorrector");   
        }
    }

    public static Transform getRatatedHead 
    {
        get
        {
            return localCPM.ActualHead;
        }
    }

    public static Camera getMainCam
    {
        get
        {
            return localCPM.ActualCamera;
        }
    }

    public static Transform getActualTransform
    {
        get
        {
            return localCPM.ActualTransform;
        }
    }

	public static Vector3 right
	{
		get
		{
			// Offset from this object to RIGHT, not normalized, so its length is the distance
			// between them.
			return localCPM.RIGHT.position - localCPM.transform.position;
		}
	}

    public delegate void TransformHead (Transform cam);
    public delegate void TransformCamera(Camera cam);
}
