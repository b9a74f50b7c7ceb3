/*
 * Component whose public method deactivates its own game object when called.
 */
using UnityEngine;

public class EndPlatformScoreAnim : MonoBehaviour
{

    public void HideGameObject()
    {
        gameObject.SetActive(false);
    }
}
