/*
 * Toggle for switching testimonies between text and icon display. Each left click flips
 * IsSelected, swaps the sprite and reports the new state through OnClicked.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TestimonyInfoButton : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private Image image;
    [SerializeField] private Sprite deselectSprite;
    [SerializeField] private Sprite selectSprite;

    public Action<bool> OnClicked;
    public bool IsSelected { get; private set; }

    private void Awake()
    {
        // Clicks on pixels with alpha under 0.1 do not hit the button, so transparent parts of the
        // sprite ignore clicks. This needs a readable sprite texture.
        image.alphaHitTestMinimumThreshold = 0.1f;
        IsSelected = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        if (IsSelected)
        {
            IsSelected = false;
            image.sprite = deselectSprite;
        }
        else
        {
            IsSelected = true;
            image.sprite = selectSprite;
        }

        OnClicked?.Invoke(IsSelected);
    }

    public void Deselect()
    {
        // Resets the look and state without raising OnClicked, so listeners are not told of this
        // change.
        image.sprite = deselectSprite;
        IsSelected = false;
    }
}
