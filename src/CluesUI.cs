/*
 * Displays the clue page as a grid of ClueCellUI cells whose contents come from CluesController by
 * position, and turns cell clicks, drags and drops into index-based Actions for another object to
 * handle. Selection is tracked in CurrentSelectedCell, and an active drag in
 * currentlyDraggedClueIndex, which stays -1 when no drag is running. A drag runs HandleBeginDrag,
 * then HandleSwap if it is released over a cell, then HandleEndDrag, which hides the mouse
 * follower and clears the index. Side panels show the selected clue's full sprite and text, or an
 * empty-page message.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CluesUI : MonoBehaviour, IPageUI
{
    [SerializeField]
    protected RectTransform contentPanel;
    [SerializeField]
    protected ClueCellUI cellPrefab;
    [SerializeField]
    private GameObject cluesDescription;
    [SerializeField]
    private GameObject emptyDescription;
    [SerializeField]
    private Image selectedClueImage;
    [SerializeField]
    private TextMeshProUGUI selectedClueTitle;
    [SerializeField]
    private TextMeshProUGUI selectedClueDesription;
    [SerializeField]
    private UIMouseFollower mouseFollower;

    [Header("Popup Select Clue")]
    [SerializeField]
    protected PopupSelectEntryUI popupSelectButtonUI;

    // list of cells in the clues UI
    [SerializeField]
    protected List<ClueCellUI> uiCells = new();

    private int currentlyDraggedClueIndex = -1;
    public System.Action<int> OnCellSelected;
    public System.Action OnPopupSelectButtonClicked;
    public System.Action<int> OnStartDragging;
    public System.Action<int> OnItemActionRequested;
    public System.Action<int, int> OnSwapItems;

    public ClueCellUI CurrentSelectedCell { get; set; }

    private CluesController CluesController
    {
        get { return GameScene.Instance.CluesController; }
    }

    private VarianceController VarianceController
    {
        get { return GameScene.Instance.VarianceController; }
    }

    /// <summary>
    /// Handlers attach only to cells already in uiCells at enable time, and OnDisable detaches that
    /// same set.
    /// </summary>
    void OnEnable()
    {
        popupSelectButtonUI.OnClicked += HandleSelectButtonClick;

        mouseFollower.Toggle(false);

        foreach (ClueCellUI item in uiCells)
        {
            item.OnCellSelected += HandleCellSelection;
            item.OnClueBeginDrag += HandleBeginDrag;
            item.OnCellDroppedOn += HandleSwap;
            item.OnClueEndDrag += HandleEndDrag;
        }
    }

    void OnDisable()
    {
        popupSelectButtonUI.OnClicked -= HandleSelectButtonClick;

        // Clears popup, drag and selection state so the page reopens with nothing selected or
        // dragged.
        mouseFollower.Toggle(false);
        HideSelectCellPopup();
        ResetDraggedClue();
        ResetSelection();

        foreach (ClueCellUI item in uiCells)
        {
            item.OnCellSelected -= HandleCellSelection;
            item.OnClueBeginDrag -= HandleBeginDrag;
            item.OnCellDroppedOn -= HandleSwap;
            item.OnClueEndDrag -= HandleEndDrag;
        }
    }

    public void InitializePageUI(int gridSize)
    {
        // Cells get Index 0..gridSize-1 in creation order, matching their list position; the
        // forced rebuild lays the grid out within the same frame.
        for (int i = 0; i < gridSize; i++)
        {
            var entry = Instantiate(cellPrefab, contentPanel);
            entry.Index = i;
            uiCells.Add(entry);
        }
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
        for (int i = 0; i < uiCells.Count; i++)
        {
            UpdateOneCellByPos(i);
        }
    }

    public void UpdateOneCellByEntry(ClueEntry entry)
    {
        // Out-of-range positions are ignored, and a clue whose info has no small sprite leaves the
        // cell empty.
        if (entry.Position >= uiCells.Count || entry.Position < 0)
            return;

        var info = CluesController.GetClueInfo(entry.Key);
        if (info.SmallSprite != null)
        {
            uiCells[entry.Position].SetData(info.SmallSprite);
        }
        else
        {
            uiCells[entry.Position].ResetData();
        }
    }

    public void UpdateOneCellByPos(int position)
    {
        if (position >= uiCells.Count || position < 0)
            return;

        // No entry at this position empties the cell.
        var clueEntry = CluesController.GetEntryAtPos(position);
        if (clueEntry == null)
        {
            uiCells[position].ResetData();
        }
        else
        {
            UpdateOneCellByEntry(clueEntry);
        }
    }

    /// <summary>
    /// Expects entry.Position within 0..uiCells.Count-1. Select also raises the cell's
    /// OnCellSelected, so HandleCellSelection runs and this page's OnCellSelected fires too.
    /// </summary>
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
        ResetDescription();
        DeselectAllCells();
    }

    protected void DeselectAllCells()
    {
        foreach (ClueCellUI item in uiCells)
        {
            item.Deselect();
        }
    }

    public void ResetOneCell(int cellPos)
    {
        uiCells[cellPos].ResetData();
    }

    private void HandleBeginDrag(ClueCellUI clueCell)
    {
        // Selecting the cell runs HandleCellSelection first, so OnCellSelected reaches listeners
        // before OnStartDragging; empty cells and cells outside uiCells start no drag.
        int index = uiCells.IndexOf(clueCell);
        if (index == -1 || clueCell.IsEmpty)
            return;
        currentlyDraggedClueIndex = index;
        clueCell.Select();
        OnStartDragging?.Invoke(index);
    }

    // Creates the clue image that follows the mouse.
    public void CreateDraggedEvidence(Sprite sprite)
    {
        mouseFollower.Toggle(true);
        mouseFollower.SetData(sprite);
    }

    private void HandleEndDrag(ClueCellUI clueCell)
    {
        // Does nothing when no drag was recorded, for example after a drag that began on an empty
        // cell.
        if (currentlyDraggedClueIndex < 0 || currentlyDraggedClueIndex >= uiCells.Count)
            return;
        ResetDraggedClue();
    }

    private void ResetDraggedClue()
    {
        mouseFollower.Toggle(false);
        currentlyDraggedClueIndex = -1;
    }

    // check if Item is Swapable?
    private void HandleSwap(ClueCellUI clueCell)
    {
        // The event system delivers the drop before end drag, so the dragged index is still set
        // here. With cell 2 dragged onto cell 5, this raises OnSwapItems(2, 5); dropping a cell
        // onto itself raises (i, i).
        int index = uiCells.IndexOf(clueCell);
        if (index == -1 || currentlyDraggedClueIndex == -1)
            return;
        OnSwapItems?.Invoke(currentlyDraggedClueIndex, index);
    }

    public void ResetDescription()
    {
        // Hides the image and blanks both texts so no earlier clue stays visible.
        selectedClueImage.gameObject.SetActive(false);
        selectedClueTitle.text = "";
        selectedClueDesription.text = "";
    }

    public void SetDescription(ClueInfo clue)
    {
        selectedClueImage.gameObject.SetActive(true);
        selectedClueImage.sprite = clue.FullSprite;
        selectedClueImage.preserveAspect = true;
        selectedClueTitle.text = clue.Title;
        selectedClueDesription.text = clue.Description;
    }

    private void HandleCellSelection(CellUI cell)
    {
        var clueCell = cell as ClueCellUI;
        if (clueCell == null)
            return;
        var index = uiCells.IndexOf(clueCell);

        if (index == -1)
            return;

        // Reselecting the current cell keeps it selected, while choosing any other cell clears the
        // previous border.
        if (clueCell != CurrentSelectedCell)
            CurrentSelectedCell?.Deselect();
        CurrentSelectedCell = clueCell;
        OnCellSelected?.Invoke(index);
    }

    private void HandleShowCellActions(CellUI item)
    {
    }

    public ClueCellUI GetCellByPos(int position)
    {
        return uiCells[position];
    }

    public void ShowSelectButtonPopup(ClueCellUI selectedCell)
    {
        // The popup is placed using the selected cell's RectTransform.
        var rectTransform = selectedCell.GetComponent<RectTransform>();
        popupSelectButtonUI.Show(rectTransform);
    }

    public void HideSelectCellPopup()
    {
        // Also resets the controller's select mode to Default.
        CluesController.SelectMode = ClueSelectMode.Default;
        popupSelectButtonUI.Hide();
    }

    private void HandleSelectButtonClick()
    {
        OnPopupSelectButtonClicked?.Invoke();
    }

    public void ShowCluesDescription()
    {
        cluesDescription.SetActive(true);
    }

    public void HideCluesDescription()
    {
        cluesDescription.SetActive(false);
    }

    public void ShowEmptyDescription()
    {
        emptyDescription.SetActive(true);
    }

    public void HideEmptyDescription()
    {
        emptyDescription.SetActive(false);
    }
}
