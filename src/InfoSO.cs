/*
 * Defines a base asset with a serialized name and sprite; its ID is Unity's per-instance
 * identifier, not a stored value.
 */
using UnityEngine;

    public class InfoSO : ScriptableObject
    {
        public int ID
        {
            get { return GetInstanceID(); }
        }

        [field: SerializeField]
        public string Name
        {
            get;
            set;
        }

        [field: SerializeField]
        public Sprite Image
        {
            get;
            set;
        }
    }
