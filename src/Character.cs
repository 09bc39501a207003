/*
 * Represents a character in the scene who can be talked to and is highlighted on hover. Talking
 * opens dialogue through the dialogue controller and hides the character once the dialogue has
 * started.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Character : MonoBehaviour
{
    [SerializeField] private string key;
    
    [SerializeField] private SpriteRenderer spriteRenderer;
    
    [SerializeField] private Sprite defaultSprite;
    [SerializeField] private Sprite highlightSprite;
    
    private Dictionary<string, int> characterDialogueBlockNumber => Game.Instance.GameState.CharacterDialogueBlockNumber;
    
    private DialogueController dialogueController => GameScene.Instance.DialogueController;

    public string Key => key;

    public void SpeakTo()
    {
        if (dialogueController.IsDialogueOpen) return;
        
        // Add the character to the characterDialogueBlockNumber
        if (characterDialogueBlockNumber.TryAdd(key, 0))
        {
            var suspect = GameScene.Instance.DossierController.AddSuspect(key);
            suspect.CurrentGameScene = SceneManager.GetActiveScene().name;
        }
        
        var result = dialogueController.StartDialogueWithCharacter(this);
        // If the dialogue fails to start, the character stays visible.
        if (result == false) return;
        
        HideCharacterInScene();
    }
    
    public void ShowCharacterInScene()
    {
        spriteRenderer.sprite = defaultSprite;
        
        gameObject.SetActive(true);
    }

    public void HideCharacterInScene()
    {
        // Resetting to the default sprite keeps a character that was hidden while hovered from
        // reappearing highlighted.
        spriteRenderer.sprite = defaultSprite;
        
        gameObject.SetActive(false);
    }
    
    // Change Character Sprite based on Highlight
    public void OnPointerEnter()
    {
        spriteRenderer.sprite = highlightSprite;
    }

    public void OnPointerExit()
    {
        spriteRenderer.sprite = defaultSprite;
    }
}
