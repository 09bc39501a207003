/*
 * Toggles the inventory when input is pressed: it opens on the dossier page when closed and closes
 * when open.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputManager : MonoBehaviour
{
    private InventoryController inventoryController => GameScene.Instance.InventoryController;
    private DialogueController dialogueController => GameScene.Instance.DialogueController;

    /// <summary>
    /// Acts only on the press, so a release value does nothing.
    /// </summary>
    private void OnInventoryToggle(InputValue value)
    {
        if (value.isPressed)
        {
            if (!inventoryController.IsInventoryOpen)
            {
                inventoryController.ShowInventoryUI(PageName.Dossier);
            }
            else
            {
                inventoryController.HideInventoryUI();
            }
        }
    }
}
