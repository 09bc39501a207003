/*
 * Clickable suspect tab that shows a suspect name and tracks whether it is empty and whether it is
 * selected. It raises OnClicked only for left clicks on a filled, unselected tab. Its data and
 * selection are set from outside through SetData, ResetData, Select and Deselect.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SuspectBookmarkUI : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private Image image;
    [SerializeField] private Sprite selectedSprite;
    [SerializeField] private Sprite unSelectedSprite;
    [SerializeField] private TextMeshProUGUI tmp;

    /// <summary>
    /// Starts false, so a tab counts as filled until ResetData runs.
    /// </summary>
    public bool IsEmpty { get; private set; }

    private bool isSelected;
    public int Index { get; set; }

    public event Action<SuspectBookmarkUI> OnClicked;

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

    public virtual void SetData(string name)
    {
        tmp.text = name;
        IsEmpty = false;
    }

    public virtual void ResetData()
    {
        tmp.text = "";
        IsEmpty = true;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        if (IsEmpty)
            return;

        if (isSelected)
            return;

        OnClicked?.Invoke(this);
    }
}
