//Used for setting belt properties through the inspector

using System;
using UnityEngine;

/// <summary>
/// Serializable lets Unity show and save these fields in the inspector.
/// </summary>
[Serializable]
public class Belt
{
    public string beltName;
    public UnityEngine.Color beltColor;
    public Sprite largeBeltSprite;
    public BeltChallenge beltChallenge;
    public int enemiesUnlocked;
}
