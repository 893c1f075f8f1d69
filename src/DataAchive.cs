using System;
using UnityEngine;

/// <summary>
/// One achievement: its platform name, localisation keys, picture and whether it is complete.
/// </summary>
[Serializable]
public class DataAchive
{
    public string APIName;
    public string TitleKey;
    public string InfoKey;
    public Sprite Ima;
    public bool Complate;
}
