using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Holds loaded data tables and the save; one instance per run, created on demand and kept across
/// scene loads.
/// </summary>
public class Game : MonoBehaviour
{
    private static Game instance;
    private string saveKey = "GameSave";
    private GameState gameState; // Состояние текущей игры 

    public string[] CluesDataFile { get; private set; }
    public string[] DossierDataFile { get; private set; }
    public string[] InitialDossierDataFile { get; private set; }
    public string[] DialoguesDataFile { get; private set; }
    public string[] StatementsDataFile { get; private set; }
    public string[] VariancesDataFile { get; private set; }
    public string[] InterrogationsDataFile { get; private set; }
    public string[] ChargesDataFile { get; private set; }

    public static Game Instance
    {
        get
        {
            if (instance == null)
            {
                // Prefers an instance already placed in a scene; only when none exists is a new
                // object created and marked to survive scene loads.
                instance = FindObjectOfType<Game>();
                if(instance == null)
                {
                    GameObject gameObject = new GameObject("GameInstance");
                    instance = gameObject.AddComponent<Game>();
                    DontDestroyOnLoad(gameObject);
                }
            }

            return instance;
        }
    }

    public GameState GameState
    {
        get { return gameState; }
    }

    /// <summary>
    /// Loading happens in Awake, so data tables and state are ready before other scripts read them
    /// in Start.
    /// </summary>
    private void Awake()
    {
        LoadGame();
    }

    /// <summary>
    /// Сохранение текущего состояния игры.
    /// </summary>
    public void SaveGame()         
    {
        // The dictionary is marked non-serialized, so it must be flattened into the parallel key
        // and value lists before ToJson or its contents are lost.
        GetListsFromDictionary();

        string json = JsonUtility.ToJson(gameState);
        PlayerPrefs.SetString(saveKey, json);

        PlayerPrefs.Save();
        Debug.Log("Game is saved");
    }

    /// <summary>
    /// Загрузка сохранения игры.
    /// </summary>
    public void LoadGame()
    {   
        // Data tables load before the save, because a new save reads InitialDossierDataFile to
        // build the dossier.
        LoadAllDataFiles();

        if(PlayerPrefs.HasKey(saveKey))
        {
            string json = PlayerPrefs.GetString(saveKey);
            gameState = JsonUtility.FromJson<GameState>(json);
            // After FromJson the dictionary comes from the constructor, so it is empty and is
            // rebuilt from the two lists.
            GetDictionaryFromLists();

            Debug.Log("Game is loaded.");
        }    
        else
        {
            Debug.LogWarning("Save not found, create a new save.");
            gameState = new GameState();
            // A fresh save is seeded from the initial dossier table; this runs only when no save
            // key exists.
            AddInitialDossierInfo();
        }
    }

    /// <summary>
    /// Добавление начальных данных досье для каждого подозреваемого.
    /// </summary>
    private void AddInitialDossierInfo()
    {
        // Each line key is expected as suspect_field_more, for example "a_name_1" gives suspect
        // "a" and field "name"; a line with fewer than three parts is skipped.
        foreach(string initialDossierLine in InitialDossierDataFile)
        {
            string[] lineParts = initialDossierLine.Split(';');
            // Split always returns at least one element, so this check never skips a line.
            if(lineParts.Length < 1)
            {                                        // если строка не содержит нужных данных
                continue;
            }

            string[] keysData = lineParts[0].Split('_');
            if(keysData.Length < 3)
            {                      // если не содержит нужной информации о ключах досье
                continue;
            }

            string suspectKey = keysData[0];
            string field = keysData[1];
            SuspectEntry suspect = FindSuspectEntry(suspectKey);
            if(suspect == null)
            {                    // если подозреваемого не нашло, создаем новую запись о подозреваемом
                // The new entry's id is its position in DossierData, so ids stay sequential only
                // while entries are appended and never removed.
                suspect = new SuspectEntry(gameState.DossierData.Count, suspectKey);
                gameState.DossierData.Add(suspect);
            }

            DossierFieldType fieldType = GetDossierFieldType(field);
            suspect.ChangeFieldStatus(fieldType, FieldStatus.Initial, null);
        }
    }

    public SuspectEntry FindSuspectEntry(string key)                    // поиск записи о подозреваемом по ключу
    {
        foreach (SuspectEntry entry in gameState.DossierData)
        {
            if (entry.Key == key)
            {
                return entry;
            }
        }

        return null;                                                    // если записи с таким ключом не найдено   
    }

    public DossierFieldType GetDossierFieldType(string field)           // получение enum-значения из строки описания категории в досье
    {
        // Parsing ignores case; unknown text maps to Empty instead of throwing, so a typo in the
        // table silently yields an empty field.
        if (System.Enum.TryParse(field, true, out DossierFieldType fieldType))
        {
            return fieldType;
        }
        else
        {
            Debug.LogWarning("Unhandled field: " + field);
            return DossierFieldType.Empty;                         // по умолчанию возвращаем пустое поле
        }
    }

    private void GetDictionaryFromLists()                                // запись данных из списков в словарь после загрузки
    {
        // Relies on both lists having equal length; a shorter value list throws. Later duplicate
        // keys overwrite earlier ones.
        for (int i = 0; i < gameState.CharacterDialogueNumberKeys.Count; i++)
        {
            string key = gameState.CharacterDialogueNumberKeys[i];
            int value = gameState.CharacterDialogueNumberValues[i];

            gameState.CharacterDialogueBlockNumber[key] = value;
        }
    }

    private void GetListsFromDictionary()                               // запись данных из словаря в списки для сохранения
    {
        gameState.CharacterDialogueNumberKeys = new List<string>();
        gameState.CharacterDialogueNumberValues = new List<int>();

        foreach (KeyValuePair<string, int> pair in gameState.CharacterDialogueBlockNumber)
        {
            gameState.CharacterDialogueNumberKeys.Add(pair.Key);
            gameState.CharacterDialogueNumberValues.Add(pair.Value);
        }
    }

    public void ResetSaves()                                             // удаление сохранения
    {
        // Deletes every preference, not just the save key; the loaded gameState in memory is left
        // unchanged.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    private void LoadAllDataFiles()                                     // загрузка данных всех файлов
    {
        CluesDataFile = LoadDataFileCSV("Clues");
        DossierDataFile = LoadDataFileCSV("Dossier");
        InitialDossierDataFile = LoadDataFileCSV("InitialDossier");
        DialoguesDataFile = LoadDataFileCSV("Dialogues");
        StatementsDataFile = LoadDataFileCSV("Statements");
        VariancesDataFile = LoadDataFileCSV("Variances");
        InterrogationsDataFile = LoadDataFileCSV("Interrogations");
        ChargesDataFile = LoadDataFileCSV("Charges");
    }

    private string[] LoadDataFileCSV(string fileName)                   // загрузка данных определенного файла
    {
        // Files must be TextAssets under Resources/Data, named without extension.
        TextAsset dataFile = Resources.Load<TextAsset>("Data/" + fileName);    

        if (dataFile == null)
        {
            Debug.LogError($"CSV file {fileName}.csv not found in folder Resources.");
            return new string[0];
        }

        // Splits on '\n' only, so with Windows line endings each line keeps a trailing '\r', and a
        // final newline yields an empty last line.
        return dataFile.text.Split('\n');
    }
}

[System.Serializable]
public class ClueAsked
{
    public string CharacterKey;
    public string ClueKey;

    public ClueAsked(string characterKey, string clueKey)
    {
        CharacterKey = characterKey;
        ClueKey = clueKey;
    }
}

[System.Serializable]
public class SuspectAsked
{
    public string CharacterKey;
    public string SuspectKey;

    public SuspectAsked(string characterKey, string suspectKey)
    {
        CharacterKey = characterKey;
        SuspectKey = suspectKey;
    }
}

[System.Serializable]
public class AnswerAsked
{
    public string CharacterKey;
    public int NumberDialogueBlock;
    public int AnswerNumber;

    public AnswerAsked(string characterKey, int numberDialogueBlock, int answerNumber)
    {
        CharacterKey = characterKey;
        NumberDialogueBlock = numberDialogueBlock;
        AnswerNumber = answerNumber;
    }
}

/// <summary>
/// Serialized to JSON by JsonUtility: only public fields of serializable types are stored, which is
/// why the dictionary needs the parallel lists.
/// </summary>
[System.Serializable]
public class GameState
{
    public List<ClueEntry> CluesData;
    public List<SuspectEntry> DossierData;
    public List<string> FoundClues; 
    public List<ClueAsked> CluesAsked;              // информация о задаваемых допросе вопросах о вещи
    public List<SuspectAsked> SuspectsAsked;        // информация о задаваемых допросе вопросах о подозреваемом
    public List<string> CharacterDialogueNumberKeys;
    public List<int> CharacterDialogueNumberValues;
    public List<AnswerAsked> AnswersAsked;          // информация о задаваемых допросе вопросах
    [System.NonSerialized]
    public Dictionary<string, int> CharacterDialogueBlockNumber;    // номер блока диалогов с персонажем
    /// <summary>
    /// Keeps saves written under the older field name readable.
    /// </summary>
    [FormerlySerializedAs("LastModifiedSuspectKey")]
    public string LastSelectedSuspectKey;           // ключ последнего выбранного подозреваемого в Досье

    public GameState()
    {
        CluesData = new List<ClueEntry>();
        DossierData = new List<SuspectEntry>();
        FoundClues = new List<string>();
        CluesAsked = new List<ClueAsked>();
        SuspectsAsked = new List<SuspectAsked>();
        CharacterDialogueNumberKeys = new List<string>();
        CharacterDialogueNumberValues = new List<int>();
        CharacterDialogueBlockNumber = new Dictionary<string, int>();
        AnswersAsked = new List<AnswerAsked>();
        LastSelectedSuspectKey = null;
    }
}
