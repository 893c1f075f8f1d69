using UnityEngine;

//-------------------------------------------------------------------------------------
///<summary>
///
/// A Simple component that rotates the object it is attached to. Can be used as 
/// a wait cursor to indicate to the user that they are waiting for something to load,
/// or some other slow process.
///
/// </summary>
public class OVRWaitCursor : MonoBehaviour
{
	public Vector3 rotateSpeeds = new Vector3(0.0f, 0.0f, -60.0f);

	void Update ()
	{
		// Speeds are in degrees per second, so the default turns 60 degrees a second about Z;
		// smoothDeltaTime evens out frame-time spikes.
		transform.Rotate(rotateSpeeds * Time.smoothDeltaTime);
	}
}
