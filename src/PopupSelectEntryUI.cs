/*
 * Places a button popup on a chosen cell and raises OnClicked when the button is pressed. The move
 * waits one frame, then reparents the popup onto the cell and centres it there. It then stays
 * under the cell, or, when setNewParent is false, moves back under the configured parent while
 * keeping its world position. Hide returns it to that parent only in the case where it stayed
 * under the cell.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopupSelectEntryUI : MonoBehaviour
{
    [SerializeField] private RectTransform mainContainer;
    [SerializeField] private RectTransform rectTransform;

    [SerializeField] private Image buttonImg;
    [SerializeField] private bool setNewParent;
    [SerializeField] private Transform parent;

    public Action OnClicked;

    private void Awake()
    {
        // Clicks register only where the button image's alpha is at least 0.1, so transparent
        // areas are ignored.
        buttonImg.alphaHitTestMinimumThreshold = 0.1f;
    }

    public void Show(RectTransform cellRect)
    {
        gameObject.SetActive(true);
        SetToSelectedCell(cellRect);
    }

    private void SetToSelectedCell(RectTransform entryRect)
    {
        StartCoroutine(WaitUI(entryRect));
    }

    private IEnumerator WaitUI(RectTransform entryRect)
    {
        mainContainer.gameObject.SetActive(false);
        yield return null;
        rectTransform.SetParent(entryRect, false);
        rectTransform.anchoredPosition = Vector2.zero;
        rectTransform.rotation = Quaternion.identity;
        
        if (!setNewParent)
        {
            rectTransform.SetParent(parent, true);
        }

        mainContainer.gameObject.SetActive(true);
    }

    public void Hide()
    {
        if (setNewParent)
        {
            rectTransform.SetParent(parent, true);
        }

        gameObject.SetActive(false);
    }

    public void OnClick()
    {
        OnClicked?.Invoke();
    }
}
