using System;

/// <summary>
/// The profile kept in the cloud: coins, both hands, owned weapons ('1' per owned index) and the bot
/// tree as JSON.
/// </summary>
[Serializable]
public class ProfileSaveData
{
    public int money;
    public int leftWeapon;
    public int rightWeapon;
    public string collectionWeapon;
    public string botsComplate;
}
