/*
 * One clickable protocol line that reports right and left clicks with itself as the argument. It
 * also holds the speaker name and list index that InterrogationUI uses for selection.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ProtocolEntryUI : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] TextMeshProUGUI lineTMP;
    public bool IsLieFound { get; set; }
    public string CharacterName { get; set; }
    public int Index { get; set; }

    public event Action<ProtocolEntryUI> OnLeftMouseBtnClicked;
    public event Action<ProtocolEntryUI> OnRightMouseBtnClicked;

    /// <summary>
    /// Lines already marked as a found lie ignore every click, so they cannot be selected again.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (IsLieFound)
        {
            return;
        }

        if(eventData.button==PointerEventData.InputButton.Right)
        {
            OnRightMouseBtnClicked?.Invoke(this);
        }
        else if(eventData.button == PointerEventData.InputButton.Left)
        {
            OnLeftMouseBtnClicked?.Invoke(this);
        }
    }

    /// <summary>
    /// Highlighted lines turn orange. Unhighlighting sets the text to black instead of restoring an
    /// earlier color.
    /// </summary>
    public void SetHighlight(bool value)
    {
        if (value)
        {
            lineTMP.color = new Color(1, 0.5f, 0);
        }
        else
        {
            lineTMP.color = new Color(0, 0, 0);
        }
    }

    public void SetFontBold()
    {
        lineTMP.fontStyle = FontStyles.Bold;
    }

    public void SetData(string characterName, string text, int entryIndex)
    {
        lineTMP.text = text;
        CharacterName = characterName;
        Index = entryIndex;
    }

    public void SetText(string text)
    {
        lineTMP.text = text;
    }
}
