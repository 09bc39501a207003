using UnityEngine;

/// <summary>
/// A dossier field that a right-click can open the find-variance popup on.
/// </summary>
public interface IClickableFieldHighlight
{
    DossierFieldType FieldType { get; set; }
    RectTransform Rect { get; set; }
    Vector2 PopupOffset { get; set; }
    bool IsClicked { get; set; }

    void HideHighlight();
}
