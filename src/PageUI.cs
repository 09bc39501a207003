/*
 * Generic base for a grid page. It builds cells from a prefab, tracks the selected cell, and
 * forwards cell selection and the select-button popup through events. Subclasses decide how an
 * entry maps to a cell and what the description panel shows. InitializePageUI must run before
 * cells are updated or selected, since every cell access indexes uiCells by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public abstract class PageUI<TEntry, TCellUI> : MonoBehaviour where TEntry : Entry where TCellUI : CellUI
{
    [SerializeField] protected RectTransform contentPanel;
    [SerializeField] protected TCellUI cellPrefab;

    [Header("Popup Select Clue")]
    [SerializeField] protected PopupSelectEntryUI popupSelectButtonUI;

    /// <summary>
    /// Cells in grid order. A cell's list index, its Index and its entry's Position are meant to be
    /// the same number.
    /// </summary>
    [SerializeField] protected List<TCellUI> uiCells = new List<TCellUI>();

    public TCellUI CurrentSelectedCell { get; set; }

    public Action<int> OnCellSelected;
    public Action OnPopupSelectButtonClicked;

    protected virtual void OnEnable()
    {
        popupSelectButtonUI.OnClicked += HandleSelectButtonClick;
    }

    protected virtual void OnDisable()
    {
        popupSelectButtonUI.OnClicked -= HandleSelectButtonClick;
    }

    /// <summary>
    /// Appends gridSize new cells numbered 0 to gridSize-1, so a second call adds more cells rather
    /// than replacing them.
    /// </summary>
    public void InitializePageUI(int gridSize)
    {
        for (int i = 0; i < gridSize; i++)
        {
            var uiItem = Instantiate(cellPrefab, contentPanel);
            uiItem.Index = i;
            uiCells.Add(uiItem);
        }

        // Forces layout to be computed now, so the new cells have sizes and positions in this
        // frame before anything, such as the popup, reads their RectTransform.
        LayoutRebuilder.ForceRebuildLayoutImmediate(contentPanel);
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateCells()
    {
        for (int i = 0; i < uiCells.Count; i++)
        {
            UpdateOneCellByPos(i);
        }
    }

    public abstract void UpdateOneCellByEntry(TEntry entry);
    public abstract void UpdateOneCellByPos(int position);

    public void SelectCellByEntry(TEntry entry)
    {
        // entry.Position must be a valid index into uiCells. Unlike HandleCellSelection, this call
        // does not update CurrentSelectedCell.
        uiCells[entry.Position].Select();
    }

    public void DeselectCellByPos(int position)
    {
        uiCells[position].Deselect();
    }

    public void ResetSelection()
    {
        ResetDescription();
        DeselectAllCells();
    }

    protected void DeselectAllCells()
    {
        foreach (var cell in uiCells)
        {
            cell.Deselect();
        }
    }

    public abstract void ResetDescription();

    protected virtual void HandleCellSelection(CellUI cell)
    {
        // Cells of another type, or cells not in this grid, are ignored. The previous cell is
        // deselected only when a different cell is chosen, and the new cell is not visually
        // selected here.
        if (cell is not TCellUI uiItem)
            return;

        int index = uiCells.IndexOf(uiItem);

        if (index == -1)
            return;

        if (uiItem != CurrentSelectedCell)
        {
            CurrentSelectedCell?.Deselect();
        }

        CurrentSelectedCell = uiItem;

        OnCellSelected?.Invoke(index);
    }

    protected void HandleShowCellActions(CellUI item)
    {
    }

    public TCellUI GetCellByPos(int position)
    {
        return uiCells[position];
    }

    public abstract void HideSelectCellPopup();
    public void ShowSelectButtonPopup(TCellUI selectedCell)
    {
        // The popup is anchored to the chosen cell's RectTransform.
        var popupRt = selectedCell.GetComponent<RectTransform>();
        popupSelectButtonUI.Show(popupRt);
    }

    protected void HandleSelectButtonClick()
    {
        OnPopupSelectButtonClicked?.Invoke();
    }
}
