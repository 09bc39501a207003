/*
 * Drives one testimony field of a dossier. It switches between empty states (text or icon) and
 * filled states (text or icon), and shows tape decoration only when the field is filled. Hover
 * swaps the paper sprite and, when text is showing, sizes a highlight to the rendered text. A
 * right-click marks the field clicked and raises OnRightMouseBtnClicked, so a listener can place a
 * popup using Rect and PopupOffset. While IsClicked is set, leaving the field keeps the highlight,
 * and empty fields ignore hover.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TestimonyUI : MonoBehaviour, IClickableFieldHighlight
{
    [SerializeField] private DossierFieldType fieldType;

    [SerializeField] private RectTransform rectTransform;

    [SerializeField] private GameObject emptyContainer;

    [SerializeField] private GameObject emptyIconImg;

    [SerializeField] private GameObject emptyTmp;

    [SerializeField] private GameObject testimonyContainer;

    [SerializeField] private Image paperImage;

    [SerializeField] private Sprite defaultPaperSprite;

    [SerializeField] private Sprite highlightPaperSprite;

    [SerializeField] private Image testimonyIconImg;

    [SerializeField] private TextMeshProUGUI tmp;

    [SerializeField] private Image textHighlightImage;

    [SerializeField] private Vector2 popupOffset;

    [SerializeField] private Image clueImg;
    [SerializeField] private GameObject tapes;
    /// <summary>
    /// Within this class it is only ever set to true, by a right-click. While it is true, pointer
    /// exit leaves the highlight on.
    /// </summary>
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
    
    /// <summary>
    /// True only while the testimony text is shown. It gates the text highlight so that highlight
    /// is never shown over an icon or an empty state.
    /// </summary>
    private bool isTextVisible;

    public event Action<IClickableFieldHighlight> OnRightMouseBtnClicked;

    /// <summary>
    /// The Show methods do not change this flag. When it is true, hover enter and exit are ignored.
    /// </summary>
    public bool IsEmpty { get; set; }
    public int Index { get; set; }
    
    public void ShowEmptyText()
    {
        testimonyContainer.SetActive(false);
        tapes.SetActive(false);
        emptyContainer.SetActive(true);
        emptyIconImg.SetActive(false);
        emptyTmp.SetActive(true);
        isTextVisible = false;
    }
    
    public void ShowEmptyIcon()
    {
        testimonyContainer.SetActive(false);
        tapes.SetActive(false);
        emptyContainer.SetActive(true);
        emptyIconImg.SetActive(true);
        emptyTmp.SetActive(false);
        isTextVisible = false;
    }

    public void ShowTestimonyText()
    {
        emptyContainer.SetActive(false);
        tapes.SetActive(true);
        testimonyContainer.SetActive(true);
        testimonyIconImg.gameObject.SetActive(false);
        tmp.gameObject.SetActive(true);
        isTextVisible = true;
    }

    public void SetTestimonyText(string text)
    {
        tmp.text = text;
    }
    
    public void SetColorText(Color color)
    {
        tmp.color = color;
    }
    
    public void ShowTestimonyIcon()
    {
        emptyContainer.SetActive(false);
        tapes.SetActive(true);
        testimonyContainer.SetActive(true);
        tmp.gameObject.SetActive(false);
        testimonyIconImg.gameObject.SetActive(true);
        isTextVisible = false;
    }

    public void SetTestimonyIcon(Sprite icon)
    {
        testimonyIconImg.sprite = icon;
    }
    
    public void ShowClueIcon(Sprite sprite)
    {
        clueImg.enabled = true;
        clueImg.sprite = sprite;
    }
    
    public void HideClueIcon()
    {
        clueImg.enabled = false;
    }

    /// <summary>
    /// These handlers take BaseEventData, and the class implements no pointer handler interface.
    /// They therefore run only when wired to an event source such as an EventTrigger.
    /// </summary>
    public void OnPointerEnter(BaseEventData eventData)
    {
        if (IsEmpty) return;

        ShowHighlight();
    }

    public void OnPointerExit(BaseEventData eventData)
    {
        if (IsEmpty) return;
        if (IsClicked) return;

        HideHighlight();
    }

    public void OnPointerClick(BaseEventData eventData)
    {
        // Only a right-button click counts. Non-pointer events and left or middle clicks do
        // nothing.
        if (eventData is PointerEventData pointerEvent && pointerEvent.button == PointerEventData.InputButton.Right)
        {
            IsClicked = true;
            OnRightMouseBtnClicked?.Invoke(this);
        }
    }

    public void ShowHighlight()
    {
        // The text highlight is enabled only in the text view, but the paper sprite swaps in every
        // view.
        if (isTextVisible)
        {
            textHighlightImage.enabled = true;
        }
        
        // The highlight is resized on every show, so text changed since the last hover is picked
        // up.
        UpdateHighlightSize();
        paperImage.sprite = highlightPaperSprite;
    }

    public void HideHighlight()
    {
        // Hidden in every view, so a highlight left from the text view does not come back with it.
        textHighlightImage.enabled = false;
        
        paperImage.sprite = defaultPaperSprite;
    }
    
    private void UpdateHighlightSize()
    {
        // GetRenderedValues gives the width and height the text actually occupies. For example, a
        // short line in a wide box yields a narrow highlight rather than one as wide as the box.
        Vector2 values = tmp.GetRenderedValues();
        RectTransform highlightRect = textHighlightImage.rectTransform;
        highlightRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, values.x);
        highlightRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, values.y);
    }
}
