/*
 * Swaps the button's sprite on hover and exit, and on click restores the default sprite and
 * reports this button's number through OnClick.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;

public class AnswerButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Reported on click and used as an index into the current block's answers, so it must equal
    /// the button's list position.
    /// </summary>
    [SerializeField] protected int buttonNumber;
    [SerializeField] protected TextMeshProUGUI tmp;
    [SerializeField] protected Image btnImg;
    [SerializeField] protected Sprite defaultBtnSprite;
    [SerializeField] protected Sprite highlightBtnSprite;

    public Action<int> OnClick;

    public TextMeshProUGUI Tmp { get { return tmp; } }

    public void OnPointerClick(PointerEventData eventData)
    {
        btnImg.sprite = defaultBtnSprite;
        OnClick?.Invoke(buttonNumber);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        btnImg.sprite = highlightBtnSprite;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        btnImg.sprite = defaultBtnSprite;
    }
}
