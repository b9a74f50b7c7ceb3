/*
 * Scrolls an Image material's texture offset each frame by uvSpeed, scaled by the game's column
 * speed factor, unless paused. The offset keeps growing without wrapping.
 */
using UnityEngine;
using UnityEngine.UI;

public class UVanimationScript : MonoBehaviour {

    Material material;
    public Vector2 uvSpeed = new Vector2(0f, 1f);
    public Vector2 uvOffset = Vector2.zero;
    public bool isPaused = false;

    void Start () {

        material = GetComponent<Image>().material;
        
    }

    void Update()
    {
        if (isPaused)
            return;

        uvOffset += (uvSpeed * Time.deltaTime) * GameLogic.Instance.columnSpeedFactor;
        material.SetTextureOffset("_MainTex", uvOffset);

    }

}
