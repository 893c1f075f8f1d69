/*
 * Base component with a speed multiplier; SpeedToTime gives that multiplier times the frame delta
 * for speed-scaled motion.
 */
using UnityEngine;

public class BaseObject : MonoBehaviour {

    protected float speedKoef = 1;

    public void SpeedDown_X2()
    {
        speedKoef = 0.5f;
    }
    public void SpeedUp_X2()
    {
        speedKoef = 2.0f;
    }
    public void ResetSpeed()
    {
        speedKoef = 1.0f;
    }

    public float Speed
    {
        get { return speedKoef; }
        set { speedKoef = value; }
    }
    public float SpeedToTime { get { return speedKoef * Time.deltaTime; } }

}
