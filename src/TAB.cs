/*
 * Scoreboard panel that slides and fades between two positions. The show input activates it and
 * rebuilds the cards once. The hide input reverses the animation, and the panel is deactivated
 * when t reaches 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class TAB : MonoBehaviour
{
    public Vector3 StartPosinion;
    public Vector3 EndPosinion;
    public RectTransform Base;
    public CanvasGroup BaseAl;
    public CardFiller filler;
    float t;
    /// <summary>
    /// show is the requested direction; work stays true only while t is moving.
    /// </summary>
    bool show = false;
    bool work = false;
    public float speed = 1f;

    void Update()
    {
        if (!show && MenuUniversalController.TAB_SHOW)
        {
            work = true;
            show = true;
            Base.gameObject.SetActive(true);
            // Cards are rebuilt only when the panel opens, so the scores shown stay as they were
            // while it is open.
            filler.INC_Card();
        }
        else if (show && MenuUniversalController.TAB_HIDE)
        {
            work = true;
            show = false;
        }
        if (work)
        {
            if (show)
            {
                // t is not clamped, so it can end slightly past 1 or 0. Vector3.Lerp clamps it for
                // the position, but alpha takes the raw value.
                t += Time.deltaTime * speed;
                if (t >= 1f)
                {
                    work = false;
                }
            }
            else
            {
                t -= Time.deltaTime * speed;
                if (t <= 0f)
                {
                    work = false;
                    Base.gameObject.SetActive(false);
                }
            }
            Base.localPosition = Vector3.Lerp(StartPosinion, EndPosinion, t);
            BaseAl.alpha = t;
        }
    }

    private void OnDrawGizmos()
    {
        // Editor gizmo that turns the two offsets from local into world space and marks them with
        // a line and icons.
        Vector3 pos0 = transform.position + transform.TransformVector(StartPosinion);
        Vector3 pos1 = transform.position + transform.TransformVector(EndPosinion);
        Gizmos.color = Color.green;
        Gizmos.DrawLine(pos1, pos0);
        Gizmos.DrawIcon(pos1, "5087.png");
        Gizmos.DrawIcon(pos0, "5087.png");
    }
}
