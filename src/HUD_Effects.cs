/*
 * Provides a reusable 0-to-1 timer for UI fades and a base class of per-character effect hooks,
 * whose virtual methods do nothing unless a subclass overrides them.
 */
using UnityEngine;

[System.Serializable]
public class LineTimer
{
    public delegate void Action(float t);
    public float speed = 1f;
    float t;
    private bool Work;

    public void Start()
    {
        t = 0f;
        Work = true;
    }

    /// <summary>
    /// Advances t by speed per second and passes it to the action. On reaching 1 it stops and calls
    /// the action with 0, then again with the overshooting t, so the last value seen is t. It
    /// returns false once finished, which callers use to move to the next stage; with speed 0.5
    /// this takes 2 seconds.
    /// </summary>
    public bool Update(Action _action)
    {
        if (Work)
        {
            t += Time.deltaTime * speed;
            if (t >= 1f)
            {
                Work = false;
                if (_action != null) _action(0f);
            }
            if (_action != null)
            {
                _action(t);
            }
        }
        return Work;
    }

    public void Stop()
    {
        Work = false;
        t = 0f;
    }
}


/// <summary>
/// The empty defaults let callers such as HUD invoke any hook without knowing which subclass is
/// attached.
/// </summary>
public abstract class HUD_Effects : MonoBehaviour
{
    public virtual void Damage(int val)
    {
    }

    public virtual void Dead()
    {
    }

    public virtual void Kill()
    {
    }

    public virtual void Life()
    {
    }

    public virtual void Wounded()
    {
    }

    public virtual void Reset()
    {
    }

    public virtual void StartWait()
    {

    }

    public virtual void StopWait()
    {

    }
}
