/*
 * Starts the social and analytics services on Awake and keeps this object alive across scene
 * loads.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    void Awake()
    {
        UniversalSocial.CoreINC();
        UniversalAnalytics.StartGame();
        DontDestroyOnLoad(gameObject);
    }
}
