/*
 * Exposes saving, and resetting saves, on the game singleton as button callbacks.
 */
using UnityEngine;

public class TestSaveLoadButton : MonoBehaviour
{
    public void Save()
    {
        Game.Instance.SaveGame();
    }

    public void ResetSave()
    {
        Game.Instance.ResetSaves();
    }
}
