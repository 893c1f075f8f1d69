/*
 * Fires Hover when the direction from the head to this object enters a cone around the look or
 * pointing vector and Leave when it exits, invoking each only when the state changes. Disabling
 * while shown fires Leave so listeners are not left in the hover state.
 */
using UnityEngine;
using UnityEngine.Events;

public class ShowerTarget : MonoBehaviour {
    [Range(-1, 1)]
    public float dot = 0.05f;

    public bool LookFromHead;
    public UnityEvent Hover;
    public UnityEvent Leave;
    Transform HEAD;
    bool ShowFlag = false;

    Vector3 vec;
    Vector3 Tar;

    void Start () {
        HEAD = CamPlatformManager.getRatatedHead;
        // Turns the setting into a cosine threshold: the default 0.05 becomes 0.95, a cone of
        // about 18 degrees around the aim vector.
        dot = 1 - dot;
    }
    void OnDisable()
    {
        if (ShowFlag)
        {
            ShowFlag = false;
            Leave.Invoke();
        }
    }
	

	void Update () {
        vec = (transform.position - HEAD.position).normalized;
        if (LookFromHead)
        {
            // With LookFromHead the head's forward is used; otherwise the controller pointing
            // vector is used when one is connected.
            Tar = MenuUniversalController.GetLookVector.normalized;
        } else
        {
            Tar = MenuUniversalController.GetPointVector.normalized;
        }

        if (Vector3.Dot(vec, Tar) > dot)
        {
            if (ShowFlag == false)
            {
                ShowFlag = true;
                Hover.Invoke();
            }
        } else
        {
            if (ShowFlag == true)
            {
                ShowFlag = false;
                Leave.Invoke();
            }
        }
	}
}
