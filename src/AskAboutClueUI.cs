/*
 * Owns the grid of clue cells for the ask-about panel and turns clicks into events for its
 * controller. The cells are created at runtime, and each is filled from the clue at the same
 * position with an icon and an asked state for the current character. A cell click is reported
 * upward as a grid position through OnCellSelected, while the popup and close buttons raise their
 * own events. The controller answers these by showing the popup or closing the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AskAboutClueUI : MonoBehaviour
{
    [SerializeField] protected List<AskAboutCellUI> uiCells;
    [SerializeField] protected RectTransform contentPanel;
    [SerializeField] protected AskAboutCellUI cellPrefab;
    [SerializeField] private CloseButton closeButton;

    [Header("Popup Select Clue")]
    [SerializeField] protected PopupSelectEntryUI popupSelectButtonUI;

    public event Action<int> OnCellSelected;
    public event Action OnPopupSelectButtonClicked;
    public event Action OnClosingButtonClicked;
    
    public AskAboutCellUI CurrentSelectedCell { get; set; }
    
    private CluesController cluesController => GameScene.Instance.CluesController;
    private AskAboutClueController askAboutClueController => GameScene.Instance.AskAboutClueController;
    
#region UI Logics

    /// <summary>
    /// Handlers are attached only while the panel is active, so clicks on a hidden panel raise no
    /// events.
    /// </summary>
    private void OnEnable()
    {
        popupSelectButtonUI.OnClicked += HandleSelectButtonClick;
        closeButton.OnClicked += HandleClosingButtonClick;
        foreach (var cell in uiCells)
        {
            cell.OnCellSelected += HandleCellSelection;
        }
    }

    private void OnDisable()
    {
        popupSelectButtonUI.OnClicked -= HandleSelectButtonClick;
        closeButton.OnClicked -= HandleClosingButtonClick;
        // Hiding clears the popup and highlights, so the next opening starts without a stale
        // selection.
        HideSelectCellPopup();
        ResetSelection();
        foreach (var cell in uiCells)
        {
            cell.OnCellSelected -= HandleCellSelection;
        }
    }

    public void InitializePageUI(int gridSize)
    {
        // This replaces any serialized cell list. Cell i gets Index i and sits at list index i,
        // which is what links a ClueEntry.Position to its cell.
        uiCells = new List<AskAboutCellUI>();
        for (int i = 0; i < gridSize; i++)
        {
            var cell = Instantiate(cellPrefab, contentPanel);
            cell.Index = i;
            uiCells.Add(cell);
        }

        // Forcing the rebuild gives the new cells their layout positions immediately instead of at
        // the end of the frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(contentPanel);
    }
    
    public void Show()
    {
        gameObject.SetActive(true);
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateCells()
    {
        for (int pos = 0; pos < uiCells.Count; pos++)
        {
            UpdateOneCellByPos(pos);
        }
    }

    public void UpdateOneCellByPos(int position)
    {
        if (position >= uiCells.Count || position < 0) return;

        // The entry comes from CluesController, while the sprite and asked state come from the
        // ask-about controller. An empty position clears its cell.
        var entry = cluesController.GetEntryAtPos(position);
        if (entry == null)
        {
            uiCells[position].ResetData();
            return;
        }
            
        UpdateOneCellByEntry(entry);
    }

    public void UpdateOneCellByEntry(ClueEntry entry)
    {
        if (entry.Position >= uiCells.Count || entry.Position < 0) return;
        
        var sprite = GameScene.Instance.AskAboutClueController.GetSprite(entry.Key);
        // A clue with no icon under CluesIcons/ in Resources is shown as an empty cell.
        if (sprite != null)
        {
            uiCells[entry.Position].SetData(sprite);
            // Asked state is tracked per character, so a clue asked of one character stays bright
            // in another character's panel.
            if (askAboutClueController.IsClueAsked(GameScene.Instance.DialogueController.CurrentCharacter.Key, entry.Key))
            {
                uiCells[entry.Position].SetAskedState(true);
            }
            else
            {
                uiCells[entry.Position].SetAskedState(false);
            }
        }
        else uiCells[entry.Position].ResetData();
    }

    public void SelectCellByEntry(ClueEntry entry)
    {
        uiCells[entry.Position].Select();
    }

    public void DeselectCellByPos(int position)
    {
        uiCells[position].Deselect();
    }
    
    public void ResetSelection()
    {
        DeselectAllCells();
    }

    protected void DeselectAllCells()
    {
        foreach (var cell in uiCells)
        {
            cell.Deselect();
        }
    }

    public void ResetOneCell(int cellPos)
    {
        uiCells[cellPos].ResetData();
    }
    
    private void HandleCellSelection(CellUI cell)
    {
        if (cell is not AskAboutCellUI castedCell) return;
        // The list index is the grid position reported upward. A cell that is not in this grid
        // gives -1 and is ignored.
        int pos = uiCells.IndexOf(castedCell);
        if (pos == -1) return;

        // Only one cell stays highlighted. Clicking the current cell again keeps it selected and
        // still raises the event.
        if (castedCell != CurrentSelectedCell)
            CurrentSelectedCell?.Deselect();

        CurrentSelectedCell = castedCell;
        OnCellSelected?.Invoke(pos);
    }

    public AskAboutCellUI GetCellByPos(int position)
    {
        return uiCells[position];
    }
    
    public void ShowSelectButtonPopup(AskAboutCellUI selectedCell)
    {
        RectTransform targetCell = selectedCell.GetComponent<RectTransform>();

        popupSelectButtonUI.Show(targetCell);
    }

    public void HideSelectCellPopup()
    {
        popupSelectButtonUI.Hide();
    }

    private void HandleSelectButtonClick()
    {
        OnPopupSelectButtonClicked?.Invoke();
    }

    private void HandleClosingButtonClick()
    {
        OnClosingButtonClicked?.Invoke();
    }
    
#endregion
}
