// Stand-in for the Oculus Utilities' OVRInput and OVRManager. OVRInput is a device: whoever drives it
// presses buttons, connects controllers and turns them through the stand-in's own members; presses
// show from the next frame, Down/Up last that one frame. The headset itself is the rig's
// CenterEyeAnchor transform, turned by whoever drives the device.
using System.Collections.Generic;
using UnityEngine;

public static class OVRInput
{
    public enum Button { One, Back, DpadUp, DpadDown, DpadLeft, DpadRight, PrimaryIndexTrigger, PrimaryTouchpad }
    public enum Controller { Active, LTrackedRemote, RTrackedRemote }

    static Buttons<Button> buttons = new Buttons<Button>();
    static HashSet<Controller> connected = new HashSet<Controller>();
    static Dictionary<Controller, Quaternion> rotations = new Dictionary<Controller, Quaternion>();

    public static bool Get(Button button, Controller controller) { return buttons.Get(button); }
    public static bool GetDown(Button button, Controller controller) { return buttons.GetDown(button); }
    public static bool GetUp(Button button, Controller controller) { return buttons.GetUp(button); }
    public static bool IsControllerConnected(Controller controller) { return connected.Contains(controller); }
    public static Quaternion GetLocalControllerRotation(Controller controller)
    {
        return rotations.TryGetValue(controller, out Quaternion q) ? q : Quaternion.identity;
    }

    #region The stand-in's own: the device
    public static void Press(Button button) { buttons.Press(button); }
    public static void Release(Button button) { buttons.Release(button); }
    /// <summary>Pressed for one frame, released the next (a click, or a touchpad swipe).</summary>
    public static void Tap(Button button) { buttons.Tap(button); }
    public static void Connect(Controller controller, bool isConnected)
    {
        if (isConnected) connected.Add(controller); else connected.Remove(controller);
    }
    public static void SetRotation(Controller controller, Quaternion rotation) { rotations[controller] = rotation; }
    #endregion

    internal static void NextFrame() { buttons.NextFrame(); }
}

public static class OVRManager
{
    /// <summary>The platform's quit confirmation; the stand-in quits at once.</summary>
    public static void PlatformUIConfirmQuit() { Application.Quit(); }
}
