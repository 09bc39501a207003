/*
 * Editor-creatable asset that holds a serialized list of suspect registry entries.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewRegistry", menuName = "Game/Registry")]
public class RegistrySO : ScriptableObject
{
    [SerializeField] private List<RegistrySuspectSO> registrySuspects;
}
