using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An ability button on the sidebar. Each collected ability of its kind raises the charge, and a landed
/// attack spends it.
/// </summary>
public class AbilityButton : MonoBehaviour
{
    public Button btnAbility;
    public Image imgFeedback;
    public Collectables.Id storedAbilityID;

    int multiplier = 0;

    public void AddMultiplier(Platform platform)
    {
        multiplier++;
        imgFeedback.gameObject.SetActive(true);
        platform.Show3DScoreText(string.Format("x{0}", multiplier));
    }

    public void ResetMultiplier()
    {
        multiplier = 0;
        imgFeedback.gameObject.SetActive(false);
    }

    public void OnClick()
    {
        if (GameLogic.Instance.player.Attack(storedAbilityID, multiplier))
        {
            ResetMultiplier();
        }
    }
}
