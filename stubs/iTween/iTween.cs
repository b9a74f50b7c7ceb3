// Stand-in for the iTween tweening library: MoveTo, RotateTo and ScaleTo move the transform over the given
// time (scaled game time, after the delay), then SendMessage the "oncomplete" method; Stop ends an object's
// tweens.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInCubic }

    enum Kind { Move, Rotate, Scale }

    Kind kind;
    Vector3 from, to;
    Quaternion fromRotation, toRotation;
    float duration, delay, elapsed;
    /// <summary>
    /// Tweens run linear unless an easeType is passed, while the iTween library defaults to
    /// easeOutExpo.
    /// </summary>
    EaseType easeType = EaseType.linear;
    string oncomplete;
    bool begun;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Move, (Vector3)args["position"], args);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Rotate, (Vector3)args["rotation"], args);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, Kind.Scale, scale, Hash("time", time));
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.enabled = false;
            Destroy(tween);
        }
    }

    static void Launch(GameObject target, Kind kind, Vector3 to, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.to = to;
        tween.toRotation = Quaternion.Euler(to);
        tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        if (args.ContainsKey("easeType"))
            tween.easeType = (EaseType)args["easeType"];
        tween.oncomplete = args["oncomplete"] as string;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay)
            return;
        if (!begun)
        {
            begun = true;
            from = kind == Kind.Move ? transform.position : transform.localScale;
            fromRotation = transform.rotation;
        }
        float t = duration <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / duration);
        float eased = easeType == EaseType.easeInCubic ? t * t * t : t;
        switch (kind)
        {
            case Kind.Move:
                transform.position = Vector3.Lerp(from, to, eased);
                break;
            case Kind.Rotate:
                transform.rotation = Quaternion.Lerp(fromRotation, toRotation, eased);
                break;
            case Kind.Scale:
                transform.localScale = Vector3.Lerp(from, to, eased);
                break;
        }
        if (t >= 1f)
        {
            enabled = false;
            Destroy(this);
            if (!string.IsNullOrEmpty(oncomplete))
                gameObject.SendMessage(oncomplete);
        }
    }
}
