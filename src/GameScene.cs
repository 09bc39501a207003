/*
 * Holds the scene's controller references, set in the Inspector, and hands them out through a
 * static lookup; it also loads a scene and then opens an interrogation with a character found
 * there by key.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameScene : MonoBehaviour
{
    private static GameScene instance;

    [field: SerializeField] public InventoryController InventoryController { get; private set; }
    [field: SerializeField] public CluesController CluesController { get; private set; }
    [field: SerializeField] public DossierController DossierController { get; private set; }
    [field: SerializeField] public InputManager InputManager { get; private set; }
    [field: SerializeField] public DialogueController DialogueController { get; private set; }
    [field: SerializeField] public VarianceController VarianceController { get; private set; }
    [field: SerializeField] public InterrogationController InterrogationController { get; private set; }
    [field: SerializeField] public SceneUI SceneUI { get; private set; }
    [field: SerializeField] public AskAboutClueController AskAboutClueController { get; private set; }
    [field: SerializeField] public AskAboutSuspectController AskAboutSuspectController { get; private set; }
    [field: SerializeField] public PopupsController PopupsController { get; private set; }

    /// <summary>
    /// Finds the scene's GameScene on first use but never creates one, so it gives null in a scene
    /// without one. Under Unity's equality, a reference to an object destroyed by a scene load
    /// compares equal to null, so the next access finds the new scene's instance.
    /// </summary>
    public static GameScene Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GameScene>();
            }

            return instance;
        }
    }

    public void LoadSceneAndStartInterrogation(string sceneName, string characterKey)
    {
        // Game survives the load, so the routine is not stopped with this scene's objects.
        Game.Instance.StartCoroutine(LoadSceneAndStartInterrogationRoutine(sceneName, characterKey));
    }

    private IEnumerator LoadSceneAndStartInterrogationRoutine(string sceneName, string characterKey)
    {
        AsyncOperation loadOp = SceneManager.LoadSceneAsync(sceneName);

        yield return new WaitUntil(() => loadOp.isDone);

        // небольшая задержка, чтобы дать персонажам инициализироваться
        yield return null;

        Character targetChar = FindCharacterInSceneByKey(characterKey);
        // Goes through Instance rather than this object, which belonged to the unloaded scene, so
        // the newly loaded scene's controller is used.
        Instance.InterrogationController.StartInterrogationWithCharacter(targetChar);
    }

    /// <summary>
    /// Returns the first active Character whose Key equals the given key, or null if none matches.
    /// </summary>
    public Character FindCharacterInSceneByKey(string characterKey)
    {
        Character[] allCharacters = FindObjectsOfType<Character>();
        foreach (Character character in allCharacters)
        {
            if (character.Key == characterKey)
            {
                return character;
            }
        }
        return null;
    }
}
