/*
 * Forwards VR pointer hover, leave, click and unclick to a VR_UI_interface component on the same
 * object, doing nothing when there is none, and exposes the canvas group's alpha.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class VR_UI : MonoBehaviour
{

    private CanvasGroup canvasGroup;

    private VR_UI_interface obj;
    private BoxCollider bc;

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        obj = GetComponent<VR_UI_interface>();
        bc = GetComponent<BoxCollider>();
    }

    public float Alpha
    {
        get { return canvasGroup.alpha; }
        set { canvasGroup.alpha = value; }
    }

    /// <summary>
    /// Reads false without an interface; setting it also enables or disables the BoxCollider when
    /// one exists.
    /// </summary>
    public bool Interactive
    {
        get
        {

            if (obj != null)
                return obj.Interactive;
            else
                return false;
        }

        set
        {
            if (obj != null) obj.Interactive = value;
            if (bc != null) bc.enabled = value;
        }

    }

    public void onHover()
    {
        if (obj != null)
            obj.onHover();
    }

    public void onLeave()
    {
        if (obj != null)
            obj.onLeave();
    }

    public void Click()
    {
        if (obj != null)
            obj.Click();
    }

    public void UnClick()
    {
        if (obj != null)
            obj.UnClick();
    }
}
