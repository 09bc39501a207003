/*
 * Serializable pair that links a string ID to a suspect asset.
 */
using System;
using UnityEngine;

[Serializable]
public class RegistrySuspectSO
{
    public string ID;
    public SuspectSO SuspectSO;
}
