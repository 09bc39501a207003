/*
 * Runs the dossier page of the inventory. It listens to the DossierUI's bookmark, field and
 * interrogation events, keeps the selected suspect entry, and converts a SuspectEntry into a
 * SuspectInfo that the UI draws. Suspect entries live in Game.Instance.GameState.DossierData, so
 * the list read here is shared game state. Initialize must run before the UI can raise events.
 * HideUI stores the selected key in GameState, and the next ShowUI uses it to restore the
 * selection. Names and testimony icon names come from scanning semicolon-separated lines of
 * Game.Instance.DossierDataFile. Right-clicking a filled field passes the suspect and field type
 * to the VarianceController.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DossierController: MonoBehaviour, IPageController
{
    [SerializeField]
    private DossierUI ui;
    /// <summary>
    /// InventoryController assigns this Default during its Awake; this class only stores the value.
    /// </summary>
    public SuspectSelectMode SelectMode { get; set; }
    /// <summary>
    /// Holds the field whose variance popup was last opened. It blocks a repeated click on the same
    /// field, and it is reset to Empty when a bookmark is chosen or the page is hidden.
    /// </summary>
    public DossierFieldType SelectedFieldType { get; set; }

    /// <summary>
    /// Evaluated on every access, so it always reflects the current GameState list, including
    /// entries that AddSuspect has just appended.
    /// </summary>
    private System.Collections.Generic.List<SuspectEntry> data => Game.Instance.GameState.DossierData;

    /// <summary>
    /// Assigned only when a non-null entry is selected. Selecting null clears the description but
    /// leaves the previous value here.
    /// </summary>
    public SuspectEntry SelectedEntry { get; protected set; }

    /// <summary>
    /// Both controllers are fetched from the GameScene singleton on each use, so that scene object
    /// must exist whenever a field is clicked.
    /// </summary>
    private VarianceController varianceController => GameScene.Instance.VarianceController;
    private InterrogationController interrogationController => GameScene.Instance.InterrogationController;

    /// <summary>
    /// InventoryController calls this once from its Awake, so the three UI handlers are subscribed
    /// a single time.
    /// </summary>
    public void Initialize()
    {
        PrepareUI();
    }
    /// <summary>
    /// Removes exactly the handlers that PrepareUI added, so the UI holds no references to a
    /// destroyed controller.
    /// </summary>
    private void OnDestroy()
    {
        CleanupUI();
    }
    
    /// <summary>
    /// Clears the old highlight and refreshes the bookmarks first, so restoring the remembered
    /// suspect is the last step and its highlight is not wiped.
    /// </summary>
    public void ShowUI()
    {
        ui.Show();

        ResetSelection();
        UpdateUI();
        SelectLastModifiedEntry();
    }

    /// <summary>
    /// Stores the key so the next ShowUI can reselect this suspect through SelectLastModifiedEntry.
    /// Clearing SelectedFieldType lets the same field open its popup again after the page is
    /// reopened.
    /// </summary>
    public void HideUI()
    {
        // сохраняем выбранную улику в GameState
        if (SelectedEntry != null)
        {
            Game.Instance.GameState.LastSelectedSuspectKey = SelectedEntry.Key;
        }
        SelectedFieldType = DossierFieldType.Empty;
        ui.Hide();
    }

    private void PrepareUI()
    {
        // The page UI is initialised before any handler is attached.
        ui.InitializePageUI();
        ui.OnBookmarkSelected += HandleBookmarkSelection;
        ui.OnFieldButtonClicked += HandleFieldRightClickSelection;
        ui.OnInterrogationButtonClicked += StartInterrogation;
    }

    private void CleanupUI()
    {
        ui.OnBookmarkSelected -= HandleBookmarkSelection;
        ui.OnFieldButtonClicked -= HandleFieldRightClickSelection;
        ui.OnInterrogationButtonClicked -= StartInterrogation;
    }

    private void ResetSelection()
    {
        ui.ResetSelection();
    }

    private void UpdateUI()
    {
        ui.UpdateBookmarks();
    }
    /// <summary>
    /// Uses a null entry to mean "nothing to show". It happens when data is empty or when a
    /// bookmark cell has no entry at that position.
    /// </summary>
    protected void SelectEntry(SuspectEntry entry)
    {
        if (entry != null)
        {
            SetDescription(entry);

            // сохраняем
            SelectedEntry = entry;

            ui.SelectBookmarkByEntry(entry);
        }
        else
        {
            // On null, only the UI is cleared. SelectedEntry keeps its old value, so a later field
            // click still acts on the previously selected suspect.
            ui.ResetDescription();
            ui.HideInterrogationGameObjects();

        }
    }

    protected void SetDescription(SuspectEntry entry)
    {
        SuspectInfo suspectInfo = GetSuspectInfo(entry);
        ui.SetDescription(suspectInfo);
    }

    /// <summary>
    /// Picks the entry with the lowest Position among those below the bookmark count.
    /// </summary>
    protected void SelectFirstEntry()
    {
        SuspectEntry entry = GetFirstEntry();
        SelectEntry(entry);
    }

    /// <summary>
    /// Prefers the suspect stored in GameState. If that key is null or no longer matches an entry,
    /// it falls back to the most recently appended entry in the list, not the one with the highest
    /// Position. For example, with data [A(pos 2), B(pos 0)] and no stored key, B is selected. With
    /// empty data, null is passed, which clears the description.
    /// </summary>
    protected void SelectLastModifiedEntry()
    {
        SuspectEntry entry = GetEntryByKey(Game.Instance.GameState.LastSelectedSuspectKey);
        if (entry == null && data.Count > 0)
        {
            entry = data[data.Count - 1];
        }

        SelectEntry(entry);
    }

    protected SuspectEntry GetFirstEntry()
    {
        SuspectEntry firstEntry = null;
        // The search starts at the bookmark count, so entries whose Position is at or beyond the
        // number of bookmarks are never returned. For example, with 8 bookmarks and positions 9,
        // 3, 1, the result is the entry at 1.
        int minPos = ui.Bookmarks.Count;
        
        foreach (SuspectEntry entry in data)
        {
            // The comparison is strict, so when two entries share the lowest position, the earlier
            // one in the list wins.
            if (entry.Position < minPos)
            {
                minPos = entry.Position;
                firstEntry = entry;
            }
        }
        return firstEntry;
    }

    public SuspectEntry GetLastEntryByPos()
    {
        SuspectEntry lastEntry = null;
        // Starting from -1 means an empty list returns null and negative positions are never
        // chosen. On equal positions the earlier entry is kept.
        int maxPos = -1;

        foreach (SuspectEntry entry in data)
        {
            if (entry.Position > maxPos)
            {
                maxPos = entry.Position;
                lastEntry = entry;
            }
        }
        return lastEntry;
    }
    /// <summary>
    /// Returns the last entry in insertion order, which can differ from GetLastEntryByPos when
    /// positions are not ascending.
    /// </summary>
    public SuspectEntry GetLastEntryInList()
    {
        return data.Count > 0 ? data[^1] : null;
    }

    public SuspectEntry GetEntryByKey(string key)
    {
        // A null key returns null at once, which lets SelectLastModifiedEntry fall back when
        // nothing was stored yet.
        if (key == null) return null;

        foreach (SuspectEntry entry in data)
        {
            if (entry.Key == key) return entry;
        }
        return null;
    }

    /// <summary>
    /// Maps a bookmark cell index to an entry by Position. It returns the first match, or null for
    /// an empty cell.
    /// </summary>
    public SuspectEntry GetEntryAtPos(int pos)
    {
        foreach (SuspectEntry entry in data)
        {
            if (entry.Position == pos)
            {
                return entry;
            }
        }
        return null;
    }

    private void HandleBookmarkSelection(int cellPos)
    {
        SuspectEntry entry = GetEntryAtPos(cellPos);
        // Reset before selecting, so clicking the same field type on the newly chosen suspect
        // still opens the popup.
        SelectedFieldType = DossierFieldType.Empty;
        SelectEntry(entry);
    }

    private void HandleFieldRightClickSelection(IClickableFieldHighlight fieldButton)
    {
        // Field clicks do nothing until some suspect has been selected.
        if (SelectedEntry == null) return;
        
        // A second click on the field whose popup is already active is ignored until
        // SelectedFieldType is cleared.
        if (SelectedFieldType == fieldButton.FieldType) return;


        // A field counts as filled when its status is anything other than Empty. Name, Age and any
        // unlisted type fall to false, so those fields never open the variance popup.
        bool isFilled = fieldButton.FieldType switch
        {
            DossierFieldType.LikePizza => SelectedEntry.LikePizza.Status != FieldStatus.Empty,
            DossierFieldType.DislikePizza => SelectedEntry.DislikePizza.Status != FieldStatus.Empty,
            DossierFieldType.Allergy => SelectedEntry.Allergy.Status != FieldStatus.Empty,
            DossierFieldType.Occupation => SelectedEntry.Occupation.Status != FieldStatus.Empty,
            DossierFieldType.Hobbies0 => SelectedEntry.Hobbies[0].Status != FieldStatus.Empty,
            DossierFieldType.Hobbies1 => SelectedEntry.Hobbies[1].Status != FieldStatus.Empty,
            DossierFieldType.Hobbies2 => SelectedEntry.Hobbies[2].Status != FieldStatus.Empty,
            DossierFieldType.Characteristic0 => SelectedEntry.Characteristic[0].Status != FieldStatus.Empty,
            DossierFieldType.Characteristic1 => SelectedEntry.Characteristic[1].Status != FieldStatus.Empty,
            DossierFieldType.Characteristic2 => SelectedEntry.Characteristic[2].Status != FieldStatus.Empty,
            DossierFieldType.Testimony0 => SelectedEntry.Testimonies[0].Status != FieldStatus.Empty,
            DossierFieldType.Testimony1 => SelectedEntry.Testimonies[1].Status != FieldStatus.Empty,
            DossierFieldType.Testimony2 => SelectedEntry.Testimonies[2].Status != FieldStatus.Empty,
            DossierFieldType.Testimony3 => SelectedEntry.Testimonies[3].Status != FieldStatus.Empty,
            DossierFieldType.Testimony4 => SelectedEntry.Testimonies[4].Status != FieldStatus.Empty,
            DossierFieldType.Testimony5 => SelectedEntry.Testimonies[5].Status != FieldStatus.Empty,
            DossierFieldType.Testimony6 => SelectedEntry.Testimonies[6].Status != FieldStatus.Empty,
            _ => false
        };

        if (!isFilled) return;
        
        // Recorded before the popup is shown, so repeated clicks on this field are filtered out by
        // the earlier check.
        SelectedFieldType = fieldButton.FieldType;
        // The suspect and the field type are assigned to the VarianceController before
        // ShowPopupFindVariance runs.
        varianceController.CurrentSuspect = SelectedEntry;
        varianceController.FieldType = fieldButton.FieldType;
        varianceController.ShowPopupFindVariance(fieldButton);
    }

    /// <summary>
    /// Returns the existing entry when the key is already in data. Otherwise it asks
    /// Game.FindSuspectEntry. Only when that returns null is a fresh entry created and appended. An
    /// entry that FindSuspectEntry returns is not appended here.
    /// </summary>
    public SuspectEntry AddSuspect(string key)
    {
        
        for (int i = 0; i < data.Count; i++)
        {
            if (data[i].Key == key)
            {
                return data[i];
            }
        }
        // The new entry takes the next free index. For example, with 3 suspects already listed, it
        // gets Position 3.
        int newPosition = data.Count;
        SuspectEntry entry = Game.Instance.FindSuspectEntry(key);
        if (entry == null)
        {
            entry = new SuspectEntry(newPosition, key);
            data.Add(entry);
        }

        return entry;
    }

    public string GetSuspectName(string key)
    {
        foreach (string line in Game.Instance.DossierDataFile)
        {
            string[] parts = line.Split(';');
            // Matches when the first column contains the id "<key>_Name_rus" anywhere, and returns
            // the trimmed second column. For example, key "cook" looks for "cook_Name_rus". It
            // returns null when no line matches.
            if (parts[0].Contains(string.Format("{0}_{1}_rus",
                    key, DossierFieldType.Name)))
            {
                return parts[1].Trim();
            }
        }
        return null;
    }

    // Получить данные о подозреваемом для отображения
    public SuspectInfo GetSuspectInfo(SuspectEntry suspectEntry)
    {
        // Builds a display model from the entry. Scalar fields copy their Text, and list fields
        // produce one FieldInfo per element, so the output lists have the entry's lengths (3, 3
        // and 7 for a freshly constructed entry).
        SuspectInfo suspectInfo = new SuspectInfo();
        suspectInfo.Key = suspectEntry.Key;
        suspectInfo.Name = suspectEntry.Name.Text;
        suspectInfo.Age = suspectEntry.Age.Text;
        suspectInfo.Occupation.text = suspectEntry.Occupation.Text;

        // A clue icon is loaded only for fields whose status is FromVariance, from
        // "CluesIcons/<ClueKey>_mini". For example, ClueKey "knife" loads "CluesIcons/knife_mini".
        // Every other status gets a null icon.
        if (suspectEntry.Occupation.Status != FieldStatus.FromVariance)
        {

            suspectInfo.Occupation.clueIcon = null;
        }
        else
        {
            suspectInfo.Occupation.clueIcon = Resources.Load<Sprite>("CluesIcons/" +
                suspectEntry.Occupation.ClueKey + "_mini");
        }

        suspectInfo.LikePizza.text = suspectEntry.LikePizza.Text;

        if (suspectEntry.LikePizza.Status != FieldStatus.FromVariance)
        {

            suspectInfo.LikePizza.clueIcon = null;
        }
        else
        {
            suspectInfo.LikePizza.clueIcon = Resources.Load<Sprite>("CluesIcons/" +
                suspectEntry.LikePizza.ClueKey + "_mini");
        }

        suspectInfo.DislikePizza.text = suspectEntry.DislikePizza.Text;

        if (suspectEntry.DislikePizza.Status != FieldStatus.FromVariance)
        {

            suspectInfo.DislikePizza.clueIcon = null;
        }
        else
        {
            suspectInfo.DislikePizza.clueIcon = Resources.Load<Sprite>("CluesIcons/" +
                suspectEntry.DislikePizza.ClueKey + "_mini");
        }

        suspectInfo.Allergy.text = suspectEntry.Allergy.Text;

        if (suspectEntry.Allergy.Status != FieldStatus.FromVariance)
        {

            suspectInfo.Allergy.clueIcon = null;
        }
        else
        {
            suspectInfo.Allergy.clueIcon = Resources.Load<Sprite>("CluesIcons/" +
                suspectEntry.Allergy.ClueKey + "_mini");
        }

        for (int i = 0; i < suspectEntry.Hobbies.Count; i++)
        {
            SuspectInfo.FieldInfo fieldInfo = new SuspectInfo.FieldInfo();
            fieldInfo.text = suspectEntry.Hobbies[i].Text;
            if (suspectEntry.Hobbies[i].Status != FieldStatus.FromVariance)
            {
                fieldInfo.clueIcon = null;
            }
            else
            {
                fieldInfo.clueIcon = Resources.Load<Sprite>("CluesIcons/" +
                    suspectEntry.Hobbies[i].ClueKey + "_mini");
            }

            suspectInfo.Hobbies.Add(fieldInfo);
        }

        for (int i = 0; i < suspectEntry.Characteristic.Count; i++)
        {
            SuspectInfo.FieldInfo fieldInfo = new SuspectInfo.FieldInfo();
            fieldInfo.text = suspectEntry.Characteristic[i].Text;
            if (suspectEntry.Characteristic[i].Status != FieldStatus.FromVariance)
            {
                fieldInfo.clueIcon = null;
            }
            else
            {
                fieldInfo.clueIcon = Resources.Load<Sprite>("CluesIcons/" +
                    suspectEntry.Characteristic[i].ClueKey + "_mini");
            }

            suspectInfo.Characteristic.Add(fieldInfo);
        }

        // Each testimony keeps its status so the UI can tell the kinds apart. Empty yields all
        // nulls. Initial and FromDialogue get a testimony icon and text. FromVariance and
        // FromInterrogation also get a clue icon.
        for (int i = 0; i < suspectEntry.Testimonies.Count; i++)
        {
            SuspectInfo.TestimonyInfo testimonyInfo = new SuspectInfo.TestimonyInfo();
            testimonyInfo.testimonyIcon = null;
            testimonyInfo.fieldStatus = suspectEntry.Testimonies[i].Status;

            switch (suspectEntry.Testimonies[i].Status)
            {
                case FieldStatus.Empty:
                    testimonyInfo.testimonyIcon = null;
                    testimonyInfo.text = null;
                    testimonyInfo.clueIcon = null;
                    break;
                case FieldStatus.Initial:
                    // The sprite name comes from the data file entry
                    // "<suspectKey>_Testimony<i>_iconName" rather than from the entry itself.
                    testimonyInfo.testimonyIcon = Resources.Load<Sprite>("TestimonyIcons/" +
                        GetTestimonyIconName(suspectEntry.Key, i));

                    testimonyInfo.text = suspectEntry.Testimonies[i].Text;
                    testimonyInfo.clueIcon = null;
                    break;

                case FieldStatus.FromDialogue:
                    testimonyInfo.testimonyIcon = Resources.Load<Sprite>("TestimonyIcons/" +
                        GetTestimonyIconName(suspectEntry.Key, i));

                    testimonyInfo.text = suspectEntry.Testimonies[i].Text;
                    testimonyInfo.clueIcon = null;
                    break;
                case FieldStatus.FromVariance:
                    testimonyInfo.testimonyIcon = Resources.Load<Sprite>("TestimonyIcons/" +
                        GetTestimonyIconName(suspectEntry.Key, i));

                    testimonyInfo.text = suspectEntry.Testimonies[i].Text;

                    testimonyInfo.clueIcon = Resources.Load<Sprite>("CluesIcons/" +
                        suspectEntry.Testimonies[i].ClueKey + "_mini");
                    break;

                case FieldStatus.FromInterrogation:
                    testimonyInfo.testimonyIcon = Resources.Load<Sprite>("TestimonyIcons/" +
                        GetTestimonyIconName(suspectEntry.Key, i));

                    testimonyInfo.text = suspectEntry.Testimonies[i].Text;
                    testimonyInfo.clueIcon = Resources.Load<Sprite>("CluesIcons/" +
                        suspectEntry.Testimonies[i].ClueKey + "_mini");
                    break;
            }

            suspectInfo.Testimonies.Add(testimonyInfo);
        }

        // When interrogation is available, the "_interrogation" variant of the portrait is loaded.
        // For example, key "cook" loads "SuspectIcons/cook_interrogation" instead of
        // "SuspectIcons/cook".
        suspectInfo.IsInterrogationAvailable = suspectEntry.IsInterrogationAvailable;
        // если допрос допустим загружаем картинку с иконкой допроса
        if (suspectEntry.IsInterrogationAvailable)
        {
            suspectInfo.Sprite = Resources.Load<Sprite>(
                "SuspectIcons/" + suspectEntry.Key + "_interrogation");
        }
        else
        {
            suspectInfo.Sprite = Resources.Load<Sprite>(
                "SuspectIcons/" + suspectEntry.Key);
        }

        return suspectInfo;
    }

    // Получить имя файла картинки для cвидетельских показаний
    private string GetTestimonyIconName(string suspectKey, int numberTestimony)
    {
        // если свидетельство, получаем имя иконки
        string testimonyIconNameId = string.Format("{0}_{1}_iconName",
            suspectKey, GetTestimonyKey(numberTestimony));

        // Looks up an id such as "cook_Testimony2_iconName" for suspect "cook" and index 2. It
        // uses the same substring match as GetSuspectName and returns the trimmed second column,
        // or null.
        foreach (string line in Game.Instance.DossierDataFile)
        {
            string[] parts = line.Split(';');
            if (parts[0].Contains(testimonyIconNameId))
            {
                return parts[1].Trim();
            }
        }
        return null;
    }

    // Получить ключ для словаря свидетельства
    public string GetTestimonyKey(int numberTestimony)
    {
        // Converts an index into the testimony part of data-file ids. For example, 4 becomes
        // "Testimony4".
        return string.Format("Testimony{0}", numberTestimony);
    }

    // Получить текст поля из таблицы данных
    public string GetFieldTextFromData(string key)
    {
        // Returns the second column of the first line whose first column contains the key. Unlike
        // the other lookups here, the value is not trimmed.
        foreach (string line in Game.Instance.DossierDataFile)
        {
            string[] parts = line.Split(';');
            if (parts[0].Contains(key))
            {
                return parts[1];
            }
        }
        return null;
    }

    private void StartInterrogation()
    {
        // The entry is fetched again by key and checked for IsInterrogationAvailable before
        // anything happens.
        SuspectEntry entry = GetEntryByKey(SelectedEntry.Key);
        if (entry.IsInterrogationAvailable)
        {
            GameScene.Instance.InventoryController.HideInventoryUI();
            // If the suspect's recorded scene is not the active one, the GameScene loads that
            // scene and starts the interrogation by key. Otherwise the character is found in the
            // current scene and the interrogation starts directly.
            if (SceneManager.GetActiveScene().name != SelectedEntry.CurrentGameScene)
            {
                GameScene.Instance.LoadSceneAndStartInterrogation(SelectedEntry.CurrentGameScene, SelectedEntry.Key);
            }
            else
            {
                Character character = GameScene.Instance.FindCharacterInSceneByKey(SelectedEntry.Key);
                GameScene.Instance.InterrogationController.StartInterrogationWithCharacter(character);
            }
        }
    }

}
