/*
 * Drives the panel where the player asks the current character about a collected clue, working
 * over the clue list held in the game state. Awake builds the UI grid and subscribes to its
 * events, and ShowUI redraws every cell and highlights the newest clue. Clicking a filled cell
 * stores it as SelectedEntry and opens a popup over it. Confirming the popup records the
 * character–clue pair, starts the question in the dialogue controller and closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class AskAboutClueController : MonoBehaviour
{
    /// <summary>
    /// This is the number of cells the UI builds, so only positions 0 to gridSize - 1 have a cell.
    /// </summary>
    [SerializeField] private int gridSize = 15;
    [SerializeField] private AskAboutClueUI ui;
    
    /// <summary>
    /// This is read from the game state on every access, so clues added since the last opening are
    /// included.
    /// </summary>
    private List<ClueEntry> data => Game.Instance.GameState.CluesData;
    
    public ClueEntry SelectedEntry { get; protected set; }
    
    private Character currentCharacter => GameScene.Instance.DialogueController.CurrentCharacter;

    private void Awake()
    {
        PrepareUI();
    }

    private void OnDestroy()
    {
        CleanupUI();
    }

    /// <summary>
    /// The UI is activated first, which runs its OnEnable subscriptions. Old highlights are then
    /// cleared, cells are rebuilt from the current state, and the last-added clue is highlighted.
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

#region UI Logics

    private void PrepareUI()
    {
        // Cells must exist before the events are wired, and the popup starts hidden until a filled
        // cell is clicked.
        ui.InitializePageUI(gridSize);
        
        ui.OnCellSelected       += HandleCellSelection;
        ui.OnPopupSelectButtonClicked += HandlePopupSelectClueButtonClick;
        ui.OnClosingButtonClicked += HideUI;

        ui.HideSelectCellPopup();
    }

    private void CleanupUI()
    {
        ui.OnCellSelected       -= HandleCellSelection;
        ui.OnPopupSelectButtonClicked -= HandlePopupSelectClueButtonClick;
        ui.OnClosingButtonClicked -= HideUI;
    }

    private void ResetSelection()
    {
        ui.ResetSelection();
    }

    private void UpdateUI()
    {
        ui.UpdateCells();
    }

    private void SelectEntry(ClueEntry entry)
    {
        // An entry whose Position lies outside the grid has no cell to select.
        if (entry == null || entry.Position < 0 || entry.Position >= gridSize) return;
        ui.SelectCellByEntry(entry);
    }

    private void SelectFirstEntry()
    {
        ClueEntry entry = GetFirstEntry();
        SelectEntry(entry);
    }

    private void SelectLastEntry()
    {
        if (data.Count < 1) return;
        // This picks the last clue in list order, not the one at the highest position. With
        // positions 4 and 2 added in that order, cell 2 is highlighted.
        var entry = data[^1];
        SelectEntry(entry);
    }

#endregion

#region Data Handlers
    
    private ClueEntry GetFirstEntry()
    {
        ClueEntry firstEntry = null;
        // Starting at gridSize means only entries inside the grid compete. For positions 7, 3 and
        // 20 on a grid of 15, the entry at 3 wins, and null is returned if none is below 15.
        int minPos = gridSize;

        foreach (var entry in data)
        {
            if (entry.Position < minPos)
            {
                minPos = entry.Position;
                firstEntry = entry;
            }
        }

        return firstEntry;
    }

    public ClueEntry GetLastEntryByPos()
    {
        ClueEntry lastEntry = null;
        // Starting at -1 lets position 0 win, and ties keep the earlier entry because the test is
        // strictly greater.
        int maxPos = -1;

        foreach (var entry in data)
        {
            if (entry.Position > maxPos)
            {
                maxPos = entry.Position;
                lastEntry = entry;
            }
        }

        return lastEntry;
    }

    public ClueEntry GetLastEntryInList()
    {
        if (data.Count <= 0) return null;
        return data[^1];
    }

    public ClueEntry GetEntryByKey(string key)
    {
        foreach (var entry in data)
        {
            if (entry.Key == key) return entry;
        }

        return null;
    }

    public ClueEntry GetEntryAtPos(int pos)
    {
        foreach (var entry in data)
        {
            if (entry.Position == pos) return entry;
        }

        return null;
    }

    private void HandleCellSelection(int cellPos)
    {
        ClueEntry entry = GetEntryAtPos(cellPos);
        // Clicks on empty cells are ignored and leave the previous SelectedEntry in place.
        if (entry == null) return;
        SelectedEntry = entry;
        ShowPopupSelectClue(cellPos);
    }

#endregion

#region Gameplay

    public Sprite GetSprite(string key)
    {
        return Resources.Load<Sprite>("CluesIcons/" + key);
    }

    private void ShowPopupSelectClue(int cellPos)
    {
        var cell = ui.GetCellByPos(cellPos);
        ui.ShowSelectButtonPopup(cell);
    }

    public void HideSelectCellPopup()
    {
        ui.HideSelectCellPopup();
    }

    public bool IsClueAsked(string characterKey, string clueKey)
    {
        var cluesAsked = Game.Instance.GameState.CluesAsked;
        for (int i = 0; i < cluesAsked.Count; i++)
        {
            var clueAsked = cluesAsked[i];
            if (characterKey == clueAsked.CharacterKey && clueKey == clueAsked.ClueKey) return true;
        }
        return false;
    }
    
    private void HandlePopupSelectClueButtonClick()
    {
        // The pair is stored only once, so repeat questions add no duplicate, and the cell shows
        // as asked the next time the grid is refreshed.
        if (!IsClueAsked(currentCharacter.Key, SelectedEntry.Key))
        {
            var clueAsked = new ClueAsked(currentCharacter.Key, SelectedEntry.Key);
            Game.Instance.GameState.CluesAsked.Add(clueAsked);
        }
            
        GameScene.Instance.DialogueController.AskAbout(SelectedEntry.Key);
        HideUI();
    }
    
#endregion
}
