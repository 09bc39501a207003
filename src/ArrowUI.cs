/*
 * Raises OnClicked whenever the pointer event system reports a click on this object, with any
 * mouse button.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ArrowUI : MonoBehaviour, IPointerClickHandler
{
    public event System.Action OnClicked;

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClicked?.Invoke();
    }
}
