/*
 * Scene-level HUD that is shown or hidden by toggling its object. While it is enabled, its
 * inventory button opens the inventory on the dossier page.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SceneUI : MonoBehaviour
{
    public Action OnInventoryOpenRequested;
    public Action OnMapOpenRequested;
    
    [SerializeField] private Button inventoryButton;
    [SerializeField] private Button mapButton;
    
    private InventoryController inventoryController => GameScene.Instance.InventoryController;

    /// <summary>
    /// The listener is added on enable and removed on disable, so toggling the HUD never stacks
    /// duplicate handlers.
    /// </summary>
    private void OnEnable()
    {
        inventoryButton.onClick.AddListener(OnInventoryButtonClick);
    }

    private void OnDisable()
    {
        inventoryButton.onClick.RemoveListener(OnInventoryButtonClick);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void OnInventoryButtonClick()
    {
        inventoryController.ShowInventoryUI(PageName.Dossier);
    }
}
