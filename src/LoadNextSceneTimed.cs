using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Load next scene if the specified delay
/// </summary>
public class LoadNextSceneTimed : MonoBehaviour
{
    [SerializeField] private float waitTime = 3f;

    private IEnumerator GotoNextScene()
    {
        // Both settings are global, so they persist after the scene changes.
        QualitySettings.antiAliasing = 2;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // waitTime is in scaled seconds, so a time scale of 0 stalls the load.
        yield return new WaitForSeconds(waitTime);
        LoadControl.StartLoad_Menu();
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(GotoNextScene());
    }
}
