// Stand-in for the Nuitrack SDK and its Unity scripts (VicoVR depth sensor), a device: no sensor is
// here. Whoever plays the sensor sets NuitrackLoader.initState, the tracked user and skeleton and the
// sensor orientation, and raises the T-pose calibration events through TPoseCalibration's own
// Raise* members. By default the sensor is not initialised, so the game runs in phone mode.
using System.Collections.Generic;
using UnityEngine;

public enum NuitrackInitState { NOT_INITIALIZED, INIT_OK }

public static class NuitrackLoader
{
    public static NuitrackInitState initState = NuitrackInitState.NOT_INITIALIZED;
}

public static class CurrentUserTracker
{
    public static int CurrentUser;
    public static nuitrack.Skeleton CurrentSkeleton;
}

public static class CalibrationInfo
{
    public static Quaternion SensorOrientation = Quaternion.identity;
}

public static class TPoseCalibration
{
    public delegate void SimpleEvent();
    public static event SimpleEvent onStart;
    public static event SimpleEvent Complate;

    /// <summary>The stand-in's own: the user starts holding the T-pose.</summary>
    public static void RaiseStart() { if (onStart != null) onStart(); }
    /// <summary>The stand-in's own: the T-pose calibration completes.</summary>
    public static void RaiseComplate() { if (Complate != null) Complate(); }
}

public static class NuitrackJointExtensions
{
    /// <summary>The joint's real position, in millimetres.</summary>
    public static UnityEngine.Vector3 ToVector3(this nuitrack.Joint joint) { return joint.Real; }
}

namespace nuitrack
{
    public enum JointType { Neck, LeftWrist, RightWrist }

    public class Joint
    {
        public UnityEngine.Vector3 Real;
    }

    public class Skeleton
    {
        readonly Dictionary<JointType, Joint> joints = new Dictionary<JointType, Joint>();
        public Joint GetJoint(JointType type) { return joints.TryGetValue(type, out Joint j) ? j : new Joint(); }
        /// <summary>The stand-in's own: the sensor reports a joint at a real position in millimetres.</summary>
        public void SetJoint(JointType type, UnityEngine.Vector3 real) { joints[type] = new Joint { Real = real }; }
    }
}
