/*
 * Interact looks at abilityID to decide what a pickup does. Coins add their GameLogic value to the
 * score, show a feedback clue and play the coin sound. The scroll unlocks a skill and shows its
 * feedback. Abilities charge the matching sidebar button. FireTrap and WateringCan match no case,
 * so Interact does nothing for them.
 */
using UnityEngine;

/// <summary>
/// Anything the player picks up by running through it: coins, the scroll, abilities and traps.
/// </summary>
public class Collectables : MonoBehaviour
{
    public enum Id
    {
        WateringCan,
        AbilityRabbit,
        AbilityPig,
        AbilityDog,
        AbilityCow,
        FireTrap,
        CoinSquare,
        CoinTriangle,
        CoinCircle,
        Scroll
    }

    public Id abilityID;

    public void Interact()
    {
        switch (abilityID)
        {
            case Id.CoinSquare:
                // The second argument indexes GameLogic's feedback prefabs, which the scene
                // builder makes in square, triangle, circle order, so 0, 1 and 2 pick the matching
                // clue.
                CollectCoin(GameLogic.Instance.squareValue, 0);
                break;
            case Id.CoinTriangle:
                CollectCoin(GameLogic.Instance.triangleValue, 1);
                break;
            case Id.CoinCircle:
                CollectCoin(GameLogic.Instance.circleValue, 2);
                break;
            case Id.Scroll:
                GameLogic.Instance.SkillUnlocked();
                GameLogic.Instance.gameUI.ShowScrollFeedback();
                break;
            case Id.AbilityRabbit:
            case Id.AbilityPig:
            case Id.AbilityDog:
            case Id.AbilityCow:
                // The charge count is shown on the Platform found above this pickup in the
                // hierarchy.
                GameLogic.Instance.gameUI.AddMultiplierToButton(abilityID, GetComponentInParent<Platform>());
                GameLogic.Instance.audioMng.Play(AudioMng.Clip.CollectAbility);
                break;
        }
    }

    void CollectCoin(int value, int feedbackIndex)
    {
        GameLogic.Instance.gameUI.AddScore(value);
        GameLogic.Instance.CreateFeedbackClue(transform.position, feedbackIndex);
        GameLogic.Instance.audioMng.Play(AudioMng.Clip.CollectCoin);
    }
}
