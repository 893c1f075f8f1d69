/*
 * Builds a lookup from bot id to bot settings by walking a tree of bots rooted at the serialized
 * main bot. INC registers the asset and fills the table, so the static lookups work only after it
 * has run. Each bot carries its speed, accuracy, damage and weapon range, and picks a random
 * weapon from the weapon asset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bots : ScriptableObject
{
    public Color MainColor;
    public Color DestroyColor;

    [SerializeField]
    private Bot main;

    static Bots localB;

    Hashtable botTable = new Hashtable();
    public void INC()
    {
        localB = this;
        if (!botTable.ContainsKey(main.id))
        {
            botTable.Add(main.id, main);
        }
        // The recursion visits every descendant, and an id already in the table keeps the first
        // bot stored under it.
        FillTable(main);
    }

    public Bot Main
    {
        get { return main; }
    }

    private void FillTable(Bot parent)
    {
        for (int i = 0; i < parent.next.Count; i++)
        {
            if (!botTable.ContainsKey(parent.next[i].id))
            {
                botTable.Add(parent.next[i].id, parent.next[i]);
            }

            if (parent.next[i].next.Count != 0)
            {
                FillTable(parent.next[i]);
            }
        }
    }
    public static Bots Instance
    {
        get
        {
            return localB;
        }
    }

    public static Bot Collection(BotsID id)
    {
        return localB.botTable[id] as Bot;
    }
    public static Bot GetRandBot
    {
        get
        {
            // Integer Random.Range excludes the upper bound, so ids 0 through 10 are drawn.
            BotsID id = (BotsID)Random.Range(0, 11);
            return localB.botTable[id] as Bot;
        }
    }
}
[System.Serializable]
public class Bot
{
    public BotsID id;
    [Header("Weapons")]
    public WeaponType minWeapon;
    public WeaponType maxWeapon;
    public GameObject maskObject;
    [Header("Speed")]
    [Range(0.2f, 1.5f)]
    public float minSpeed = 0.2f;
    [Range(0.2f, 1.5f)]
    public float maxSpeed = 1;
    [Range(0, 1)]
    public float errorFire = 0.5f;

    [Range(1, 4)]
    public int kDamage = 1;

    [Header("Visual")]
    public float mainSize = 2.54f;
    public float spineSize = 1;

    public List<Bot> next = new List<Bot>();

    public string GetName
    {
        get { return Universal.Translate(id.ToString()); }
    }
    public WeaponItem GetRandFruit()
    {
        // The upper bound is excluded here too, so maxWeapon itself is never returned.
        int ind = Random.Range((int)minWeapon, (int)maxWeapon);
        return WeaponsAsset.Collection[ind];
    }
}
