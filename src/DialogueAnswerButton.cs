/*
 * Extends the answer button with an icon that marks whether the player has already chosen this
 * answer; SetIconState picks the asked or not-asked sprite.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DialogueAnswerButton : AnswerButton
{
    [SerializeField] private Image icnImg;
    [SerializeField] private Sprite questionAskedSprite;
    [SerializeField] private Sprite questionNotAskedSprite;

    public void SetIconState(bool isAsked)
    {
        if (isAsked)
        {
            icnImg.sprite = questionAskedSprite;
        }
        else
        {
            icnImg.sprite = questionNotAskedSprite;
        }
    }
}
