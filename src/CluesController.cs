/*
 * Runs the clue inventory page. Clue entries live in a list on the game state, and each entry sits
 * in one cell of a grid of gridSize cells. Initialize subscribes the handlers to the UI events,
 * and OnDestroy removes them. UI events such as selecting, dragging and swapping cells and the
 * popup button are turned into changes of entry positions and into UI refreshes. Display text and
 * sprites for a key are built on demand from Resources and from a semicolon-separated text table.
 * What the popup button does depends on SelectMode.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Display data for one clue, built fresh by GetClueInfo on each call.
/// </summary>
public class ClueInfo
{
    public string Key;
    public string Title;
    public string Description;
    public Sprite SmallSprite;
    public Sprite FullSprite;
}

public class CluesController : MonoBehaviour, IPageController
{
    [SerializeField] int gridSize = 10;
    [SerializeField] CluesUI ui;
    public ClueSelectMode SelectMode { get; set; }


    /// <summary>
    /// Reads the game state's list on every access, so Add and ChangePosition calls here change the
    /// stored inventory itself.
    /// </summary>
    List<ClueEntry> data => Game.Instance.GameState.CluesData;
    public ClueEntry SelectedEntry { get; protected set; }
    /// <summary>
    /// The entry that SelectLastEntry highlights when the page is shown. AddClue sets it to the
    /// newly added clue.
    /// </summary>
    protected ClueEntry LastEntry { get; set; }

    DialogueController DialogueController => GameScene.Instance.DialogueController;

    public void Initialize()
    {
        PrepareUI();
    }

    void OnDestroy()
    {
        CleanupUI();
    }

    /// <summary>
    /// Order matters. Selection is cleared and the cells are redrawn before an entry is selected,
    /// so the highlight lands on freshly drawn cells.
    /// </summary>
    public void ShowUI()
    {
        ui.Show();
        ResetSelection();
        UpdateUI();
        SelectLastEntry();
    }

    public void HideUI()
    {
        ui.Hide();
    }

    /// <summary>
    /// Must run once before the page is used, because every cell interaction reaches this
    /// controller only through these subscriptions.
    /// </summary>
    void PrepareUI()
    {
        ui.InitializePageUI(gridSize);
        ui.OnCellSelected += HandleCellSelection;
        ui.OnSwapItems += HandleSwapClues;
        ui.OnStartDragging += HandleDragging;
        ui.OnItemActionRequested += HandleItemActionRequest;
        ui.OnPopupSelectButtonClicked += HandlePopupSelectClueButtonClick;
        ui.HideSelectCellPopup();
    }

    void CleanupUI()
    {
        ui.OnCellSelected -= HandleCellSelection;
        ui.OnSwapItems -= HandleSwapClues;
        ui.OnStartDragging -= HandleDragging;
        ui.OnItemActionRequested -= HandleItemActionRequest;
        ui.OnPopupSelectButtonClicked -= HandlePopupSelectClueButtonClick;
    }

    void ResetSelection()
    {
        ui.ResetSelection();
    }

    void UpdateUI()
    {
        ui.UpdateCells();
    }

    /// <summary>
    /// A null entry or a grid of zero cells shows the empty-description panel instead of a
    /// highlighted cell.
    /// </summary>
    void SelectEntry(ClueEntry entry)
    {
        if (entry != null && gridSize > 0)
        {
            ui.HideEmptyDescription();
            ui.ShowCluesDescription();
            ui.SelectCellByEntry(entry);
            return;
        }
        ui.HideCluesDescription();
        ui.ShowEmptyDescription();
    }

    void SetDescription(ClueEntry entry)
    {
        ClueInfo info = GetClueInfo(entry.Key);
        ui.SetDescription(info);
    }

    void SelectFirstEntry()
    {
        var entry = GetFirstEntry();
        SelectEntry(entry);
    }
    /// <summary>
    /// With no remembered entry, falls back to the entry appended last to the list, which is not
    /// necessarily the highest grid position.
    /// </summary>
    void SelectLastEntry()
    {
        if (LastEntry == null && data.Count > 0)
        {
            LastEntry = data[data.Count - 1];
        }
        SelectEntry(LastEntry);
    }

    /// <summary>
    /// Finds the lowest position below gridSize. Starting at gridSize means entries at or beyond
    /// the grid are never chosen. With gridSize 10 and positions 7 and 3, it picks 3. On ties the
    /// earlier list item wins, because the test is strict.
    /// </summary>
    ClueEntry GetFirstEntry()
    {
        ClueEntry firstEntry = null;
        int currentPosition = gridSize;
        foreach (var entry in data)
        {
            if (entry.Position < currentPosition)
            {
                currentPosition = entry.Position;
                firstEntry = entry;
            }
        }
        return firstEntry;
    }

    /// <summary>
    /// Starts at -1 so that any position of 0 or more qualifies. The comparison is strict, so the
    /// earliest entry wins a tie.
    /// </summary>
    public ClueEntry GetLastEntryByPos()
    {
        ClueEntry lastEntry = null;
        int currentPosition = -1;
        foreach (var entry in data)
        {
            if (entry.Position > currentPosition)
            {
                currentPosition = entry.Position;
                lastEntry = entry;
            }
        }
        return lastEntry;
    }

    public ClueEntry GetLastEntryInList()
    {
        if (data.Count > 0)
        {
            return data[data.Count - 1];
        }
        return null;
    }

    public ClueEntry GetEntryByKey(string key)
    {
        foreach (var entry in data)
        {
            if (key == entry.Key)
            {
                return entry;
            }
        }
        return null;
    }

    public ClueEntry GetEntryAtPos(int pos)
    {
        foreach (var entry in data)
        {
            if (entry.Position == pos)
            {
                return entry;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns false, and changes nothing, when the key is already present or every cell is taken.
    /// On success the new entry becomes LastEntry before the inventory page is opened.
    /// </summary>
    public bool AddClue(string key)
    {
        ClueEntry entryWithSameKey = GetEntryByKey(key);
        //Такой листок уже был добавлен в инвентарь
        if (entryWithSameKey != null)
        {
            return false;
        }

        int freePos = GetFreePosition();
        //Ошибка, нет свободных клеток
        if (freePos < 0)
        {
            return false;
        }

        var added = AddClueInFreeCell(freePos, key);
        LastEntry = added;
        GameScene.Instance.InventoryController.ShowInventoryUI(PageName.Clues);
        return true;
    }

    ClueEntry AddClueInFreeCell(int freePos, string key)
    {
        var entry = new ClueEntry(freePos, key);
        data.Add(entry);

        return entry;
    }

    /// <summary>
    /// Returns the lowest unoccupied cell index. With gridSize 10 and occupied positions 0, 1 and
    /// 3, it returns 2.
    /// </summary>
    int GetFreePosition()
    {
        HashSet<int> positions = new HashSet<int>();
        foreach (var item in data)
        {
            positions.Add(item.Position);
        }
        for (int position = 0; position < gridSize; position++)
        {
            if (!positions.Contains(position))
            {
                return position;
            }
        }
        //Ошибка, нет свободных клеток
        return -1;
    }

    void HandleItemActionRequest(int index)
    {
    }

    void HandleDragging(int index)
    {
        ClueEntry draggingEntry = GetEntryAtPos(index);
        if (draggingEntry == null)
        {
            return;
        }
        ClueInfo clueInfo = GetClueInfo(draggingEntry.Key);
        ui.CreateDraggedEvidence(clueInfo.SmallSprite);
    }

    /// <summary>
    /// Moves the dragged entry into the target cell. If the target held an entry, that entry goes
    /// to the source cell, so dragging 2 onto an occupied 5 swaps them. Otherwise the source cell
    /// is reset to empty. The source cell is deselected first so its highlight does not stay
    /// behind.
    /// </summary>
    void HandleSwapClues(int draggingClueIndex, int droppedOnClueIndex)
    {
        ui.DeselectCellByPos(draggingClueIndex);
        var draggingClue = GetEntryAtPos(draggingClueIndex);
        var droppedClue = GetEntryAtPos(droppedOnClueIndex);

        draggingClue.ChangePosition(droppedOnClueIndex);
        ui.UpdateOneCellByEntry(draggingClue);
        ui.SelectCellByEntry(draggingClue);

        ClueInfo clue = GetClueInfo(draggingClue.Key);
        ui.SetDescription(clue);

        if (droppedClue != null)
        {
            droppedClue.ChangePosition(draggingClueIndex);
            ui.UpdateOneCellByEntry(droppedClue);
        }
        else
        {
            ui.ResetOneCell(draggingClueIndex);
        }
    }

    /// <summary>
    /// An empty cell clears the description and leaves SelectedEntry unchanged.
    /// </summary>
    void HandleCellSelection(int cellPos)
    {
        var entry = GetEntryAtPos(cellPos);
        if (entry != null)
        {
            ClueInfo clue = GetClueInfo(entry.Key);
            ui.SetDescription(clue);
            SelectedEntry = entry;
            TryShowPopupSelectClue(cellPos);
        }
        else
        {
            ui.ResetDescription();
        }
    }

    /// <summary>
    /// Each table line is split on ';', with field 0 as the lookup key and field 1 as the value.
    /// The key suffixes pick the title and description lines, and a later matching line overwrites
    /// an earlier one. Sprites come from two Resources folders under the same key.
    /// </summary>
    public ClueInfo GetClueInfo(string key)
    {
        var info = new ClueInfo();
        info.Key = key;
        info.SmallSprite = Resources.Load<Sprite>("CluesIcons/" + key);
        info.FullSprite = Resources.Load<Sprite>("CluesDecriptionIcons/" + key);
        foreach (string item in Game.Instance.CluesDataFile)
        {
            string[] parts = item.Split(';');
            string fileKey = parts[0];
            if (fileKey == key + "_title_rus")
            {
                info.Title = parts[1];
            }
            if (fileKey == key + "_description_rus")
            {
                info.Description = parts[1];
            }
        }
        return info;
    }

    /// <summary>
    /// In Default mode the popup is hidden, so plain browsing never offers the select button.
    /// </summary>
    private void TryShowPopupSelectClue(int cellPos)
    {
        if (SelectMode == ClueSelectMode.Default)
        {
            ui.HideSelectCellPopup();
            return;
        }

        var cell = ui.GetCellByPos(cellPos);
        ui.ShowSelectButtonPopup(cell);
    }

    public void HideSelectCellPopup()
    {
        ui.HideSelectCellPopup();
    }
    #region Select From Inventory
    /// <summary>
    /// Acts on the entry last chosen in HandleCellSelection. Asking and charging close the
    /// inventory before handing that entry's key on, while FindVariance does not use the selected
    /// entry here.
    /// </summary>
    private void HandlePopupSelectClueButtonClick()
    {
        switch (SelectMode)
        {
            case ClueSelectMode.FindVariance:
                GameScene.Instance.VarianceController.AddVariance();
                break;
            case ClueSelectMode.AskAboutClue:
                GameScene.Instance.InventoryController.HideInventoryUI();
                GameScene.Instance.DialogueController.AskAbout(SelectedEntry.Key);
                break;
            case ClueSelectMode.Charge:
                GameScene.Instance.InventoryController.HideInventoryUI();
                GameScene.Instance.InterrogationController.TryToCharge(SelectedEntry.Key);
                break;
            case ClueSelectMode.Default:
            default: break;
        }
    }
    #endregion
}
