/*
 * Holds the weapon list and crash sound clips in one asset, and its static members read through
 * the instance that INC sets. Range maps a skewed random value onto an integer range, so lower
 * results come up more often than higher ones.
 */
using UnityEngine;
using UnityEngine.Events;

public class WeaponsAsset : ScriptableObject
{
    static WeaponsAsset instance;

    [SerializeField]
   public WeaponItem[] WeaponCollection;

    [SerializeField]
    AudioClip[] crashClips;

    [Header("Random Params")]
    public float sL_ind = 1;
    public float eR_ind = 5;
    public float c = 1;

    [Header("Params")]
    public float maxSpeed = 20;
    public float maxDamage = 20;
    public float maxReload = 5;

    public void INC()
    {
        instance = this;
    }

    public static WeaponItem[] Collection
    {
        get { return instance.WeaponCollection; }
    }
    public static WeaponItem GetRightWeapon
    {
        // The saved weapon choice is cast to an int and used directly as the array index.
        get { return instance.WeaponCollection[(int)UniversalData.RightWeapon]; }
    }
    public static WeaponItem GetLeftWeapon
    {
        get { return instance.WeaponCollection[(int)UniversalData.LeftWeapon]; }
    }

    public static AudioClip GetRandAudioClip
    {
        get { return instance.crashClips[Random.Range(0, instance.crashClips.Length)]; }
    }
    public static float MaxSpeed{
        get { return instance.maxSpeed; }
    }
    public static float MaxDamage
    {
        get { return instance.maxDamage; }
    }
    public static float MaxReload
    {
        get { return instance.maxReload; }
    }
    public static int Range(int start, int end)
    {
        // With the defaults, Levy returns 1/(x*x) for x between 1 and 5, which gives values from
        // 0.04 to 1. For example, x = 2 gives 0.25, and Range(0, 10) then returns 2. Clamp01 keeps
        // the value between 0 and 1 if c or sL_ind are changed.
        float randF = Mathf.Clamp01(instance.Levy());
        return (int)(randF * (end - start) + start);
    }

    public float Levy()
    {
        float x = Random.Range(sL_ind, eR_ind);
        return c / (x * x);
    }
}

[System.Serializable]
public class WeaponItem
{
    public string Lable;
    [TextArea(2, 10)]
    public string Description;

    public GameObject Model;
    public GameObject ParticCrach;

    [Range(0.1f, 20)]
    public float kVelocity;
    [Range(0.5f, 10)]
    public float ReloadTime;

    [Range(1, 100)]
    public int Damage;

    public int price;

    public UnityEvent axtions;
}
