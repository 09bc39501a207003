/*
 * Text link that underlines its label with TextMeshPro <u> tags on hover, restores the label on
 * exit, and raises OnClicked on left clicks only.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class InterrogationTextButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public event System.Action OnClicked;

    [SerializeField]
    private TextMeshProUGUI tmp;

    private string text;

    private void Awake()
    {
        // The label is cached once, so any text set on tmp later is replaced by this cached value
        // on the next hover.
        text = tmp.text;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
            OnClicked?.Invoke();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        tmp.text = "<u>" + text + "</u>";
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        tmp.text = text;
    }
}
