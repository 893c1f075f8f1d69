/*
 * Asset that holds a list of music clip names.
 */
using UnityEngine;

public class AssetPackage : ScriptableObject
{
    public string[] musicClips;

    public string[] GetAudioClips
    {
       get { return musicClips; }
    }
}
