/*
 * Handles hits on one character and keeps its health bar. Collisions with projectiles, or direct
 * Damage calls, compute damage from the weapon table and pass it to a routine chosen in Awake by
 * mode. The local player's routine updates scores and broadcasts the result, the offline bot
 * routine applies armor and plays the attacker's effects, and a network copy has no routine but
 * applies results received in Action. A death resets hp to 100 and credits the attacker with a
 * kill and 10 bonus points.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnionUltils;

public class HUD : MonoBehaviour
{
    //---Action---
    delegate void VoidAction(int damVal, ushort CallerID, WeaponType fruitType);
    //---Multiplicakte---
    [Header("GENERAL")]
    public ControlMODE mode;
    public PlayerController cPlayer;

    //---other---
    [Header("Other")]
    public Image Life;
    public Text NameLable;
    public Gradient ColorHeals;
    /// <summary>
    /// Chosen in Awake. It stays null for a network copy, so local hits do nothing to it.
    /// </summary>
    VoidAction DamageAction;
    /// <summary>
    /// Multiplier for collision damage only; Damage takes its own factor instead.
    /// </summary>
    float kDamage = 1f;
    /// <summary>
    /// Integer divisor for bot damage, so the result is truncated: 25 damage with armor 2 becomes
    /// 12.
    /// </summary>
    int kArmor = 1;
    bool Active = true;

    //---General---
    [Range(0, 31)]
    public int startLayer = 10;

    /// <summary>
    /// Reused buffer for damage messages: 1 bool byte + 4 + 4 + 2 + 4 = 15 bytes.
    /// </summary>
    private byte[] data = new byte[15];

    private void Awake()
    {
        // Offline there are no network copies, so an object set up as one behaves as a bot.
        if (!NetworkingUnion.IsOnline && mode == ControlMODE.AUTO_NET_ENEMY)
        {
            mode = ControlMODE.AUTO_ENEMY;
        }
        if (mode == ControlMODE.PLAYER)
        {
            DamageAction = PlayerLogic;
        }
        else if (mode == ControlMODE.AUTO_ENEMY)
        {
            DamageAction = AutoPlayerLogic;
        }
    }

    private void OnCollisionEnter(Collision obj)
    {
        if (!Active)
        {
            return;
        }
        if (mode != ControlMODE.AUTO_NET_ENEMY)
        {
            BulletControll cFruit = obj.gameObject.GetComponent<BulletControll>();   
            // Damage is the weapon table value for the projectile's TYPE, scaled by kDamage and
            // truncated. For example, kDamage 1.5 with damage 15 gives 22.
            int val = (int)(kDamage * WeaponsAsset.Collection[(int)cFruit.TYPE].Damage);
            if (DamageAction != null)
            {
                // A projectile whose currentID matches this character's ID is its own and does no
                // harm.
                if (cFruit.currentID != cPlayer.ID)
                {
                    DamageAction(val, cFruit.currentID, cFruit.TYPE);
                }
            }
        }
    }

    public void Damage(BulletControll callerFruit, float K)
    {
        if (DamageAction != null)
        {
            int val = (int)(K * WeaponsAsset.Collection[(int)callerFruit.TYPE].Damage);
            DamageAction(val, callerFruit.currentID, callerFruit.TYPE);
        }
    }

    void PlayerLogic(int damVal, ushort callerID, WeaponType fruitType)
    {
        ActionManager.Add(cPlayer, fruitType);
        cPlayer.playerData.hp -= damVal;
        PlayerController callerPlayer = PlayerManager.GetPlayerFromID(callerID);
        // The attacker earns one point for each hp removed.
        callerPlayer.playerData.points += damVal;
        if (cPlayer.playerData.hp > 0)
        {
            SendData(true, damVal, cPlayer.playerData.hp, callerID, fruitType);
            cPlayer.GetEffect.Damage(damVal);
        }
        else
        {
            // Hp is restored before SendData, so receivers get 100 as the current hp along with
            // the false flag. Active then blocks further hits until Reset.
            cPlayer.playerData.hp = 100;
            cPlayer.playerData.deads++;
            callerPlayer.playerData.points += 10;
            callerPlayer.playerData.kills++;
            SendData(false, damVal, cPlayer.playerData.hp, callerID, fruitType);
            //Деактивировали его
            cPlayer.Dead();
            Active = false;
        }
        LineUpdate();
    }

    void LineUpdate()
    {
        // Health uses a 0 to 100 scale. For example, hp 40 fills 0.4 of the bar and takes the
        // gradient color at 0.4.
        Life.fillAmount = cPlayer.playerData.hp / 100f;
        Life.color = ColorHeals.Evaluate(Life.fillAmount);
    }

    void AutoPlayerLogic(int damVal, ushort callerID, WeaponType fruitType)
    {
        damVal /= kArmor;

        ActionManager.Add(cPlayer, fruitType);
        cPlayer.playerData.hp -= damVal;
        PlayerController callerPlayer = PlayerManager.GetPlayerFromID(callerID);
        callerPlayer.playerData.points += damVal;
        if (cPlayer.playerData.hp > 0)
        {
            cPlayer.GetEffect.Damage(damVal);
        }
        else
        {
            // Killing a bot credits the attacker and plays the attacker's kill effect. The
            // attacker's Wounded effect plays on every hit, fatal or not.
            cPlayer.Dead();
            callerPlayer.playerData.kills++;
            callerPlayer.playerData.points += 10;
            //костыль просто деактивировать его низя
            cPlayer.playerData.hp = 100;
            cPlayer.playerData.deads++;
            callerPlayer.GetEffect.Kill();
        }
        LineUpdate();
        callerPlayer.GetEffect.Wounded();
    }

    /// <summary>
    /// The layout matches Action: bool at offset 0, removed hp at 1, current hp at 5, caller ID at
    /// 9 and weapon type at 11. It is sent with the last SendData argument set to true, unlike the
    /// gun and movement messages.
    /// </summary>
    private void SendData(bool damageMe, int removeHP, int currentHP, ushort callerID, WeaponType fruitType)
    {
        if (!NetworkingUnion.IsOnline)
        {
            return;
        }
        int startIndex = 0;
        NetworkingUnionUltils.ToByte(damageMe).CopyTo(data, startIndex);
        startIndex++;
        NetworkingUnionUltils.ToByte(removeHP).CopyTo(data, startIndex);
        startIndex += 4;
        NetworkingUnionUltils.ToByte(currentHP).CopyTo(data, startIndex);
        startIndex += 4;
        NetworkingUnionUltils.ToByte(callerID).CopyTo(data, startIndex);
        startIndex += 2;
        NetworkingUnionUltils.ToByte((int)fruitType).CopyTo(data, startIndex);
        PlayerManager.SendData(gameAction.damager, data, true);
    }

    public void SetData(string newName, int hp)
    {
        cPlayer.playerData.nickName = newName;
        NameLable.text = newName;
        cPlayer.playerData.hp = hp;
        LineUpdate();
    }

    public void SetLayer(int addLlayer)
    {
        gameObject.layer = startLayer + addLlayer;
    }

    public void Reset()
    {
        // Redraws the bar from the current hp, which death already reset to 100, and reopens the
        // character to hits.
        LineUpdate();
        Active = true;
        cPlayer.GetEffect.Reset();
    }

    public void SetMultiplicateDamage(float val)
    {
        kDamage = val;
    }

    public void ResetMultiplicateDamage()
    {
        kDamage = 1f;
    }

    public void SetBotArmor(int kArm)
    {
        // Must not be zero, because AutoPlayerLogic divides by it.
        kArmor = kArm;
    }

    /// <summary>
    /// Applies a damage result broadcast by the character's owner. Hp is taken from the message
    /// rather than computed, the attacker gets remHp points, and a false flag replays the death and
    /// kill bookkeeping. If the attacker is the local main player, its own kill and wound effects
    /// also play.
    /// </summary>
    public void Action(byte[] data, int startIndex)
    {
        int rI = startIndex;
        bool isActive = NetworkingUnionUltils.ToBool(data, rI);
        rI++;
        int remHp = NetworkingUnionUltils.ToInt(data, rI);
        rI += 4;
        cPlayer.playerData.hp = NetworkingUnionUltils.ToInt(data, rI);
        rI += 4;
        ushort id = NetworkingUnionUltils.ToUshort(data, rI);
        rI += 2;
        WeaponType type = (WeaponType)NetworkingUnionUltils.ToInt(data, rI);
        ActionManager.Add(cPlayer, type);
        cPlayer.GetEffect.Damage(remHp);

        PlayerController target = PlayerManager.GetPlayerFromID(id);
        target.playerData.points += remHp;
        if (!isActive)
        {
            cPlayer.Dead();
            cPlayer.playerData.deads++;
            target.playerData.kills++;
            target.playerData.points += 10;
        }
        if (id == PlayerManager.GET_MAIN_PLAYER_ID)
        {
            if (!isActive)
            {
                PlayerManager.GetMainPlayer.GetEffect.Kill();
            }
            PlayerManager.GetMainPlayer.GetEffect.Wounded();
        }
        LineUpdate();
    }
}
