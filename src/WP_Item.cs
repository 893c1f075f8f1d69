/*
 * Two-sided VR button: while Active it tilts ButtonBase toward where the menu pointer hits
 * BaseArea and shows the tooltip of that side, and Clicked fires the left or right event
 * accordingly. When not Active it eases back to its rest rotation.
 */
using UnityEngine;
using UnityEngine.Events;

public class WP_Item : ButtonVR {



    public Transform ButtonBase;
    public Transform BaseArea;
    private Quaternion defaultRot;

    public float SpeedRataterShoth = 2;
    private float AngleRotate = 10;

    public float Wight = 1;
    public ToolTip ToolTipL;
    public ToolTip ToolTipR;
    public UnityEvent ClickLeft;
    public UnityEvent ClickRight;

    private float kAngle;

    public void Clicked()
    {
        if (kAngle < 0)
            ClickLeft.Invoke();
        else
            ClickRight.Invoke();
    }

    void Awake()
    {
        base.Awake();
        defaultRot = ButtonBase.localRotation;
    }

    void Update()
    {
        base.Update();

        if (Active)
        {
            RaycastHit info = MenuUniversalController.GetHitInfo;

            if (info.collider == null)
                return; //На стоит объект для которого мы высчитываем положение

            Vector3 local = BaseArea.InverseTransformPoint(info.point);
            local.z = 0;
            // Pointer x in BaseArea space over Wight; negative means left. E.g. x 0.5 with Wight 1
            // gives a yaw of 0.5 * 10 = 5 degrees and the right tooltip.
            kAngle = local.x / Wight;

            if (kAngle < 0)
            {
                ToolTipL.onHover();
                ToolTipR.onLeave();
            }
            else
            {
                ToolTipR.onHover();
                ToolTipL.onLeave();
            }

            Quaternion inputQ = Quaternion.Euler(0, kAngle * AngleRotate, 0);
            ButtonBase.localRotation = Quaternion.Lerp(ButtonBase.localRotation, defaultRot * inputQ, Time.deltaTime * SpeedRataterShoth);
        }
        else
        {

            // Both tooltips are cleared once on leaving; with kAngle zeroed, a later Clicked fires
            // ClickRight since 0 is not negative.
            if (kAngle != 0)
            {
                ToolTipL.onLeave();
                ToolTipR.onLeave();
                kAngle = 0;
            }

            ButtonBase.localRotation = Quaternion.Lerp(ButtonBase.localRotation, defaultRot, Time.deltaTime * SpeedRataterShoth);

        }

    }
}
