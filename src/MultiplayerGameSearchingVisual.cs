using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu screen for LAN and online opponent search. Each start method is a toggle: the first call
/// starts a search and the next call cancels it.
/// </summary>
public class MultiplayerGameSearchingVisual : MonoBehaviour
{
    [Header("BackButton")]
    public ButtonVR BackButton;

    [Header("LANGameUI")]

    /// <summary>
    /// Connect to Lan game
    /// </summary>
    public ButtonVR LanButton;
    /// <summary>
    /// Cancel match making for LAN game
    /// </summary>
    public ButtonVR CancelLAN;
    /// <summary>
    /// Text cs, label like "Looking for Server"
    /// </summary>
    public Text lookingServer;
    /// <summary>
    /// Text cs, label like "Waiting for client"
    /// </summary>
    public Text waitingClient;

    [Header("MatchMakingGameUI")]

    /// <summary>
    /// Connect to Internet game, mach making
    /// </summary>
    public ButtonVR NetButton;
    /// <summary>
    /// Cancel match making
    /// </summary>
    public ButtonVR CancelNet;

    /// <summary>
    /// Seach time label for local game
    /// </summary>
    public Text timerVisualLocal;
    /// <summary>
    /// Seach time for internet game
    /// </summary>
    public Text timerVisualNet;

    // Class for local network service and discovery
    private SocketsDiscovery sd;

    //check for Update class
    private bool searchStarted;

    //clock type
    private bool searchLocal;

    //for saving local text
    string translatedPartOfTimer = string.Empty;

    void Start()
    {
        sd = FindObjectOfType<SocketsDiscovery>();
        // Called before the handlers below are subscribed, so nothing it raises reaches this
        // screen.
        NetworkingUnion.Instance.KillAllGame();
        // Each subscription here is removed in OnDestroy; keep the two lists in step.
        NetworkingUnion.Instance.onUserJoinRoom += MoveToOnlineScene;
        NetworkingUnion.Instance.onTimeSearchUpdate += Instance_onTimeSearchUpdate;
        NetworkingUnion.Instance.onLoadOflineScene += MoveToOnline;
    }

    private void Instance_onTimeSearchUpdate(int timeSeconds)
    {
        if (searchLocal)
        {
            // A SocketsDiscovery must exist in the scene when Start runs, or sd is null here. Once
            // elapsed seconds pass sd.SearchTime, the label switches from looking for a server to
            // waiting for a client.
            if (timeSeconds > sd.SearchTime)
            {
                lookingServer.gameObject.SetActive(false);
                waitingClient.gameObject.SetActive(true);
            }
            // Minutes and zero-padded seconds, for example 125 seconds shows "2:05".
            timerVisualLocal.text = String.Format("{0}:{1:00}", timeSeconds / 60, timeSeconds % 60);
        }
        else
        {
            // translatedPartOfTimer stays empty until StartMultiplayerMatch fills it.
            timerVisualNet.text = String.Format("{0}:{1:00}", timeSeconds / 60, timeSeconds % 60)+" "+translatedPartOfTimer;
        }
    }

    /// <summary>
    /// Kill Event
    /// </summary>
    void OnDestroy()
    {
        NetworkingUnion.Instance.onUserJoinRoom -= MoveToOnlineScene;
        NetworkingUnion.Instance.onTimeSearchUpdate -= Instance_onTimeSearchUpdate;
        NetworkingUnion.Instance.onLoadOflineScene -= MoveToOnline;
    }

    /// <summary>
    /// Start LAN searching
    /// </summary>
    public void StartLocalMatch()
    {
        // Set before branching, so ticks go to the LAN label even while cancelling.
        searchLocal = true;
        // searchStarted is shared by both modes. The other mode's button is locked during a
        // search, so only this mode's button reaches the cancel branch.
        if (searchStarted)
        {
            NetButton.Locked = false;
            BackButton.Locked = false;

            LanButton.gameObject.SetActive(true);
            searchStarted = false;
            CancelLAN.gameObject.SetActive(false);
            NetworkingUnion.Instance.KillAllGame();
        }
        else
        {
            // lock buttons to safe restart from net
            NetButton.Locked = true;
            BackButton.Locked = true;

            LanButton.gameObject.SetActive(false);
            CancelLAN.gameObject.SetActive(true);
            lookingServer.gameObject.SetActive(true);
            waitingClient.gameObject.SetActive(false);
            searchStarted = true;
            NetworkingUnion.Instance.StartLocalGame();
        }
    }

    /// <summary>
    /// Start searching opponent in Net
    /// </summary>
    public void StartMultiplayerMatch()
    {
        searchLocal = false;
        if (searchStarted)
        {
            searchStarted = false;
            CancelNet.gameObject.SetActive(false);
            NetButton.gameObject.SetActive(true);
            BackButton.Locked = false;
            LanButton.Locked = false;
			NetworkingUnion.Instance.CancelSearch();
		}
        else
        {
            // Translated once per search rather than on every tick.
            translatedPartOfTimer = Universal.Translate("WaitingTimerText");
            try
            {
                // Set first, so the retry call in the catch takes the cancel branch and restores
                // the buttons.
                searchStarted = true;
                CancelNet.gameObject.SetActive(true);
                NetButton.gameObject.SetActive(false);
                BackButton.Locked = true;
                LanButton.Locked = true;
                NetworkingUnion.Instance.StartMatchMaking(4);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
                StartMultiplayerMatch();
            }
        }
    }

    /// <summary>
    /// Callback - if player find opponent
    /// </summary>
    void MoveToOnlineScene()
    {
        // Ignored once LoadControl reports the Game scene as current.
        if (LoadControl.currentLevel != LoadControl.GameStateLevel.Game)
        {
            UniversalData.networkMode = NetworkMode.Online;
            Menu_Manager.SHOW_LOADING();

            UniversalAnalytics.PlayWhithOpponent();
            LoadControl.StartLoad_Game();
        }
    }

    /// <summary>
    /// Callback - if local clock is end
    /// </summary>
    void MoveToOnline()
    {
        if (LoadControl.currentLevel != LoadControl.GameStateLevel.Game)
        {
            // When the local clock ends, the game loads against a random bot in OfflineSerch mode.
            UniversalData.CurrentBot = Bots.GetRandBot;
            UniversalData.networkMode = NetworkMode.OfflineSerch;
            LoadControl.StartLoad_Game();
        }
    }
}
