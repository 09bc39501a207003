/*
 * Shows an interrogation button whose sprite reflects an open or closed state, with a separate
 * hover sprite for each, and raises OnClick only while open.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InterrogationButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image image;
    [SerializeField] private Sprite closedSprite;
    [SerializeField] private Sprite openedSprite;
    [SerializeField] private Sprite openedHighlightSprite;
    [SerializeField] private Sprite closedHighlightSprite;

    /// <summary>
    /// Set only through SetState; it gates clicks and picks which sprite pair hover and exit use.
    /// </summary>
    private bool isOpened;

    public Action OnClick;

    public void OnPointerClick(PointerEventData eventData)
    {

        if (isOpened)
        {
            OnClick?.Invoke();//open suspect interrogation panel;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (isOpened)
        {
            image.sprite = openedHighlightSprite;
        }
        else
        {
            image.sprite = closedHighlightSprite;
        }

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (isOpened)
        {
            image.sprite = openedSprite;
        }
        else
        {
            image.sprite = closedSprite;
        }
    }

    public void SetState(bool isOpened)
    {
        // Applies the non-highlighted sprite at once, so a pointer already over the button shows
        // the plain sprite until it leaves and re-enters.
        if(isOpened)
        {
            image.sprite = openedSprite;
        }
        else
        {
            image.sprite = closedSprite;
        }
        this.isOpened = isOpened;
    }
}
