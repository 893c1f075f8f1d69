/*
 * Drives the opponent search screen. Outside Offline mode, Awake shows the finder, listens for a
 * player joining, and shows either the LAN cancel button or the NET one with translated waiting
 * text. In Offline mode it instead listens for client disconnects, which send the player back to
 * the menu. In every mode it shows the current search time at once and follows timer updates.
 * OnDestroy removes each subscription behind the same checks.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisualizationSeachOpponent : MonoBehaviour 
{
    public GameObject finderOpponent;
    [Header("LAN")]
    public GameObject CancelButtonLAN;
    public Text timerLAN;

    [Header("NET")]
    public GameObject CancelButtonNET;
    public Text timerNET;

    /// <summary>
    /// True while the join handler is still subscribed, so OnDestroy removes it only when the join
    /// callback has not already done so.
    /// </summary>
    bool needReEvent = false;
    bool block = false;

    private string translatedPartOfTimer = string.Empty;

    public float timerMM = 20;

    void Awake()
    {
        if (UniversalData.networkMode != NetworkMode.Offline)
        {
            NetworkingUnion.Instance.onUserJoinRoom += Instance_onUserJoinRoom;
            needReEvent = true;
            finderOpponent.SetActive(true);
            if (NetworkingUnion.IsLocal)
            {
                CancelButtonLAN.SetActive(true);
            }
            else
            {
                translatedPartOfTimer = Universal.Translate("WaitingTimerText");
                timerNET.text = translatedPartOfTimer;
                CancelButtonNET.SetActive(true);
            }
        }
        else
        {
            NetworkingUnion.Instance.onClientDisconnect += FinalScoreByLeaving;
        }
        TimeUpdate(NetworkingUnion.Instance.GetCurrentSeconds);
        NetworkingUnion.Instance.onTimeSearchUpdate += TimeUpdate;
    }

    private void Instance_onUserJoinRoom()
    {
        needReEvent = false;
        NetworkingUnion.Instance.onUserJoinRoom -= Instance_onUserJoinRoom;
        UniversalData.networkMode = NetworkMode.Online; // fix some racing
        UniversalAnalytics.PlayWhithOpponent();
        LoadControl.StartLoad_GameForever();
    }

    void OnDestroy()
    {
        if (needReEvent)
        {
            NetworkingUnion.Instance.onUserJoinRoom -= Instance_onUserJoinRoom;
        }
        if (UniversalData.networkMode == NetworkMode.Offline)
        {
            NetworkingUnion.Instance.onClientDisconnect -= FinalScoreByLeaving;
        }
        NetworkingUnion.Instance.onTimeSearchUpdate -= TimeUpdate;
    }

    /// <summary>
    /// Event if client ping time is up (preoverride)
    /// </summary>
    /// <param name="userID">UserID</param>
    void FinalScoreByLeaving(string userID)
    {
        // The block flag makes repeated disconnect events start the menu load and leave the game
        // only once.
        if (block)
            return;
        block = true;
        LoadControl.StartLoad_Menu();
        NetworkingUnion.Instance.LeaveGame();
    }

    /// <summary>
    /// For cancel button, call event from it, close finder screen
    /// </summary>
    public void CancelSearch()
    {
        finderOpponent.SetActive(false);
        NetworkingUnion.Instance.KillAllGame();
        NetworkingUnion.Instance.CancelSearch();
        // Only in OfflineSerch mode does cancelling also step back through the menu history.
        if (UniversalData.networkMode == NetworkMode.OfflineSerch)
        {
            Menu_Manager.BACK_FROM_HISTORY();
        }
    }

    private void TimeUpdate(int timeSeconds)
    {
        if (NetworkingUnion.IsLocal)
        {
            // Minutes, then seconds padded to two digits; for example, 125 seconds shows as 2:05.
            // The NET text appends the translated suffix, which is set only on the non-local
            // branch of Awake and stays empty otherwise.
            timerLAN.text = string.Format("{0}:{1:00}", timeSeconds / 60, timeSeconds % 60);
        }
        else
        {
            timerNET.text = string.Format("{0}:{1:00}", timeSeconds / 60, timeSeconds % 60) + " " + translatedPartOfTimer;
        }
    }
}
