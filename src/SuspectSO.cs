/*
 * Defines a suspect asset, created from the Game/Suspect menu, that adds editable text
 * descriptions of the suspect to the inherited name and image. Each value is stored through its
 * property's backing field, so inspector edits are saved with the asset.
 */
using UnityEngine;

    /// <summary>
    /// Suspect description asset.
    /// </summary>
    [CreateAssetMenu(fileName = "NewSuspect", menuName = "Game/Suspect")]
    public class SuspectSO : InfoSO
    {
        [field: SerializeField]
        public string Age
        {
            get;
            set;
        }

        [field: SerializeField]
        public string Occupation
        {
            get;
            set;
        }

        [field: SerializeField]
        public string Personality
        {
            get;
            set;
        }

        [field: SerializeField]
        public string FavoritePizza
        {
            get;
            set;
        }

        [field: SerializeField]
        public string LeastFavoritePizza
        {
            get;
            set;
        }

        /// <summary>
        /// TextArea gives the two longer descriptions a multi-line editor in the inspector.
        /// </summary>
        [field: SerializeField]
        [field: TextArea]
        public string HobbiesDescription
        {
            get;
            set;
        }

        [field: SerializeField]
        [field: TextArea]
        public string CharacteristicDescription
        {
            get;
            set;
        }
    }
