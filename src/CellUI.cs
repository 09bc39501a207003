/*
 * Base for a grid cell that shows one sprite, plus a border while selected. SetData and ResetData
 * switch the cell between filled and empty. Only a left click on a filled, unselected cell calls
 * Select, which raises OnCellSelected for the owning page to react to.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class CellUI : MonoBehaviour, IPointerClickHandler, ISelectHandler, IDeselectHandler
{
    [SerializeField]
    protected Image image;
    [SerializeField]
    protected GameObject borders;
    [SerializeField]
    protected Button buttonComp;

    public event System.Action<CellUI> OnCellSelected;

    /// <summary>
    /// Stays false until ResetData runs, so a freshly created cell counts as filled.
    /// </summary>
    public bool IsEmpty { get; private set; }
    public bool IsSelected { get; set; }

    public int Index { get; set; }


    public virtual void Select()
    {
        IsSelected = true;
        borders.SetActive(true);
        // Deselect raises no event, so listeners hear only about selections.
        OnCellSelected?.Invoke(this);
    }

    public virtual void Deselect()
    {
        IsSelected = false;
        borders.SetActive(false);
    }

    public virtual void SetData(Sprite sprite)
    {
        image.gameObject.SetActive(true);
        image.sprite = sprite;
        image.preserveAspect = true;
        IsEmpty = false;

        buttonComp.interactable = true;
    }

    public virtual void ResetData()
    {
        image.gameObject.SetActive(false);
        IsEmpty = true;
        buttonComp.interactable = false;
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left && !IsEmpty && !IsSelected)
        {
            Select();
        }
    }

    public void OnSelect(BaseEventData eventData) { }

    public void OnDeselect(BaseEventData eventData) { }
}
