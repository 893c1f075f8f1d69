/*
 * Runs timed player effects: callers pass a player and weapon type to the static Add, which
 * restarts that player's running effect of the type or clones one from the actions templates.
 * Update ticks every running effect, and each one removes itself through its end event. The
 * Methods region holds handlers that effect events can point to, each applying or undoing a change
 * on a player's gun, movement speed or HUD damage.
 */
using System.Collections.Generic;
using UnityEngine;

// На сцене находятся бафы, которые берут из этого класса свою работу
public class ActionManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; Add reads it, so an ActionManager must have awoken before Add is called.
    /// </summary>
    private static ActionManager localAM;

    public Activity[] actions;

    private List<Activity> curentEffect = new List<Activity>();
    
	void Awake()
    {
        localAM = this;
    }

    void Update()
    {
        if (curentEffect.Count > 0)
        {
           ActionHelper.Update(curentEffect);
        }
    }

    public static void Add(PlayerController curentPlayer, WeaponType FruitType)
    {
        Activity activ = ActionHelper.GetThis(localAM.curentEffect, curentPlayer, FruitType);
        // Only a new effect gets a target, an end subscription and a list entry; an existing one
        // is just restarted, which resets its timer and runs ForwardAction again.
        if(activ == null)
        {
            activ = ActionHelper.CopyFromType(localAM.actions, FruitType);
            if (activ == null) return;
            
            activ.Target = curentPlayer;
			activ.end += localAM.CallAction_end;
			
            localAM.curentEffect.Add(activ); 
        }
        activ.Start();
    }
    private void CallAction_end(Activity current)
    {
        curentEffect.Remove(current);
    }
    #region Methods

    public void SpeedFireDown_X2( PlayerController cPlayer )
    {
        cPlayer.GetGUN.SpeedDown_X2();
    }

    public void SpeedFireReset( PlayerController cPlayer )
    {
        cPlayer.GetGUN.ResetSpeed();
    }

    public void SpeedMoveDown_X2(PlayerController cPlayer )
    {
        cPlayer.SpeedDown_X2();
    }
    public void SpeedMoveReset( PlayerController cPlayer )
    {
        cPlayer.ResetSpeed();
    }



    public void SetErrorFire_05( PlayerController cPlayer )
    {
        cPlayer.GetGUN.AddErrorFire(0.8f);
    }

    public void ResetErrorFire( PlayerController cPlayer )
    {
        cPlayer.GetGUN.ResetError();
    }


    public void MultiplicateDamage_15(PlayerController cPlayer)
    {
        cPlayer.GetHUD.SetMultiplicateDamage(1.5f);
    }
    public void ResetMultiplicateDamage(PlayerController cPlayer)
    {
        cPlayer.GetHUD.ResetMultiplicateDamage();
    }

    #endregion
}
