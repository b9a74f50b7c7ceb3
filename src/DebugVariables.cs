/*
 * Serializable group of debug settings: a panel object, flags for skipping the main menu and
 * flying, and numeric overrides for levels, skills, spawning, timing and column speed.
 */
using UnityEngine;

[System.Serializable]
public class DebugVariables
{
    public GameObject debugPanel;

    public bool skipMainMenu;
    public bool flyMode;

    public int scrollStartLevel = 1;
    public int skillsUnlocked = 4;
    public float bottomHoleChance;

    public int monsterSpawnFreq = 5;
    public int monsterSpawnOffset = 2;

    public int startLevel = 25;
    public float levelTime = 30;
    public float countdownTime;

    public float minColSpeed = 2;
}
