/*
 * Runs the menu panels as a stack-based history with animated transitions. StateUpdate pushes a
 * block and calls SetBlock, which makes the current block non-interactive and starts a "reback"
 * animation. Update runs tProgress down to 0 on the current block, hides it, swaps in the pending
 * next block, then runs tProgress up to 1 before making that block interactive. BackFromHistory
 * pops the stack to return to the previous block; in a game level with nothing left to pop it
 * loads the menu instead. A single static instance, whose history starts with main, serves the
 * static callers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Menu_Manager : MonoBehaviour
{
    public static Menu_Manager instance;

    [Header("Menu elements")]
    public Block_UI_object main;
    public Block_UI_object results;
    public Block_UI_object loader;
    /// <summary>
    /// Shared 0..1 progress: the outgoing block runs it down and the incoming block starts from
    /// where that ended, at or just below 0.
    /// </summary>
    public float tProgress = 0;
    public Block_UI_object current;
    private Block_UI_object next;
    [Range(0.1f, 10f)]
    public float smthAnimation = 2f;

    /// <summary>
    /// forward animates the current block in, reback animates it out before the swap, and none runs
    /// no animation.
    /// </summary>
    private Action_UI animAction = Action_UI.none;

    private Stack<Block_UI_object> HistoryMenu = new Stack<Block_UI_object>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
            return;
        }
        HistoryMenu.Push(main);
    }

    void Start()
    {
        if (current != null)
        {
            // Start animates a preassigned block in from the current tProgress.
            current.SetActive(true);
            current.work = true;
            animAction = Action_UI.forward;
        }
    }

    void Update()
    {
        if (current != null)
        {
            if (current.work)
            {
                switch (animAction)
                {
                    case Action_UI.forward:
                        if (tProgress < 1)
                        {
                            // With smthAnimation 2 a full transition takes about 0.5 s; Progress
                            // always receives a value clamped to 0..1.
                            tProgress += Time.deltaTime * smthAnimation;
                            current.Progress(Mathf.Clamp01(tProgress));
                        } else
                        {
                            current.work = false;
                            // A block accepts input only after its entry animation has finished.
                            current.Interactive = true;
                        }
                        break;
                    case Action_UI.reback:
                        if (tProgress > 0)
                        {
                            tProgress -= Time.deltaTime * smthAnimation;
                            current.Progress(Mathf.Clamp01(tProgress));
                        } else
                        {
                            current.work = false;
                            current.SetActive(false);
                            // next can be null after HideElements; current then becomes null and
                            // Update stops animating.
                            current = next;
                            if (next != null)
                            {
                                current.SetActive(true);
                                current.work = true;
                                animAction = Action_UI.forward;
                            }
                        }
                        break;
                }
            }
        }
    }

    public static bool BACK_FROM_HISTORY()
    {
        return instance.BackFromHistory();
    }

    public void Back()
    {
        BackFromHistory();
    }

    public bool BackFromHistory()
    {
        bool _event_back = false;
        // The bottom entry is never popped, so with only main in history nothing is popped.
        if (HistoryMenu.Count > 1)
        {
            HistoryMenu.Pop();
            _event_back = true;
        }
        if (HistoryMenu.Count > 0 && _event_back)
        {
            SetBlock(HistoryMenu.Peek());
            return true;
        }
        // Reached only when there is no earlier block to return to.
        if (LoadControl.currentLevel == LoadControl.GameStateLevel.Game)
        {
            LoadControl.StartLoad_Menu();
            if (NetworkingUnion.IsOnline) NetworkingUnion.Instance.LeaveGame();
            return true;
        }
        // False tells the caller that nothing was handled; MenuUniversalController then quits.
        return false;
    }

    public void Exit()
    {
        LoadControl.Quit();
    }

    public void StateUpdate(Block_UI_object _next)
    {
        // Choosing the block already shown does nothing and adds no history.
        if (_next == current) return;
        // A null is pushed too when HideElements calls this.
        HistoryMenu.Push(_next);
        SetBlock(_next);
    }

    private void SetBlock(Block_UI_object _next)
    {
        // After HideElements nothing is shown: the next block stands in for the hidden one, whose
        // return has already ended, so it comes straight in.
        if (current == null) current = _next;
        current.Interactive = false;
        // The swap to next happens once the current block finishes hiding; a second call before
        // that only replaces the target.
        next = _next;
        animAction = Action_UI.reback;
        current.work = true;
    }

    public void HideElements()
    {
        StateUpdate(null);
    }

    public void LoadMenu()
    {
        // Resets the time scale before the menu loads.
        Time.timeScale = 1;
        LoadControl.StartLoad_Menu();
    }

    public void ShowMain()
    {
        if (current == null)
        {
            // With nothing shown, main is animated in directly and nothing is pushed to history.
            current = main;
            current.SetActive(true);
            current.work = true;
            animAction = Action_UI.forward;
        } else
        {
            StateUpdate(main);
        }
    }

    public static void SHOW_LOADING()
    {
        instance.ShowLoading();
    }

    public void ShowLoading()
    {
        StateUpdate(loader);
    }

    public static void SHOW_MAIN()
    {
        instance.ShowMain();
    }

    public static void SHOW_RESULTS()
    {
        instance.ShowResults();
    }

    public void ShowResults()
    {
        StateUpdate(results);
    }

    public void StartGame()
    {
        // Order matters: stop running games, switch to offline, start matchmaking with 4, show the
        // loader, then begin loading the game.
        NetworkingUnion.Instance.KillAllGame();
        UniversalData.networkMode = NetworkMode.Offline;
        NetworkingUnion.Instance.StartMatchMaking(4);
        StateUpdate(loader);
        LoadControl.StartLoad_Game();
    }
}
