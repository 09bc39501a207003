/*
 * Runs the panel where the player asks the current character about a suspect from the dossier list
 * in the game state. Awake builds the grid and wires its events, and ShowUI redraws the cells and
 * highlights the newest suspect. A click on a filled cell sets SelectedEntry and opens a popup
 * over that cell. Confirming the popup records the character–suspect pair once, asks the dialogue
 * controller and closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class AskAboutSuspectController : MonoBehaviour
{
    [SerializeField] private int gridSize = 15;
    [SerializeField] private AskAboutSuspectUI ui;
    
    /// <summary>
    /// This is read from the game state each time, so the list is never a stale copy.
    /// </summary>
    private List<SuspectEntry> data => Game.Instance.GameState.DossierData;
    
    public SuspectEntry SelectedEntry { get; protected set; }
    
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
    /// The panel is activated before the refresh and highlight, so its OnEnable handlers are
    /// attached first. The highlight goes to the last suspect in list order.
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
        // gridSize is passed on here, but the suspect UI takes its cells from its own children, so
        // the cell count comes from the scene.
        ui.InitializePageUI(gridSize);
        
        ui.OnCellSelected += HandleCellSelection;
        ui.OnPopupSelectButtonClicked += HandlePopupSelectSuspectButtonClick;
        ui.OnClosingButtonClicked += HideUI;

        ui.HideSelectCellPopup();
    }

    private void CleanupUI()
    {
        ui.OnCellSelected -= HandleCellSelection;
        ui.OnPopupSelectButtonClicked -= HandlePopupSelectSuspectButtonClick;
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

    private void SelectEntry(SuspectEntry entry)
    {
        if (entry == null || gridSize <= 0) return;
        ui.SelectCellByEntry(entry);
    }

    private void SelectFirstEntry()
    {
        SuspectEntry entry = GetFirstEntry();
        SelectEntry(entry);
    }

    private void SelectLastEntry()
    {
        if (data.Count < 1) return;
        var entry = data[^1];
        SelectEntry(entry);
    }

#endregion

#region Data Handlers
    
    private SuspectEntry GetFirstEntry()
    {
        SuspectEntry firstEntry = null;
        // Only positions below gridSize count. With positions 5, 2 and 16 on a grid of 15, the
        // suspect at 2 is returned, or null if none qualify.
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

    public SuspectEntry GetLastEntryByPos()
    {
        SuspectEntry lastEntry = null;
        // Starting below every valid position lets position 0 win, and on equal positions the
        // first one found is kept.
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

    public SuspectEntry GetLastEntryInList()
    {
        if (data.Count <= 0) return null;
        return data[^1];
    }

    public SuspectEntry GetEntryByKey(string key)
    {
        foreach (var entry in data)
        {
            if (entry.Key == key) return entry;
        }

        return null;
    }

    public SuspectEntry GetEntryAtPos(int pos)
    {
        foreach (var entry in data)
        {
            if (entry.Position == pos) return entry;
        }

        return null;
    }

    private void HandleCellSelection(int cellPos)
    {
        SuspectEntry entry = GetEntryAtPos(cellPos);
        // An empty cell does not clear SelectedEntry, so the popup opens only for filled cells.
        if (entry == null) return;
        SelectedEntry = entry;
        ShowPopupSelectSuspect(cellPos);
    }

#endregion

#region Gameplay

    public Sprite GetSprite(string key)
    {
        // Suspect icons load from the AskSuspectIcons folder in Resources, and a missing icon
        // makes the UI reset the cell.
        return Resources.Load<Sprite>("AskSuspectIcons/" + key);
    }

    private void ShowPopupSelectSuspect(int cellPos)
    {
        var cell = ui.GetCellByPos(cellPos);
        ui.ShowSelectButtonPopup(cell);
    }

    public void HideSelectCellPopup()
    {
        ui.HideSelectCellPopup();
    }

    public bool IsSuspectAsked(string characterKey, string suspectKey)
    {
        var suspectsAsked = Game.Instance.GameState.SuspectsAsked;
        for (int i = 0; i < suspectsAsked.Count; i++)
        {
            var suspectAsked = suspectsAsked[i];
            if (characterKey == suspectAsked.CharacterKey && suspectKey == suspectAsked.SuspectKey)
                return true;
        }
        return false;
    }
    
    private void HandlePopupSelectSuspectButtonClick()
    {
        // This is the same lookup as IsSuspectAsked done inline, and the scan stops at the first
        // matching pair for this character and suspect.
        bool isAsked = false;
        var suspectAskedList = Game.Instance.GameState.SuspectsAsked;
        foreach (var suspectAsked in suspectAskedList)
        {
            if (suspectAsked.CharacterKey == currentCharacter.Key 
                && suspectAsked.SuspectKey == SelectedEntry.Key)
            {
                isAsked = true;
                break;
            }
        }
        
        // Adding only when the pair is absent keeps one record per pair, however often the same
        // question is asked.
        if (!isAsked)
        {
            var suspectAsked = new SuspectAsked(currentCharacter.Key, SelectedEntry.Key);
            Game.Instance.GameState.SuspectsAsked.Add(suspectAsked);
        }
            
        GameScene.Instance.DialogueController.AskAbout(SelectedEntry.Key);
        HideUI();
    }
    
#endregion
}
