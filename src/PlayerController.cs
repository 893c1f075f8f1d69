/*
 * Abstract base for a player. While active, each frame calls the overridable CONTROL hook, where
 * subclasses move the car sideways with Move and recentre it with MoveToZero. It holds the HUD,
 * gun and effects. Reset, Off, Dead and Life switch these between playing and stopped states. The
 * ID is generated lazily on first read if none was set.
 */
using nuitrack;
using UnityEngine;

public abstract class PlayerController : BaseObject 
{
	[Header("GENERAL")]
	public ushort currentID;
    public HUD hud;
    public Gun gun;
    public HUD_Effects effect;

	[Header("BODY")]
	public Transform torso;

	[Header("CAR")]
	public Vector3 minH;
	public Vector3 maxH;
	public Transform car;

	[Header("Data for game")]
	public SimplePlayersData playerData;
	public int myQ;

    protected bool active = true;
    public bool Active
    {
        get
        {
            return active;
        }
    }

    /// <summary>
    /// Generate UserID
    /// </summary>
    void GenerateID()
    {
        // Zero means no ID yet. Random.Range with ints excludes the upper bound, so a generated
        // value lies between 1 and 0xFFFE and is never zero again.
        if (currentID == 0)
        {
            currentID = (ushort)UnityEngine.Random.Range(1, 0xFFFF);
        }
    }

	[Range(0.5f,4)]
	public float speedCar = 1;

    void Update()
    {
        if (active)
        {
            CONTROL();
        }
    }

    public virtual void CONTROL()
    {

    }

    protected void Move(float H)
    {
        // Shifts along local x by H times speedCar units per second, independent of frame rate;
        // for example, H = 1 and speedCar = 2 move the car 2 units each second.
        car.localPosition += Vector3.right * H * Time.deltaTime * speedCar;
    }
    /// <summary>
    /// For action on return back
    /// </summary>
    protected void MoveToZero()
    {
        // Subtracting the current x brings x to zero while y and z stay unchanged.
        car.localPosition += Vector3.left * car.localPosition.x;
    }

	/// <summary>
	/// Generating and get ID for instance
	/// </summary>
    public ushort ID
    {
        get
        {
            GenerateID();
            return currentID;
        }
        set
        {
            currentID = value;
        }
    }

    /// <summary>
    /// Object InputData
    /// </summary>
    /// <param name="act">Action</param>
    /// <param name="data">Data.</param>
    /// <param name="startIndex">StartIndex.</param>
    public virtual void Action(gameAction act, byte[] data, int startIndex)
    {

    }

    public HUD GetHUD
    {
        get
        {
            return hud;
        }
    }

    public Gun GetGUN
    {
        get
        {
            return gun;
        }
    }

    public HUD_Effects GetEffect
    {
        get
        {
            return effect;
        }
    }

    /// <summary>
    /// Reset data for replay game
    /// </summary>
    public void Reset()
    {
        playerData.Reset();
        hud.Reset();
        effect.gameObject.SetActive(true);
        gun.Active = true;
    }

    /// <summary>
    /// Turn objects off
    /// </summary>
    public void Off()
    {
        effect.gameObject.SetActive(false);
        gun.Active = false;
    }

    public void Respaune()
    {
        MoveToZero();
    }

    public virtual void Dead()
    {
        GetEffect.Dead();
        gun.Active = false;
    }

    public virtual void Life()
    {
        gun.Active = true;
        hud.Reset();
    }
}
