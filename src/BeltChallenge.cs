/// <summary>
/// Serializable data pairing an array of monster ids with an array of integer totals.
/// </summary>
[System.Serializable]
public class BeltChallenge
{
    public Monster.Id[] monsterIds;
    public int[] totalToDefeat;
}
