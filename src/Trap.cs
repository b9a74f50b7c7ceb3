/*
 * Holds a trap's effect object, skin material and trigger sound.
 */
using UnityEngine;

public class Trap : MonoBehaviour
{
    public GameObject trapEffect = null;
    public Material materialSkinChange;
    public AudioMng.Clip audioOnTrigger;
    
}
