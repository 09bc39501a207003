/*
 * Popup that attaches to a right-clicked dossier field and remembers that field until closed. Show
 * activates the object and starts a one-frame coroutine that places mainContainer on the field.
 * Hide clears the field's clicked state and highlight, resets the selected field type in
 * DossierController and deactivates the object.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopupFindVarianceUI : MonoBehaviour
{
    [SerializeField] private RectTransform mainContainer;
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private bool setNewParent;
    [SerializeField] private Transform parent;

    private IClickableFieldHighlight currentFieldButton;

    private DossierController dossierController => GameScene.Instance.DossierController;

    public Action OnClicked;

    public void Show(IClickableFieldHighlight fieldButton)
    {
        currentFieldButton = fieldButton;
        // Activated before StartCoroutine, since Unity cannot start a coroutine on an inactive
        // object.
        gameObject.SetActive(true);
        SetToSelectedCell(fieldButton.Rect, fieldButton.PopupOffset);
    }

    private void SetToSelectedCell(RectTransform entryRect, Vector2 offset)
    {
        StartCoroutine(WaitUI(entryRect, offset));
    }

    private IEnumerator WaitUI(RectTransform entryRect, Vector2 offset)
    {
        // The container stays hidden for one frame so it is never seen at its old spot. It is then
        // parented to the field with worldPositionStays false, so the offset is measured in the
        // field's own space. Without setNewParent it moves back under parent and keeps its world
        // spot, staying in place but outside the field's hierarchy.
        mainContainer.gameObject.SetActive(false);
        yield return null;
        mainContainer.SetParent(entryRect, false);
        mainContainer.anchoredPosition = Vector2.zero + offset;
        mainContainer.rotation = Quaternion.identity;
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
        if (currentFieldButton != null)
        {
            currentFieldButton.IsClicked = false;
            currentFieldButton.HideHighlight();
            currentFieldButton = null;
        }
        dossierController.SelectedFieldType = DossierFieldType.Empty;
        gameObject.SetActive(false);
    }

    public void OnClick()
    {
        OnClicked?.Invoke();
    }
}
