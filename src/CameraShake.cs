using UnityEngine;

/// <summary>
/// Shakes the main camera around the position it had when the shake began.
/// </summary>
public class CameraShake : MonoBehaviour
{
    static CameraShake instance;

    Vector3 restPosition;
    float magnitude;
    float timeLeft;

    void Awake()
    {
        instance = this;
    }

    public static void Shake(float magnitude, float duration)
    {
        if (instance.timeLeft <= 0)
        {
            instance.restPosition = instance.transform.position;
        }
        instance.magnitude = magnitude;
        instance.timeLeft = duration;
    }

    public void Stop()
    {
        if (timeLeft > 0)
        {
            transform.position = restPosition;
        }
        timeLeft = 0;
    }

    void Update()
    {
        if (timeLeft <= 0)
        {
            return;
        }
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            transform.position = restPosition;
        }
        else
        {
            // The shake fades out as the time runs down.
            float strength = 0.1f * magnitude * timeLeft;
            transform.position = restPosition + new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), 0);
        }
    }
}
