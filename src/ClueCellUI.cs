/*
 * Clue cell that reports drag start, drag end and drops onto it as events; drag start is reported
 * only for a filled cell.
 */
using UnityEngine.EventSystems;

public class ClueCellUI : CellUI, IBeginDragHandler, IEndDragHandler, IDropHandler, IDragHandler
{
    public event System.Action<ClueCellUI> OnCellDroppedOn;
    public event System.Action<ClueCellUI> OnClueBeginDrag;
    public event System.Action<ClueCellUI> OnClueEndDrag;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!IsEmpty)
            OnClueBeginDrag?.Invoke(this);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        OnClueEndDrag?.Invoke(this);
    }

    public void OnDrop(PointerEventData eventData)
    {
        OnCellDroppedOn?.Invoke(this);
    }

    /// <summary>
    /// Having an IDragHandler is what makes the event system pick this object as the drag target,
    /// so begin and end drag reach it.
    /// </summary>
    public void OnDrag(PointerEventData eventData) { }
}
