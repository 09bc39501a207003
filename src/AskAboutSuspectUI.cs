/*
 * Shows the suspect grid of the ask-about panel and reports clicks to its controller. Unlike the
 * clue grid, it does not create cells but collects the cell components already under its object,
 * including inactive ones. Each cell is filled from the dossier entry at its position with an icon
 * and an asked marker for the current character. Clicks on cells, the popup button and the close
 * button are passed on as events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AskAboutSuspectUI : MonoBehaviour
{
    [SerializeField] protected List<AskAboutCellUI> uiCells;
    [SerializeField] protected RectTransform contentPanel;
    [SerializeField] protected AskAboutCellUI cellPrefab;
    [SerializeField] private CloseButton closeButton;

    [Header("Popup Select Suspect")]
    [SerializeField] protected PopupSelectEntryUI popupSelectButtonUI;

    public event Action<int> OnCellSelected;
    public event Action OnPopupSelectButtonClicked;
    public event Action OnClosingButtonClicked;
    
    public AskAboutCellUI CurrentSelectedCell { get; set; }
    
    private DossierController dossierController => GameScene.Instance.DossierController;
    private AskAboutSuspectController askAboutSuspectController => GameScene.Instance.AskAboutSuspectController;
    
#region UI Logics

    private void OnEnable()
    {
        popupSelectButtonUI.OnClicked += HandleSelectButtonClick;
        closeButton.OnClicked += HandleClosingButtonClick;
        // Subscriptions follow the panel's active state, so a hidden panel forwards no cell
        // clicks.
        foreach (var cell in uiCells)
        {
            cell.OnCellSelected += HandleCellSelection;
        }
    }

    private void OnDisable()
    {
        popupSelectButtonUI.OnClicked -= HandleSelectButtonClick;
        closeButton.OnClicked -= HandleClosingButtonClick;
        // The popup and highlights are cleared on hide, so reopening starts fresh.
        HideSelectCellPopup();
        ResetSelection();
        foreach (var cell in uiCells)
        {
            cell.OnCellSelected -= HandleCellSelection;
        }
    }

    public void InitializePageUI(int gridSize)
    {
        // Grid positions follow the hierarchy order of these children, with the first one found at
        // position 0. Passing true also picks up inactive cells.
        uiCells = GetComponentsInChildren<AskAboutCellUI>(true).ToList();
            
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

        // The entry comes from DossierController, not from this panel's controller, which supplies
        // only icons and asked state.
        var entry = dossierController.GetEntryAtPos(position);
        if (entry == null)
        {
            uiCells[position].ResetData();
            return;
        }
            
        UpdateOneCellByEntry(entry);
    }

    public void UpdateOneCellByEntry(SuspectEntry entry)
    {
        if (entry.Position >= uiCells.Count || entry.Position < 0) return;
        
        var sprite = askAboutSuspectController.GetSprite(entry.Key);
        // A missing icon under AskSuspectIcons/ clears the cell rather than showing it without a
        // picture.
        if (sprite != null)
        {
            uiCells[entry.Position].SetData(sprite);
            // This is checked for the character currently in dialogue, so a suspect asked of one
            // character is dimmed only in that character's panel.
            if (askAboutSuspectController.IsSuspectAsked(GameScene.Instance.DialogueController.CurrentCharacter.Key, entry.Key))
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

    public void SelectCellByEntry(SuspectEntry entry)
    {
        // Position is used directly as the list index, matching the hierarchy order set in
        // InitializePageUI.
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
        // The reported position is the cell's index in uiCells. Cells outside this grid give -1
        // and raise nothing.
        int pos = uiCells.IndexOf(castedCell);
        if (pos == -1) return;

        // Deselecting the previous cell first keeps a single highlight, and clicking the same cell
        // again skips that step.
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
