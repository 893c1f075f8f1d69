/*
 * Cross-fades the skybox material between two cube textures. Each new sky is loaded into whichever
 * cube is hidden, and the blend target flips between 0 and 1. Update then moves the blend toward
 * that target a little each frame. The blend state is static, so all instances share it.
 */
using UnityEngine;

public class SkyMamager : MonoBehaviour
{

    public enum SkyMode { Ocean, Sky, Night }
    public static SkyMamager instance = null;
    public Texture Ocean;
    public Texture Sky;
    public Texture Night;

    [Header("Sky Settings")]
    public float smthSky = 1;
    static float t;
    static float NeedSky;

    void Awake()
    {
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

    void Update()
    {
        // The fade stops once the blend is within 0.001 of the target.
        if (t > NeedSky + 0.001f || t < NeedSky - 0.001f)
        {
            // With smthSky set to 1, a full fade from 0 to 1 takes one second.
            t = Mathf.MoveTowards(t, NeedSky, smthSky * Time.deltaTime);
            RenderSettings.skybox.SetFloat("_Blend", t);
        }
    }

    public static void SetNewSky(SkyMode modeSky)
    {
        switch (modeSky)
        {
            case SkyMode.Ocean:
                {
                  instance.setNewSky(instance.Ocean);
                }
                break;
            case SkyMode.Sky:
                {
                    instance.setNewSky(instance.Sky);
                }
                break;
            case SkyMode.Night:
                {
                    instance.setNewSky(instance.Night);
                }
                break;
        }
    }
    public static void SetNewSky(Texture newSky)
    {
        instance.setNewSky(newSky);
    }

    public void setNewSky(Texture newSky)
    {
        // A target below 0.5 means the base cube is showing, so the new sky goes into the forward
        // cube and the fade then heads to 1.
        if (NeedSky < 0.5)
        {
            RenderSettings.skybox.SetTexture("_ToForwardCube", newSky);
        }
        else
        {
            RenderSettings.skybox.SetTexture("_BaseCube", newSky);
        }
        NeedSky = 1 - NeedSky;
    }
}
