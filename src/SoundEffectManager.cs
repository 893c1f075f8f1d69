/*
 * Keeps the combat sound clips in one scene-wide instance, and static calls forward to it to pick
 * or play them.
 */
using UnityEngine;

public class SoundEffectManager : MonoBehaviour
{

    public static SoundEffectManager instance;
    void Awake()
    {
        // A second manager removes its component, leaving the first one as the instance.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
            return;
        }
    }

    public AudioClip[] fire;
    public AudioClip kill;
    public AudioClip dead;

    public static AudioClip GET_RAND_FIRE
    {
        get { return instance.GetRandFire; }
    }
    public AudioClip GetRandFire
    {
        // Integer Random.Range excludes the upper bound, so any index of fire can be picked.
        get { return fire[Random.Range(0, fire.Length)]; }
    }

    public static void PLAY_KILL_SOUND()
    {
        instance.PlayKillSound();
    }
    public void PlayKillSound()
    {
        AsyncSoundManager.PLAY_EFFECT(kill);
    }

    public static void PLAY_DEAD_SOUND()
    {
        instance.PlayDeadSound();
    }
    public void PlayDeadSound()
    {
        AsyncSoundManager.PLAY_EFFECT(dead);
    }
}
