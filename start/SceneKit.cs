/*
 * Builds scene objects in code, with each helper layered on the one before it. Obj names an
 * object, parents it and adds components; Ui puts a RectTransform first and gives a 100 by 100
 * size; Txt, Img, Btn and Sli configure the component they add. Down and Close build on Btn, and
 * SetField writes fields through reflection. Every helper returns what it made, so calls can nest.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Small helpers that create scene objects the way the editor would: named, parented, with components.
/// </summary>
public static class SceneKit
{
    public static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        GameObject g = new GameObject(name, components);
        // Passing false keeps the local position instead of the world position. A null parent
        // leaves the object at the root.
        if (parent != null)
            g.transform.SetParent(parent, false);
        return g;
    }

    public static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        Type[] all = new Type[components.Length + 1];
        // Putting RectTransform first makes the object's transform a RectTransform, which the cast
        // below relies on.
        all[0] = typeof(RectTransform);
        components.CopyTo(all, 1);
        GameObject g = Obj(name, parent, all);
        ((RectTransform)g.transform).sizeDelta = new Vector2(100, 100);
        return g;
    }

    public static GameObject Inactive(GameObject g)
    {
        g.SetActive(false);
        return g;
    }

    public static TextMeshProUGUI Txt(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI t = Ui(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    public static Image Img(string name, Transform parent, Sprite sprite = null)
    {
        Image i = Ui(name, parent, typeof(Image)).GetComponent<Image>();
        i.sprite = sprite;
        return i;
    }

    public static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        Button b = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        // A null handler adds no listener; Down relies on this so its handler runs only through
        // the trigger.
        if (onClick != null)
            b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>A button whose handler runs from an event trigger on pointer down.</summary>
    public static Button Down(string name, Transform parent, UnityAction onPointerDown)
    {
        Button b = Btn(name, parent, null);
        // Host's click command fires this trigger even when the button is not interactable.
        b.gameObject.AddComponent<PointerDownTrigger>().onPointerDown.AddListener(onPointerDown);
        return b;
    }

    /// <summary>A button that closes the panel it sits on.</summary>
    public static Button Close(string name, GameObject panel)
    {
        // The lambda captures the panel, so a click hides the panel and the button along with it.
        return Btn(name, panel.transform, () => panel.SetActive(false));
    }

    public static Slider Sli(string name, Transform parent, float min, float max, bool whole)
    {
        Slider s = Ui(name, parent, typeof(Slider)).GetComponent<Slider>();
        s.minValue = min;
        s.maxValue = max;
        s.wholeNumbers = whole;
        return s;
    }

    /// <summary>Sets a private serialised field, as the inspector does.</summary>
    public static void SetField(object target, string field, object value)
    {
        // Finds public and non-public instance fields of the object's own type. An unknown name
        // makes GetField return null and the call throw, and the value must be assignable to the
        // field.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
