/*
 * Pins a UI object to the mouse screen position every frame, snapping there on enable so it does
 * not appear at an old spot, and forwards a sprite to its child clue cell.
 */
using UnityEngine;

public class UIMouseFollower : MonoBehaviour
{
    [SerializeField] private Canvas canvas;
    [SerializeField] private ClueCellUI item;

    private void Awake()
    {
        canvas = transform.root.GetComponent<Canvas>();
        item = GetComponentInChildren<ClueCellUI>();
    }


    private void OnEnable()
    {
        transform.position = Input.mousePosition;
    }

    private void Update()
    {
        transform.position = Input.mousePosition;
    }

    public void SetData(Sprite sprite)
    {
        item.SetData(sprite);
    }

    public void Toggle(bool value)
    {
        gameObject.SetActive(value);
    }
}
