/*
 * Clickable dossier text field that shares the field-highlight contract with testimony fields.
 * Hovering sizes and shows a highlight image behind the rendered text. Right-clicking sets
 * IsClicked and raises OnRightMouseBtnClicked with the button itself. Unlike the testimony field,
 * it receives pointer events through the handler interfaces directly and has no empty state.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TextButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IClickableFieldHighlight
{
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private TextMeshProUGUI tmp;
    [SerializeField] private Image highlightImage;
    [SerializeField] private DossierFieldType fieldType;
    [SerializeField] private Vector2 popupOffset;
    public bool IsClicked { get; set; }

    public DossierFieldType FieldType
    {
        get => fieldType;
        set => fieldType = value;
    }

    public Vector2 PopupOffset
    {
        get => popupOffset;
        set => popupOffset = value;
    }

    public RectTransform Rect
    {
        get => rectTransform;
        set => rectTransform = value;
    }

    public TextMeshProUGUI Tmp => tmp;

    public event Action<IClickableFieldHighlight> OnRightMouseBtnClicked;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            IsClicked = true;
            OnRightMouseBtnClicked?.Invoke(this);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        ShowHighlight();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // A right-clicked button keeps its highlight after the pointer leaves, until something
        // else hides it or clears IsClicked.
        if (IsClicked) return;

        HideHighlight();
    }

    public void ShowHighlight()
    {
        // The size is taken from the text as rendered now, so edits made since the last hover are
        // reflected.
        UpdateHighlightSize();
        highlightImage.enabled = true;
    }

    public void HideHighlight()
    {
        highlightImage.enabled = false;
    }
    
    private void UpdateHighlightSize()
    {
        Vector2 values = tmp.GetRenderedValues();
        RectTransform highlightRect = highlightImage.rectTransform;
        highlightRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, values.x);
        highlightRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, values.y);
    }
}
