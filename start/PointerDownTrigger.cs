using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// The scene's event triggers for the handlers named *_OnPointerDown: they fire on the pointer going
/// down, whether or not the button under them is interactable.
/// </summary>
public class PointerDownTrigger : MonoBehaviour, IPointerClickHandler
{
    public UnityEvent onPointerDown = new UnityEvent();

    public void OnPointerClick(PointerEventData eventData)
    {
        onPointerDown.Invoke();
    }
}
