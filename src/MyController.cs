/*
 * Handles the local player's movement and aim. CONTROL moves the character along x from horizontal
 * input, staying within minH and maxH, and pitches the torso from the controller or the head
 * rotation. When online, a self-restarting coroutine sends the position and rotations every
 * timeOutSender seconds. Dead and Life toggle the active flag after the base handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnionUltils;

public class MyController : PlayerController
{
    WaitForSeconds timeOutWait;

    private float H;
    [Range(0.01f, 0.99f)]
    public float deltaZero = 0.1f;
    [Header("MyController area")]
    public float timeOutSender = 0.05f;

    /// <summary>
    /// Fixed buffer reused by every send, filled in the order x position, torso rotation, head
    /// rotation.
    /// </summary>
    private byte[] sendData = new byte[28];
    public AudioSource moveSound;

    void Start()
    {
        if (NetworkingUnion.IsOnline)
        {
            timeOutWait = new WaitForSeconds(timeOutSender);
            StartCoroutine(Sender());
        }
    }

    /// <summary>
    /// Each wait ends by starting a new coroutine, so sends continue for the object's lifetime
    /// regardless of the active flag.
    /// </summary>
    IEnumerator Sender()
    {
        yield return timeOutWait;
        SendData();
        StartCoroutine(Sender());
    }

    private void SendData()
    {
        int startIndex = 0;

        NetworkingUnionUltils.ToByte(car.localPosition.x).CopyTo(sendData, startIndex);
        startIndex += 4;
        NetworkingUnionUltils.ToByte(torso.localRotation).CopyTo(sendData, startIndex);
        startIndex += Universal.FLOAT_SIZE_x3;
        NetworkingUnionUltils.ToByte(CamPlatformManager.getRatatedHead.localRotation).CopyTo(sendData, startIndex);
        PlayerManager.SendData(gameAction.playerControl, sendData, false);
    }

    public override void CONTROL()
    {
        // Input inside the dead zone ±deltaZero is ignored, and a reached limit blocks only its
        // own direction: at x = maxH.x, an input of -0.5 still moves left. Sound volume grows with
        // |H| and is full at 0.5.
        H = MenuUniversalController.HORIZONTAL * speedKoef;
        moveSound.volume = Mathf.Clamp01(Mathf.Abs(H*2f));
        //  CONTROLLER

        if (H < -deltaZero && car.localPosition.x > minH.x || 
            H > deltaZero && car.localPosition.x < maxH.x)
        {
            Move(H);
        }
        float t;
        // In controller mode the angle comes from the controller's yaw, otherwise from the head's
        // yaw. Either way it is negated and applied as the torso's x rotation.
        t = MenuUniversalController.ControllerMode ?
               MenuUniversalController.Controller.eulerAngles.y :
               CamPlatformManager.getRatatedHead.localRotation.eulerAngles.y;

        torso.localRotation = Quaternion.Euler(-t, 0, 0);
    }

    public override void Dead()
    {
        base.Dead();//Деактивируем что бы не работать
        active = false;
    }

    public override void Life()
    {
        base.Life();
        active = true;
    }
}
