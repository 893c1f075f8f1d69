/*
 * Runs a timed d-pad code entry opened by clicking this object. Click starts the fire effect and a
 * ten-second timeout, Update appends one letter per d-pad press, and CheckKey pays 100 money when
 * the buffer matches the key. Either a match or the timeout closes the window and clears the
 * buffer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SecretGeterMoney : MonoBehaviour, VR_UI_interface
{
    public bool Interactive { get; set; }

    private bool reader = false;

    public ParticleSystem fire, moneyUp;

    string key = "UURRDDLL";
    string currentMessage = string.Empty;

    private Coroutine timeOutRoutine;

    public void onHover()
    {

    }

    public void onLeave()
    {

    }

    public void Click()
    {
        // A click while the window is open does nothing, so the timeout is not restarted.
        if (reader== false)
        {
            fire.Play();
            timeOutRoutine = StartCoroutine(timeOut());
            reader = true;
        }

    }
    public void UnClick()
    {

    }

    private void Update()
    {
        if (!reader) return;

        if (OVRInput.GetDown(OVRInput.Button.DpadUp, OVRInput.Controller.Active))
        {
            currentMessage += "U";
            CheckKey();
        }
        if (OVRInput.GetDown(OVRInput.Button.DpadRight, OVRInput.Controller.Active))
        {
            currentMessage += "R";
            CheckKey();
        }
        if (OVRInput.GetDown(OVRInput.Button.DpadDown, OVRInput.Controller.Active))
        {
            currentMessage += "D";
            CheckKey();
        }
        if (OVRInput.GetDown(OVRInput.Button.DpadLeft, OVRInput.Controller.Active))
        {
            currentMessage += "L";
            CheckKey();
        }
    }

    void CheckKey()
    {
        // The whole buffer is compared with the key, and it is cleared only on a match or at
        // timeout.
        if(currentMessage == key)
        {
            UniversalData.AddMoney(100);
            if (timeOutRoutine != null) StopCoroutine(timeOutRoutine);
            reader = false;
            currentMessage = string.Empty;
            fire.Stop();
            moneyUp.Play();
            // The balance labels are refreshed after the money is added.
            UserAccaunt.fillLable();
            StoreManager.UpdateTotalText();
        }
    }

    IEnumerator timeOut()
    {
        yield return new WaitForSeconds(10);
        reader = false;
        currentMessage = string.Empty;
        fire.Stop();
    }
}
