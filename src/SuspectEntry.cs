/*
 * Defines serializable records for inventory entries. Entry holds a changeable grid position and a
 * key that is fixed at construction. ClueEntry adds nothing to it, and SuspectEntry holds a
 * suspect's dossier fields, each a Field with a status, text and clue key. ChangeFieldStatus never
 * lowers a field's status. It fills text from the initial or dialogue data file for the statuses
 * that use it, and records the suspect as last selected in GameState, which the dossier page reads
 * when it reopens.
 */
using System.Collections.Generic;
using UnityEngine;

    [System.Serializable]
    public class ClueEntry : Entry
    {
        public ClueEntry(int position, string key) : base(position, key)
        {
        }
    }
    [System.Serializable]
    public abstract class Entry
    {
        /// <summary>
        /// Position can be changed through the property or ChangePosition. The key can be set only
        /// through the constructor.
        /// </summary>
        [SerializeField]
        protected int position;
        [SerializeField]
        protected string key;
        public Entry(int position, string key)
        {
            this.position = position;
            this.key = key;
        }


        public int Position { 
            get { return position; } 
            set { position = value; }
        }
        public string Key { get { return key; } }

        public void ChangePosition(int newPos)
        {
            Position = newPos;
        }
    }
    [System.Serializable]
    public class SuspectEntry : Entry
    {
        /// <summary>
        /// DossierController compares this with the active scene's name to decide whether to load a
        /// scene before an interrogation.
        /// </summary>
        public string CurrentGameScene;
        public int VariancesPoints;
        public List<Variance> FoundVariances;
        public bool IsInterrogationAvailable;
        public Field Name;
        public Field Age;
        public Field LikePizza;
        public Field DislikePizza;
        public Field Allergy;
        public Field Occupation;
        /// <summary>
        /// The constructor fixes these lists at 3, 3 and 7 items. GetFieldByType and the dossier
        /// click handler index them directly, so shorter lists would throw there.
        /// </summary>
        public List<Field> Hobbies;
        public List<Field> Characteristic;
        public List<Field> Testimonies;

        /// <summary>
        /// Every field starts Empty with null text, no variances and interrogation unavailable.
        /// </summary>
        public SuspectEntry(int position, string key):base(position, key)
        {
           CurrentGameScene = null;
           VariancesPoints = 0;
           FoundVariances = new List<Variance>();
           IsInterrogationAvailable = false;
           Name = new Field(FieldStatus.Empty);
           Age = new Field(FieldStatus.Empty);
           LikePizza = new Field(FieldStatus.Empty);
           DislikePizza = new Field(FieldStatus.Empty);
           Allergy = new Field(FieldStatus.Empty);
           Occupation = new Field(FieldStatus.Empty);
           Hobbies = new List<Field>
                {
                    new Field(FieldStatus.Empty),
                    new Field(FieldStatus.Empty),
                    new Field(FieldStatus.Empty),
                };
            Characteristic = new List<Field>
                {
                 new Field(FieldStatus.Empty),
                 new Field(FieldStatus.Empty),
                 new Field(FieldStatus.Empty),
                };
            Testimonies = new List<Field>
                {
                    new Field(FieldStatus.Empty),
                    new Field(FieldStatus.Empty),
                    new Field(FieldStatus.Empty),
                    new Field(FieldStatus.Empty),
                    new Field(FieldStatus.Empty),
                    new Field(FieldStatus.Empty),
                    new Field(FieldStatus.Empty),
                };
        }

        public void ChangeFieldStatus(DossierFieldType dossierFieldType,
            FieldStatus status, string clueKey = null)
        {
            Field field = GetFieldByType(dossierFieldType);

            // Compares the underlying enum values, so a request below the current status is
            // ignored. An equal status passes and re-runs the switch, refreshing the text.
            if (field.Status > status) return;

            field.Status = status;

            switch (field.Status)
            {
                case FieldStatus.Empty:
                    field.Text = null;
                    field.ClueKey = null;
                    break;
                case FieldStatus.Initial:
                    field.Text = GetFieldTextFromInitialData(dossierFieldType);
                    field.ClueKey = null;
                    break;
                case FieldStatus.FromDialogue:
                    field.Text = GetFieldTextFromData(dossierFieldType);
                    field.ClueKey = null;
                    break;
                // Only the clue key changes here; the text already in the field is kept.
                case FieldStatus.FromVariance:
                    field.ClueKey = clueKey;
                    break;
                // Neither text nor clue key is changed for this status.
                case FieldStatus.FromInterrogation:

                    break;
            }

            // Reached only when the status was applied, so the dossier page will reopen on this
            // suspect.
            Game.Instance.GameState.LastSelectedSuspectKey = Key;
        }

     private string GetFieldTextFromInitialData(DossierFieldType dossierFieldType)
        {
            // Builds ids such as "cook_Hobbies1" and returns the trimmed second column of the
            // first line whose first column contains the id, or null if no line matches.
            string key = string.Format("{0}_{1}", Key, dossierFieldType);
            foreach (string line in Game.Instance.InitialDossierDataFile)
            {
                string[] data = line.Split(';');
                if (data[0].Contains(key))
                {
                    return data[1].Trim() ?? "";
                }
            }
            return null;
        }
     
     // Получить текст поля из таблицы данных диалогов
        private string GetFieldTextFromData(DossierFieldType dossierFieldType)
        {
            // Uses the same id format and matching as the initial-data lookup, but reads the
            // dialogue data file.
            string key = string.Format("{0}_{1}", Key, dossierFieldType);
            foreach (string line in Game.Instance.DossierDataFile)
            {
                string[] data = line.Split(';');
                if (data[0].Contains(key))
                {
                    return data[1].Trim() ?? "";
                }
            }
            return null;
        }
        
        /// <summary>
        /// Types without a matching case return null, and ChangeFieldStatus would then fail on such
        /// a type.
        /// </summary>
        public Field GetFieldByType(DossierFieldType type)
        {

            return type switch
            {
                DossierFieldType.Name => Name,
                DossierFieldType.Age => Age,
                DossierFieldType.Occupation => Occupation,
                DossierFieldType.LikePizza => LikePizza,
                DossierFieldType.DislikePizza => DislikePizza,
                DossierFieldType.Allergy => Allergy,
                DossierFieldType.Hobbies0 => Hobbies[0],
                DossierFieldType.Hobbies1 => Hobbies[1],
                DossierFieldType.Hobbies2 => Hobbies[2],
                DossierFieldType.Characteristic0 => Characteristic[0],
                DossierFieldType.Characteristic1 => Characteristic[1],
                DossierFieldType.Characteristic2 => Characteristic[2],
                DossierFieldType.Testimony0 => Testimonies[0],
                DossierFieldType.Testimony1 => Testimonies[1],
                DossierFieldType.Testimony2 => Testimonies[2],
                DossierFieldType.Testimony3 => Testimonies[3],
                DossierFieldType.Testimony4 => Testimonies[4],
                DossierFieldType.Testimony5 => Testimonies[5],
                DossierFieldType.Testimony6 => Testimonies[6],
                _ => null
            };
        }

    }
    /// <summary>
    /// Text defaults to null. ClueKey is assigned only when a field reaches FromVariance.
    /// </summary>
    [System.Serializable]
public class Field
{
    public FieldStatus Status;
    public string Text;
    public string ClueKey;

    public Field(FieldStatus status, string text = null)
    {
        Status = status;
        Text = text;
    }
}
