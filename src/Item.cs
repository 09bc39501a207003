/*
 * Makes a clickable world sprite act as a clue. The first successful add through the clues
 * controller marks it found and records its key in the game state. Later clicks show the shared
 * clue popup beside it. Pointer enter and exit swap the sprite between default and highlight. For
 * a found and selected item, they also cancel or start the popup's delayed hide, so the pointer
 * can move from the item to the popup without closing it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Item : MonoBehaviour
{
    [SerializeField] private string key;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Sprite defaultSprite;
    [SerializeField] private Sprite highlightSprite;
    [SerializeField] private Transform popupPosition;
    
    public bool IsPointerEnter { get; set; }
    private CluesController cluesController => GameScene.Instance.CluesController;
    private PopupClueInfoUI popupClueInfoUI => GameScene.Instance.PopupsController.PopupClueInfoUI;
    private bool isFound;
    private bool isSelect;

    private List<string> foundClues => Game.Instance.GameState.FoundClues;

    private void Start()
    {
        IsPointerEnter = false;
        isSelect = false;
        
        // Found status is restored from the keys already recorded in the game state.
        if (foundClues.Contains(key))
        {
            isFound = true;
        }
    }

    public void TryAddToInventory()
    {
        if (cluesController.AddClue(key))
        {
            isFound = true;
            foundClues.Add(key);
        }
        else
        {
            isSelect = true;
            popupClueInfoUI.Show(popupPosition.position, this);
            ClueInfo clue = GameScene.Instance.CluesController.GetClueInfo(key);
            popupClueInfoUI.SetText(clue.Description);
            spriteRenderer.sprite = highlightSprite;
        }
    }
    
    public void OnPointerEnter()
    {
        spriteRenderer.sprite = highlightSprite;
        IsPointerEnter = true;

        if (isFound && isSelect)
        {
            popupClueInfoUI.StopHideCoroutine();
        }
    }
    
    public void OnPointerExit()
    {
        IsPointerEnter = false;

        // Only a found, selected item passes hiding to the popup. In every other case the
        // highlight is simply dropped.
        if (isFound && isSelect && !popupClueInfoUI.IsPointerEnter)
        {
            popupClueInfoUI.HideWithDelay();
        }
        else
        {
            spriteRenderer.sprite = defaultSprite;
        }
    }

    public void SetDefaultState()
    {
        spriteRenderer.sprite = defaultSprite;
        isSelect = false;
    }
}
