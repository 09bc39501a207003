/*
 * Adds an asked marker to a grid cell by dimming it to 40% opacity and showing an extra image.
 */
using UnityEngine;

public class AskAboutCellUI : CellUI
{
    [SerializeField] private GameObject askedImage;
    
    public void SetAskedState(bool value)
    {
        if (value)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0.4f);
            askedImage.SetActive(true);
        }
        else
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
            askedImage.SetActive(false);
        }
    }
    
    public override void ResetData()
    {
        base.ResetData();
        // Resetting also clears the asked look, so an emptied cell is not left dimmed.
        SetAskedState(false);
    }
}
