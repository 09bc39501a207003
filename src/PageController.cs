/*
 * Defines a generic base for grid inventory pages, typed by entry, cell and page UI. Subclasses
 * supply the entry list, event wiring, description display and cell-click handling. ShowUI shows
 * the page, clears the selection, refreshes cells and reselects LastEntry. Lookups scan data
 * linearly by key or Position.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PageController<TEntry, TCellUI, TUI> : MonoBehaviour
    where TEntry : Entry
    where TCellUI : CellUI
    where TUI : PageUI<TEntry, TCellUI>
{
    [SerializeField]
    protected TUI uiPage;

    [SerializeField]
    protected int gridSize = 10;

    protected abstract List<TEntry> data { get; }

    protected abstract void PrepareUI();
    protected abstract void SetDescription(TEntry entry);
    protected abstract void HandleCellSelection(int entryPos);

    public TEntry SelectedEntry { get; protected set; }
    protected TEntry LastEntry { get; set; }

    public TUI UI => uiPage;

    public virtual void Initialize()
    {
        PrepareUI();
    }
    
    private void OnDestroy()
    {
        CleanupUI();
    }

    public void ShowUI()
    {
        uiPage.Show();
        ResetSelection();
        UpdateUI();
        SelectLastEntry();
    }


    public virtual void HideUI()
    {
        uiPage.Hide();
    }

    protected virtual void CleanupUI()
    {
    }

    protected void ResetSelection()
    {
        UI.ResetSelection();
    }

    protected void UpdateUI()
    {
        UI.UpdateCells();
    }

    protected virtual void SelectEntry(TEntry entry)
    {
        if (entry != null && gridSize > 0)
        {
            UI.SelectCellByEntry(entry);
        }
    }

    protected void SelectFirstEntry()
    {
        TEntry entry = GetFirstEntry();
        SelectEntry(entry);
    }

    protected void SelectLastEntry()
    {
        
        // Filled from the last list element only while LastEntry is null. Once set, later calls
        // reuse it even if data has changed.
        if (LastEntry == null && data.Count > 0)
        {
            LastEntry = data[^1];
        }

        SelectEntry(LastEntry);
    }

    protected TEntry GetFirstEntry()
    {
        TEntry firstEntry = default;
        // Positions at or beyond gridSize are skipped. For example, with gridSize 10 and positions
        // 12, 4, 7, the entry at 4 is returned.
        int minPos = gridSize;

        foreach (TEntry entry in data)
        {
            if (entry.Position < minPos)
            {
                minPos = entry.Position;
                firstEntry = entry;
            }
        }

        return firstEntry;
    }

    public TEntry GetLastEntryByPos()
    {
        TEntry lastEntry = default;
        int maxPos = -1;

        foreach (TEntry entry in data)
        {
            if (entry.Position > maxPos)
            {
                maxPos = entry.Position;
                lastEntry = entry;
            }
        }

        return lastEntry;
    }

    public TEntry GetLastEntryInList()
    {
        return data.Count > 0 ? data[^1] : default;
    }

    /// <summary>
    /// Unlike the dossier version, a null key is not rejected, so it matches an entry whose key is
    /// also null.
    /// </summary>
    public TEntry GetEntryByKey(string key)
    {
        foreach (TEntry entry in data)
        {
            if (entry.Key == key) return entry;
        }

        return default;
    }

    public TEntry GetEntryAtPos(int pos)
    {
        foreach (TEntry entry in data)
        {
            if (entry.Position == pos) return entry;
        }

        return default;
    }
}
