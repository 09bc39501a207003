/*
 * Serializable icon and text button pair; FormerlySerializedAs keeps data saved under fieldButton.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

[Serializable]
public class FieldUI
{
    public Image icon;
    [FormerlySerializedAs("fieldButton")]
    public TextButton textButton;
}
