/*
 * Close button that shrinks to 90% of originalScale while pressed and bounces back on release. It
 * raises OnClicked only if the pointer is still over it at release, so dragging off the button
 * cancels the click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class CloseButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Image buttonImg;
    [SerializeField]
    private Vector3 originalScale;
    private bool isPointerOver = false;

    private Tween downTween;
    private Tween upTween;

    public System.Action OnClicked;

    void Awake()
    {
        // Parts of the sprite with alpha under 0.1 take no pointer hits.
        buttonImg.alphaHitTestMinimumThreshold = 0.1f;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerOver = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        downTween?.Kill();
        // With originalScale (1,1,1), the button eases to (0.9,0.9,0.9) over 0.1 s.
        downTween = transform.DOScale(originalScale * 0.9f, 0.1f).SetEase(Ease.OutQuad);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        upTween?.Kill();
        upTween = transform.DOScale(originalScale, 0.2f).SetEase(Ease.OutBounce);
        
        if (isPointerOver)
            OnClicked?.Invoke();
    }
}
