/*
 * Shows the menu once T-pose calibration finishes, or at once when no sensor is used or the menu
 * was loaded before. Start subscribes to the calibration events only with a sensor, and OnDestroy
 * unsubscribes under the same check.
 */
using UnityEngine;

public class StudedTPOSActivator : MonoBehaviour {

    public GameObject Colibrator;
    public GameObject MenuObj;

    public GameObject SafeGrid;

	// Use this for initialization
	void Start () {
        if (UniversalSettings.Sensor) 
        {
            SafeGrid.SetActive(true);
            TPoseCalibration.Complate += ComplateCollebration;
            TPoseCalibration.onStart += StartCallibration;

            // On the Awake level it returns before MenuLoaded is set.
            if (LoadControl.currentLevel == LoadControl.GameStateLevel.Awake) return;

            if (LoadControl.MenuLoaded)
            {
                // short menu load
                ComplateCollebration();
            }
            else
            {
                // First menu load with a sensor: show the calibrator and hide the target until
                // calibration completes.
                Colibrator.SetActive(true);
                MenuUniversalController.HideTarget();
            }
        }
        else ComplateCollebration();
        LoadControl.MenuLoaded = true;
    }

    [ContextMenu("ComplateCollebration")]
    public void ComplateCollebration()
    {
        if (LoadControl.currentLevel == LoadControl.GameStateLevel.Awake) return;

        MenuObj.SetActive(true);
        MenuUniversalController.ShowTarget();

    }

    public void StartCallibration()
    {
        Colibrator.SetActive(true);
    }

    private void OnDestroy()
    {
        if (UniversalSettings.Sensor) 
        { 
            TPoseCalibration.onStart -= StartCallibration;
            TPoseCalibration.Complate -= ComplateCollebration;
        
        }
    }

}
