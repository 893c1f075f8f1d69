/*
 * Handles effects for an opponent's overhead display. Every frame it turns to face the main player
 * around the vertical axis, and it can swap the nickname for a waiting indicator.
 */
using UnityEngine;

public class EnemyEffects : HUD_Effects
{
    public GameObject waiter;
    public GameObject nickName;

    void Update()
    {
        // Only the yaw of the look direction is kept, so the display stays upright whatever the
        // height difference.
        float res = Quaternion.LookRotation(PlayerManager.getMainTransform.position - transform.position).eulerAngles.y;
        transform.rotation = Quaternion.Euler(0f,res,0f);
    }

    public override void StartWait()
    {
        waiter.SetActive(true);
        nickName.SetActive(false);
    }

    public override void StopWait()
    {
        waiter.SetActive(false);
        nickName.SetActive(true);
    }
}
