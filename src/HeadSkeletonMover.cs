using nuitrack;
using UnityEngine;

/// <summary>
/// Places Head and the hand transforms from the Nuitrack skeleton each frame. It applies a
/// calibrated vertical offset and a sensor center the player can shift forward and back.
/// </summary>
public class HeadSkeletonMover : MonoBehaviour
{
    static HeadSkeletonMover localHSM;

	/// <summary>
	/// Singleton for position of sensor center
	/// </summary>
	public static HeadSkeletonMover Singleton
	{
		get
		{
			return localHSM;
		}
	}

	[Header("Sensor controll")]
	/// <summary>
	/// Center of offset, change it for move sensor
	/// </summary>
	public Transform SensorCenter;

	/// <summary>
	/// Controll element for head data
	/// </summary>
	public Transform Head;
	/// <summary>
	/// Controll element for right hand 
	/// </summary>
	public Transform RHand;
	/// <summary>
	/// Controll element for left hand
	/// </summary>
	public Transform LHand;
	/// <summary>
	/// Height from head to shoulder - need for callibration
	/// </summary>
	public float NeedY;
	/// <summary>
	/// For can move math and add speed in managment
	/// </summary>
	[Range(0.05f, 4)]
	public float SpeedMove = 0.1f;


	/// <summary>
	/// Y offset before callibration
	/// </summary>
	private static Vector3 dY = new Vector3(0, 0.3f, 0);
	/// <summary>
	/// Offset for Sensor center in Zero
	/// </summary>
	static Vector3 AddPos = Vector3.zero;

	[Header("GerVR controll")]
	/// <summary>
	/// valid only on loby
	/// </summary>
	public GameObject MovemenrArrow;
	/// <summary>
	/// Max h local position for inscrese it
	/// </summary>
	public Vector3 Max;
	/// <summary>
	/// Min h local position for inscrese it
	/// </summary>
	public Vector3 Min;
	/// <summary>
	/// Max magnitude in vector
	/// </summary>
	float maxF;
	/// <summary>
	/// Min magnitude in vector
	/// </summary>
	float minF;
	/// <summary>
	/// Forned button in VR
	/// </summary>
	public ButtonVR ForwardCaller;
	/// <summary>
	/// Backward button in VR
	/// </summary>
	public ButtonVR BackCaller;
	/// <summary>
	/// Default position of center
	/// </summary>
	Vector3 DefPos;

    void Awake()
    {
        // The last instance to run Awake becomes the singleton. The static hand getters throw
        // NullReferenceException if none has.
        localHSM = this;
        if (UniversalSettings.Sensor)
        {
            // Subscribed only with a sensor; OnDestroy tests the same flag.
            TPoseCalibration.Complate += ComplateCollebration;
        }
        MovemenrArrow.SetActive(UniversalSettings.OnlyPhone);
        DefPos = SensorCenter.localPosition;
        // AddPos is static, so an offset chosen in an earlier instance is applied again to this
        // one.
        SensorCenter.localPosition = DefPos + AddPos;
    }

    void OnDestroy()
    {
        if (UniversalSettings.Sensor)
        {
            TPoseCalibration.Complate -= ComplateCollebration;
        }
    }

	/// <summary>
	/// Callback when complate TPose
	/// </summary>
	public void ComplateCollebration()
	{
		// A user ID of 0 is treated as no tracked user.
		if (CurrentUserTracker.CurrentUser != 0)
		{
			Skeleton skeleton = CurrentUserTracker.CurrentSkeleton;
			if (skeleton != null)
			{
				float ah = GetProjectPosition(skeleton, JointType.Neck).y;
				// Lifts the neck to NeedY. With NeedY 1.5 and the neck measured at 1.2, dY.y
				// becomes 0.3. The neck is read without dY, so recalibrating does not add onto the
				// old offset.
				dY = new Vector3(0, NeedY - ah, 0);
			}
		}
	}

    void Update()
    {
        if (UniversalSettings.Sensor && CurrentUserTracker.CurrentUser != 0)
        {
			Skeleton skeleton = CurrentUserTracker.CurrentSkeleton;
			if (skeleton != null)
			{
				Head.localPosition = GetPosition(skeleton, JointType.Neck);
				RHand.localPosition = GetPosition(skeleton, JointType.RightWrist);
				LHand.localPosition = GetPosition(skeleton, JointType.LeftWrist);
				// Handlers run only after all three transforms have been set this frame.
				if (UpdatePosition != null)
					UpdatePosition();
			}
        }
    }

    public event SimpleVoid UpdatePosition;
    public delegate void SimpleVoid();

    Vector3 GetProjectPosition(Skeleton skeleton, JointType jType)
    {
        // Nuitrack joints are in millimetres; 0.001 converts to metres, so 1200 becomes 1.2, and
        // the result is then rotated by the sensor orientation.
        return CalibrationInfo.SensorOrientation * (0.001f * skeleton.GetJoint(jType).ToVector3());
    }
    Vector3 GetPosition(Skeleton skeleton, JointType jType)
    {
        return dY + CalibrationInfo.SensorOrientation * (0.001f * skeleton.GetJoint(jType).ToVector3());
    }

	/// <summary>
	/// Position of right hand
	/// </summary>
    public static Vector3 GetR_Hand_Position
    {
        get
        {
            return localHSM.RHand.position;
        }
    }

	/// <summary>
	/// Position of left hand
	/// </summary>
	public static Vector3 GetL_Hand_Position
	{
		get
		{
			return localHSM.LHand.position;
		}
	}

	/// <summary>
	/// Call to move to forward real center - using for button
	/// </summary>
	public void MoveForward()
	{
		// Forward lowers z. The limit is checked before stepping, so z can pass DefPos.z + Min.z
		// by one step: at SpeedMove 0.1 and 60 fps that is about 0.0017.
		if (SensorCenter.localPosition.z < DefPos.z + Min.z)
		{
			ForwardCaller.Locked = true;
		}
		else
		{
			// Moving forward unlocks the back button that MoveBack may have locked.
			BackCaller.Locked = false;
			AddPos -= Vector3.forward * Time.deltaTime * SpeedMove;
			SensorCenter.localPosition = DefPos + AddPos;
			if (UpdatePosition != null)
				UpdatePosition();
		}
	}

	/// <summary>
	/// Detect back center position - using for button
	/// </summary>
	public void MoveBack()
	{
		if (SensorCenter.localPosition.z > DefPos.z + Max.z)
		{
			BackCaller.Locked = true;
		}
		else
		{
			ForwardCaller.Locked = false;
			AddPos += Vector3.forward * Time.deltaTime * SpeedMove;
			SensorCenter.localPosition = DefPos + AddPos;
			if (UpdatePosition != null)
				UpdatePosition();
		}
	}

	/// <summary>
	/// Reset center to default position
	/// </summary>
	public void ResetToCenter()
	{
		SensorCenter.localPosition = DefPos;
		// AddPos is static, so it must be cleared here or the next Awake would apply it again.
		AddPos = Vector3.zero;
		if (UpdatePosition != null)
			UpdatePosition();
	}
}
