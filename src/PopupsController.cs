/*
 * Holds the scene's clue info popup, exposes it to other scripts, and hides it on request.
 */
using UnityEngine;

public class PopupsController : MonoBehaviour
{
    [SerializeField] private PopupClueInfoUI popupClueInfoUI;
    
    public PopupClueInfoUI PopupClueInfoUI => popupClueInfoUI;
    
    public void HideAllPopups()
    {
        popupClueInfoUI.Hide();
    }
}
