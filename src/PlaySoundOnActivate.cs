using UnityEngine;

public class PlaySoundOnActivate : MonoBehaviour
{
    public AudioMng.Clip clip;

    private void OnEnable()
    {
        // This plays the clip through the shared audio manager each time the object is enabled.
        GameLogic.Instance.audioMng.Play(clip);
    }
}
