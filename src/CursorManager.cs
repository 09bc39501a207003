/*
 * Sets the game's custom cursor on Awake, with its click point offset (24, 3) pixels from the
 * texture's top-left corner.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour
{
    [SerializeField] private Texture2D defaultCursor;
    [SerializeField] private Vector2 defaultHotspot = new Vector2(24, 3);

    private void Awake()
    {
        ApplyDefaultCursor();
    }

    public void ApplyDefaultCursor()
    {
        Cursor.SetCursor(defaultCursor, defaultHotspot, CursorMode.Auto);
    }
}
