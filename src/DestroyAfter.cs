using UnityEngine;

public class DestroyAfter : MonoBehaviour
{

    [SerializeField]
    private float dieAfter = 5;
    private void Start()
    {
        // Start runs once, so the timer begins on first activation, not on each later enable.
        Destroy(this.gameObject, dieAfter);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
