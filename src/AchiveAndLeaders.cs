/*
 * Holds the leaderboard and achievement data as an asset and exposes it through static members
 * that read from one registered instance. INC must run first, because every static member goes
 * through that instance. The static player array starts out as the serialized list and can be
 * rebuilt with translated names. It is sorted again whenever a new array is assigned or the local
 * player's totals are refreshed.
 */
using System;
using UnityEngine;

public class AchiveAndLeaders : ScriptableObject
{
    static AchiveAndLeaders instance;

    [SerializeField]
    public UserCompact[] LocalPlayerCollection;
    static UserCompact[] PlayerCollection;

    [SerializeField]
    public DataAchive[] Achieve;

    public void INC()
    {
        instance = this;
    }

    /// <summary>
    /// On the first read with no array assigned, the getter falls back to the serialized list.
    /// </summary>
    public static UserCompact[] Collection
    {
        get
        {
            if (PlayerCollection == null)
            {
                PlayerCollection = instance.LocalPlayerCollection;
            }

            return PlayerCollection;
        }
        set
        {
            PlayerCollection = value;
            // The array is sorted in place, using UserCompact's own ordering.
            Array.Sort(PlayerCollection);
        }
    }
    public static void LocalFillCollection()
    {
        instance.FillLocalCollection();
    }
    void FillLocalCollection()
    {
        PlayerCollection = new UserCompact[LocalPlayerCollection.Length];
        for (int i = 0; i < PlayerCollection.Length; i++)
        {
            PlayerCollection[i] = new UserCompact(Universal.Translate(LocalPlayerCollection[i].name), LocalPlayerCollection[i].points, LocalPlayerCollection[i].kills, LocalPlayerCollection[i].deads, LocalPlayerCollection[i].itsMY);
        }
    }
    public static void UpdateDataCollection()
    {
        instance.UpdateData();
    }
    public void UpdateData()
    {
        for (int i = 0; i < PlayerCollection.Length; i++)
        {
            // Only the first entry flagged as the local player is updated, and the loop stops
            // there.
            if (PlayerCollection[i].itsMY)
            {
                PlayerCollection[i].kills = UniversalData.UsersKills;
                PlayerCollection[i].deads = UniversalData.UsersDeads;
                PlayerCollection[i].points = UniversalData.UsersPoint;
                break;
            }
        }
        Array.Sort(PlayerCollection);
    }

    public static DataAchive[] GetAchivie
    {
        get { return instance.Achieve; }
    }

    public static string achievement_Welcome = "WC_00";
    public static string achievement_Profi = "PA_01";
    public static string achievement_Diligent = "DA_02";
    public static string achievement_Straight = "SA_03";
    public static string achievement_Champion = "WC_04";
}
