/*
 * Tab for switching pages. It shows a selected or unselected sprite and raises OnClicked on a left
 * click while unselected, leaving the actual Select call to whoever handles the event.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PageBookmarkUI : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private PageName pageName;
    [SerializeField] private Image image;
    [SerializeField] private Sprite selectedSprite;
    [SerializeField] private Sprite unSelectedSprite;
    public PageName PageName => pageName;

    private bool isSelected;

    public event Action<PageBookmarkUI> OnClicked;

    public void Select()
    {
        isSelected = true;
        image.sprite = selectedSprite;
    }

    public void Deselect()
    {
        isSelected = false;
        image.sprite = unSelectedSprite;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        // Clicking the tab that is already selected raises nothing, so listeners only hear about
        // clicks that would change the selection.
        if (isSelected)
            return;

        OnClicked?.Invoke(this);
    }
}
