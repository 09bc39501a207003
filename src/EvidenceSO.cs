/*
 * Defines an evidence asset, created from the Game/Evidence menu, that adds an editable
 * description and stacking settings to the inherited name and image.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewEvidence", menuName = "Game/Evidence")]
public class EvidenceSO : InfoSO
{
    [field: SerializeField]
    [field: TextArea]
    public string Description
    {
        get;
        set;
    }

    [field: SerializeField]
    public bool IsStackable
    {
        get;
        private set;
    }

    [field: SerializeField]
    public int MaxStackSize
    {
        get;
        private set;
    } = 1;
}
