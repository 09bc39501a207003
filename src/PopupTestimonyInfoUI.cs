/*
 * Popup that shows a testimony's text, text color and optional clue icon next to a given
 * RectTransform. Show activates the object, and a one-frame coroutine attaches mainContainer to
 * the target at an offset. It then moves the container back under parent unless setNewParent keeps
 * it on the target until Hide. Hide also clears the text and hides the clue icon, so a reused
 * popup starts blank.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class PopupTestimonyInfoUI : MonoBehaviour
{
    [SerializeField] private RectTransform mainContainer;
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private bool setNewParent;
    [SerializeField] private Transform parent;
    [SerializeField] private TextMeshProUGUI tmp;
    /// <summary>
    /// FormerlySerializedAs lets values saved under the field name fieldButton load into
    /// textButton.
    /// </summary>
    [FormerlySerializedAs("fieldButton")][SerializeField] private TextButton textButton;
    [SerializeField] private Image clueIcon;

    public TextButton TextButton => textButton;

    public void Show(RectTransform rect, Vector2 offset)
    {
        // Activated first, because a coroutine cannot start on an inactive object.
        gameObject.SetActive(true);
        SetToSelectedCell(rect, offset);
    }

    private void SetToSelectedCell(RectTransform entryRect, Vector2 offset)
    {
        StartCoroutine(WaitUI(entryRect, offset));
    }

    private IEnumerator WaitUI(RectTransform entryRect, Vector2 offset)
    {
        mainContainer.gameObject.SetActive(false);
        // Waits one frame with the container hidden, so it never appears at its previous position
        // before moving to the target.
        yield return null;
        mainContainer.SetParent(entryRect, false);
        mainContainer.anchoredPosition = Vector2.zero + offset;
        // Only the z rotation is reset.
        mainContainer.rotation = Quaternion.Euler(mainContainer.eulerAngles.x, mainContainer.eulerAngles.y, 0f);
        if (!setNewParent)
        {
            mainContainer.SetParent(parent, true);
        }
        mainContainer.gameObject.SetActive(true);
    }

    public void Hide()
    {
        if (setNewParent)
        {
            mainContainer.SetParent(parent, true);
        }
        
        SetText("");
        HideClueIcon();
        gameObject.SetActive(false);
    }

    public void ShowClueIcon(Sprite sprite)
    {
        clueIcon.enabled = true;
        clueIcon.sprite = sprite; 
    }

    public void HideClueIcon()
    {
        clueIcon.enabled = false;
    }

    public void SetText(string value)
    {
        tmp.text = value;
    }

    public void SetColorText(Color color)
    {
        tmp.color = color;
    }
}
