/*
 * Drives a character's two throwing hands. Start uses the mode to pick weapon definitions and a
 * per-frame control routine: the local player reads input, an offline bot fires from a
 * self-rescheduling random-timer coroutine, and an online network copy only replays messages
 * through Action. A throw has two stages: input or the bot sets an animator trigger and sends a
 * pre-fire message, then LeftFire or RightFire raycasts along the shared ray and launches the held
 * projectile. UpdateGun spawns a replacement once that hand's HandGun timer has reloaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnionUltils;

public class Gun : BaseObject
{
    /// <summary>
    /// The per-frame routine chosen in Start. When it is null, Update does nothing, as for a
    /// network copy.
    /// </summary>
    private delegate void ControlGun();

    //---CONTROL---
    public ControlMODE mode;
    public PlayerController cPlayer;

    //---MOTION---
    [Header("MOTION")]
    public Animator ani;
    public Transform leftSpunePosition;
    public Transform rightSpunePosition;
    /// <summary>
    /// Holds the projectile currently sitting in each hand. Fire sets it to null after launch, and
    /// UpdateGun spawns a replacement when that hand's reload completes.
    /// </summary>
    BulletControll leftWeapon;
    BulletControll rightWeapon;
    /// <summary>
    /// Weapon definitions for each hand, supplying animation speed, model and reload time.
    /// </summary>
    WeaponItem leftUserWeapon;
    WeaponItem righUsertWeapon;
    /// <summary>
    /// Per-hand reload timers. Reading CanFire both checks a timer and restarts it.
    /// </summary>
    HandGun rightHand;
    HandGun leftHand;
    ControlGun control;

    //---ENEMY---
    [Header("ENEMY")]
    public float errorFire = 1f;
    public Transform head;
    public float minTimeReload = 1f;
    public float maxTimeReload = 2f;
    /// <summary>
    /// Aim ray shared by the control routines and Fire. The player routine refreshes it every frame
    /// from the look ray, and the bot sets it just before triggering; Fire uses whichever value was
    /// set last.
    /// </summary>
    Ray ray;
    public AudioSource sourceSound;

    //---MYERROR FIRE---
    private bool addError = false;
    private float AddVal = 0;

    //---GENERAL---
    [Range(0, 31)]
    public int startLayer = 10;

    [Header("GENERAL")]
    bool active = true;
    public bool Active
    {
        get { return active; }
        // In AUTO_ENEMY mode any assignment, true or false, starts a ReloadEnemyFire loop after a
        // random delay between minTimeReload and maxTimeReload.
        set
        {
            active = value;
            if (mode == ControlMODE.AUTO_ENEMY)
            {
                StartCoroutine(ReloadEnemyFire(Random.Range(minTimeReload, maxTimeReload)));
            }
        }
    }

    void Start()
    {
        // Only PLAYER and AUTO_ENEMY are handled here. Online, a bot becomes a network copy with
        // no control routine and no fire loop, and its shots arrive through Action.
        switch (mode)
        {
            case ControlMODE.PLAYER:
                leftUserWeapon = WeaponsAsset.Collection[(int)UniversalData.LeftWeapon];
                righUsertWeapon = WeaponsAsset.Collection[(int)UniversalData.RightWeapon];
                control = MYControl;
                break;
            case ControlMODE.AUTO_ENEMY:
                if (NetworkingUnion.IsOnline)
                {
                    mode = ControlMODE.AUTO_NET_ENEMY;
                }
                else
                {
                    leftUserWeapon = UniversalData.CurrentBot.GetRandFruit();
                    righUsertWeapon = UniversalData.CurrentBot.GetRandFruit();
                    control = EnemyControl;
                    // With int arguments Random.Range uses the int overload, whose upper bound is
                    // exclusive, so the first bot shot is always scheduled after exactly 2
                    // seconds.
                    StartCoroutine(ReloadEnemyFire(Random.Range(2, 3)));
                }
                break;
        }
        // INC_Ani spawns the first projectiles and INC_Reloader builds the timers, and both read
        // the weapon definitions chosen above.
        INC_Ani();
        INC_Reloader();
    }

    void Update()
    {
        if (control != null && active)
        {
            control();
        }
    }

    private void INC_Ani()
    {
        // Animation speed scales linearly with the weapon's kVelocity. A kVelocity of 12 plays the
        // throw at normal speed, and 6 plays it at half speed.
        ani.SetFloat("RightSpeed", righUsertWeapon.kVelocity / 12f);
        ani.SetFloat("LeftSpeed", leftUserWeapon.kVelocity / 12f);
        // Replaces the held-projectile references with fresh instances parented to the hand
        // points.
        leftWeapon = Spauner(leftSpunePosition, leftUserWeapon.Model);
        rightWeapon = Spauner(rightSpunePosition, righUsertWeapon.Model);
    }

    private void INC_Reloader()
    {
        rightHand = new HandGun();
        leftHand = new HandGun();
        // Setting Reload also sets the elapsed time to the full reload, so both hands start ready
        // to fire.
        rightHand.Reload = righUsertWeapon.ReloadTime;
        leftHand.Reload = leftUserWeapon.ReloadTime;
    }

    void EnemyControl()
    {
        UpdateGun();
    }

    void MYControl()
    {
        UpdateGun();
        // The ray is refreshed before the buttons are checked, so a throw triggered this frame
        // aims along this frame's look ray.
        ray = MenuUniversalController.GetLookRay;
        if (MenuUniversalController.FIRE_ALT)
        {
            // CanFire is read only when the button is pressed, because a true result resets the
            // timer.
            if (leftHand.CanFire)
            {
                ani.SetTrigger("LeftFire");
                // Negative codes mark an animation-only pre-fire message: -1 for left and -2 for
                // right.
                SetPreFire(-1);
            }
        }
        if (MenuUniversalController.FIRE_MAIN)
        {
            if (rightHand.CanFire)
            {
                ani.SetTrigger("RightFire");
                SetPreFire(-2);
            }
        }
    }

    private void SetPreFire(int val)
    {
        if (!NetworkingUnion.IsOnline)
        {
            return;
        }
        // The 4-byte payload holds only the hand code.
        byte[] data = new byte[4];
        NetworkingUnionUltils.ToByte(val).CopyTo(data, 0);
        PlayerManager.SendData(gameAction.gunControl, data, false);
    }

    private void SetFire(int hand, BulletControll currentBullet)
    {
        if (!NetworkingUnion.IsOnline)
        {
            return;
        }
        // The payload is the 4-byte hand code (1 for left, 2 for right), then the launch position
        // and velocity as three floats each. Action reads these fields in the same order.
        byte[] data = new byte[4 + Universal.FLOAT_SIZE_x3 * 2];
        int startIndex = 0;
        NetworkingUnionUltils.ToByte(hand).CopyTo(data, 0);
        startIndex += 4;
        NetworkingUnionUltils.ToByte(currentBullet.Position).CopyTo(data, startIndex);
        startIndex += Universal.FLOAT_SIZE_x3;
        NetworkingUnionUltils.ToByte(currentBullet.Velocity).CopyTo(data, startIndex);
        startIndex += Universal.FLOAT_SIZE_x3;
        PlayerManager.SendData(gameAction.gunControl, data, false);
    }

    /// <summary>
    /// Advances both timers and respawns a projectile in any hand that is reloaded and empty. The
    /// reload check keeps a hand empty after a throw until its reload time has passed.
    /// </summary>
    private void UpdateGun()
    {
        rightHand.Update();
        leftHand.Update();

        if (rightHand.Reloaded)
        {
            if (rightWeapon == null)
                rightWeapon = Spauner(rightSpunePosition, righUsertWeapon.Model);
        }

        if (leftHand.Reloaded)
        {
            if (leftWeapon == null)
                leftWeapon = Spauner(leftSpunePosition, leftUserWeapon.Model);
        }
    }

    /// <summary>
    /// Sets weapons by table index. Re-running INC_Ani updates the animation speeds and spawns
    /// models for the new weapons.
    /// </summary>
    public void SetGunParams(int idLFH, int idRFH)
    {
        leftUserWeapon = WeaponsAsset.Collection[idLFH];
        righUsertWeapon = WeaponsAsset.Collection[idRFH];
        INC_Ani();
    }

    /// <summary>
    /// Bot fire loop. After the delay, if the main player is active, it aims at them with random
    /// error and rolls t. Below 0.3 it tries both hands; from 0.3 to 0.7 it tries one hand chosen
    /// by a coin flip (for example t = 0.5 fires one hand); otherwise it holds fire. It reschedules
    /// itself whatever the outcome.
    /// </summary>
    IEnumerator ReloadEnemyFire(float timeR)
    {
        yield return new WaitForSeconds(timeR);
        if (PlayerManager.GetMainPlayer.Active)
        {
            // The ray aims from the head toward the main player's transform. The aim point is
            // shifted by up to ±errorFire on x and y, plus any extra spread; errorFire 1 moves it
            // at most 1 unit each way.
            ray = new Ray(head.position, PlayerManager.getMainTransform.position - head.position + GetErrorPoint(errorFire) + GetAddError());
            float t = Random.Range(0f, 1f);
            if (t < 0.3f)
            {
                if (rightHand.CanFire)
                {
                    ani.SetTrigger("RightFire");
                }
                if (leftHand.CanFire)
                {
                    ani.SetTrigger("LeftFire");
                }
            }
            else if (t < 0.7f)
            {
                float t2 = UnityEngine.Random.Range(0f, 1f);
                if (t2 < 0.5f)
                {
                    if (rightHand.CanFire)
                    {
                        ani.SetTrigger("RightFire");
                    }
                }
                else
                {
                    if (leftHand.CanFire)
                    {
                        ani.SetTrigger("LeftFire");
                    }
                }
            }
        }

        StartCoroutine(ReloadEnemyFire(Random.Range(minTimeReload, maxTimeReload)));
    }

    public void LeftFire()
    {
        // A network copy ignores animation-driven throws, because its projectiles are created by
        // Action from the owner's message instead.
        if (mode != ControlMODE.AUTO_NET_ENEMY)
            Fire(ref leftWeapon, 1);
    }

    public void RightFire()
    {
        if (mode != ControlMODE.AUTO_NET_ENEMY)
            Fire(ref rightWeapon, 2);
    }

    /// <summary>
    /// Launches only if the ray hits something within 15 units. Otherwise the projectile stays in
    /// the hand and can be thrown on a later trigger.
    /// </summary>
    void Fire(ref BulletControll currentFruit, int hand)
    {
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 15f))
        {
            // Unparenting frees the projectile from the hand. Because the parameter is passed by
            // ref, the null assignment below clears the caller's hand field, so UpdateGun will
            // respawn it.
            currentFruit.transform.parent = null;
            currentFruit.Speed = speedKoef;
            Vector3 target = hit.point + GetAddError();
            Vector3 currentVelocity = currentFruit.CalculateVelocity(target);
            currentFruit.NativeFire(currentVelocity);
            SetFire(hand, currentFruit);
            // The thrown object is destroyed 5 seconds later, whether or not it hits anything.
            Destroy(currentFruit.gameObject, 5f);
            currentFruit = null;
            sourceSound.PlayOneShot(SoundEffectManager.GET_RAND_FIRE);
        }
    }

    /// <summary>
    /// The layer startLayer + myQ and currentID tag the projectile with its owner, and HUD compares
    /// currentID to ignore self-hits.
    /// </summary>
    BulletControll Spauner(Transform PositiotSpaune, GameObject model)
    {
        BulletControll res = Instantiate(model, PositiotSpaune).GetComponent<BulletControll>();
        res.gameObject.layer = startLayer + cPlayer.myQ;
        res.transform.localPosition = Vector3.zero;
        res.transform.localRotation = Universal.q0;
        res.currentID = cPlayer.ID;
        return res;
    }

    /// <summary>
    /// Recreates a remote throw at the sent position with the sent velocity, tagging the owner the
    /// same way Spauner does.
    /// </summary>
    void FIRE(Vector3 startPosistion, Vector3 currentVelocity, GameObject model)
    {
        BulletControll currentFruit = Instantiate(model, startPosistion, Quaternion.identity).GetComponent<BulletControll>();
        currentFruit.currentID = cPlayer.ID;
        currentFruit.Speed = speedKoef;
        currentFruit.gameObject.layer = startLayer + cPlayer.myQ;
        currentFruit.NativeFire(currentVelocity);
    }

    /// <summary>
    /// Decodes gunControl messages. A negative first int replays the throw animation: -1 for left,
    /// any other negative value for right. A non-negative value spawns a projectile from the
    /// position and velocity that follow, left for 1 and right for anything else.
    /// </summary>
    public void Action(byte[] data, int startIndex)
    {
        int val = NetworkingUnionUltils.ToInt(data, startIndex);
        if (val < 0)
        {
            if (val == -1)
                ani.SetTrigger("LeftFire");
            else
                ani.SetTrigger("RightFire");
        }
        else
        {
            startIndex += 4;
            Vector3 pos = NetworkingUnionUltils.ToVector(data, startIndex);
            startIndex += Universal.FLOAT_SIZE_x3;
            Vector3 speed = NetworkingUnionUltils.ToVector(data, startIndex);
            if (val == 1)
            {
                FIRE(pos, speed, leftUserWeapon.Model);
            }
            else
            {
                FIRE(pos, speed, righUsertWeapon.Model);
            }
        }
    }

    public void AddErrorFire(float abs_val)
    {
        addError = true;
        AddVal = abs_val;
    }

    public void ResetError()
    {
        addError = false;
        AddVal = 0;
    }

    private Vector3 GetErrorPoint(float abs_delta)
    {
        return new Vector3(Random.Range(-abs_delta, abs_delta), Random.Range(-abs_delta, abs_delta), 0f);
    }

    /// <summary>
    /// Pushes each axis away from zero. The value is drawn in ±AddVal/2 and then moved outward by
    /// AddVal/2, so its magnitude lands between AddVal/2 and AddVal. For example, with AddVal 2, a
    /// draw of 0.3 becomes 1.3 and a draw of -0.3 becomes -1.3; exactly 0 goes negative.
    /// </summary>
    private Vector3 GetAddError()
    {
        if (addError)
        {
            Vector3 res = new Vector3(UnityEngine.Random.Range(-AddVal * 0.5f, AddVal * 0.5f), UnityEngine.Random.Range(-AddVal * 0.5f, AddVal * 0.5f), 0f);
            if (res.x > 0)
            {
                res.x += AddVal * 0.5f;
            }
            else
            {
                res.x -= AddVal * 0.5f;
            }
            if (res.y > 0)
            {
                res.y += AddVal * 0.5f;
            }
            else
            {
                res.y -= AddVal * 0.5f;
            }
            return res;
        }
        return Vector3.zero;
    }
}

/// <summary>
/// Reload timer for one hand. Update counts t up toward TimeReload, and stops adding once t passes
/// it, so t settles just above TimeReload. Reloaded reports that the count is complete, and CanFire
/// returns true only when it is complete, then restarts the count.
/// </summary>
public class HandGun
{
    private float t = 0F;
    private float TimeReload = 1f;

    public float Reload
    {
        get
        {
            return TimeReload;
        }

        set
        {
            t = value;
            TimeReload = value;
        }
    }

    public bool Reloaded
    {
        get { return t >= TimeReload; }
    }

    public float Progress
    {
        // Progress is the elapsed share of the reload; for example, a reload of 2 with t = 0.5
        // gives 0.25.
        get{ return t / TimeReload; }
    }

    /// <summary>
    /// This getter has a side effect: each true result sets t back to 0, so read it only when a
    /// throw is really going to happen.
    /// </summary>
    public bool CanFire
    {
        get
        {
            if (t < TimeReload)
                return false;
            else
            {
                t = 0f;
                return true;
            }
        }
    }

    public void Update()
    {
        if (t <= TimeReload)
            t += Time.deltaTime;
    }
}
