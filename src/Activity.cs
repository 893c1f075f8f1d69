/*
 * Serializable timed effect: Start zeroes the timer and runs ForwardAction on Target, and Update
 * adds frame time until TimeWork is reached, then runs RebackAction and raises end.
 */
using System;
using UnityEngine;

[Serializable]
public class Activity
{

	public WeaponType FruitType;

    public PlayerControllerEvent ForwardAction;
    public PlayerControllerEvent RebackAction;

    public float TimeWork;
	private float t;
	public PlayerController Target { get; set; }
	
	public void Start()
    {
		t = 0;
        ForwardAction.Invoke(Target);
    }

	public delegate void SimpleVoid(Activity current);
	public event SimpleVoid end;

	public void Update()
	{
		t += Time.deltaTime;
		if (t >= TimeWork)
		{
			RebackAction.Invoke(Target);
            if (end != null)
                end(this);
        }
    }

	/// <summary>
	/// Copies settings only, so the copy has no Target and no end subscribers.
	/// </summary>
	public Activity ClearCopy()
	{
		return new Activity
        {
			TimeWork = this.TimeWork,
            FruitType = this.FruitType,

            ForwardAction = this.ForwardAction,
			RebackAction = this.RebackAction
        };
    }
}
