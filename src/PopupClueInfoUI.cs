/*
 * Runs a single popup that shows one clue item's description at that item's screen position and
 * remembers which item opened it. Opening it for another item, or hiding it, returns the previous
 * item to its default sprite and unselected state. Hiding can be delayed by a coroutine. Pointer
 * enter on either the popup or the item cancels that coroutine, so moving between the two keeps
 * the popup open.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PopupClueInfoUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private RectTransform mainContainer;
    [SerializeField] private TextMeshProUGUI tmp;
    [SerializeField] private float popupHideDelay = 1f;
    private Coroutine hideCoroutine;
    public bool IsPointerEnter { get; set; }
    public Item Clue { get; set; }

    private void Start()
    {
        Hide();
    }

    public void Show(Vector3 position, Item clue)
    {
        // The previously shown item is reset before it is replaced, so only one item looks
        // selected at a time.
        if (Clue != null)
        {
            Clue.SetDefaultState();
        }
        
        Clue = clue;

        gameObject.SetActive(true);
        StopHideCoroutine();
        mainContainer.gameObject.SetActive(false);
        mainContainer.position = Camera.main.WorldToScreenPoint(position);
        mainContainer.rotation = Quaternion.Euler(mainContainer.eulerAngles.x, mainContainer.eulerAngles.y, 0);
        
        mainContainer.gameObject.SetActive(true);
    }

    public void Hide()
    {
        // The text is cleared as well, so reopening never shows a stale description before SetText
        // runs.
        SetText("");
        gameObject.SetActive(false);
        
        if (Clue != null)
        {
            Clue.SetDefaultState();
            Clue = null;
        }
    }
    
    public void SetText(string value)
    {
        tmp.text = value;
    }
    
    public void HideWithDelay()
    {
        StopHideCoroutine();

        // A coroutine cannot start on an inactive object, so nothing is scheduled when the popup
        // is already hidden.
        if (gameObject.activeSelf)
        {
            hideCoroutine = StartCoroutine(WaitForHide());
        }
    }

    public void StopHideCoroutine()
    {
        if (hideCoroutine != null)
        {
            StopCoroutine(hideCoroutine);
            hideCoroutine = null;
        }
    }
    
    private IEnumerator WaitForHide()
    {
        yield return new WaitForSeconds(popupHideDelay);
        
        Hide();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        IsPointerEnter = true;
        StopHideCoroutine();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        IsPointerEnter = false;
        
        if (!Clue.IsPointerEnter)
        {
            HideWithDelay();
        }
    }
}
