/*
 * Runs an interrogation with one character. Dialogue blocks are built from rows of the
 * interrogations data by key and shown line by line, then as answer buttons or a move to another
 * block. Spoken lines are collected into a protocol, where the player picks a line and presents a
 * clue as a charge. Once all charges of an interrogation block are found, the next block starts.
 * StartInterrogationWithCharacter must run first, because every other path reads the character,
 * the interrogation block and the protocol list it prepares.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress of the current interrogation block: its index, the number of distinct charges defined
/// for it, and how many have been found. The two counts being equal is the condition for
/// NextInterrogationBlock.
/// </summary>
public class InterrogationBlock
{
    public int NumberInterrogationBlock;
    public int NumberCharges;
    public int NumberFoundCharges;
}

public class InterrogationController : MonoBehaviour
{
    /// <summary>
    /// Set true by StartInterrogationWithCharacter, and false by Start and HideInterrogationUI.
    /// </summary>
    public bool IsInterrogationOpen = false;

    [SerializeField] private InterrogationUI ui;

    private Character currentCharacter;
    private InterrogationBlock currentInterrogationBlock;

    private InterrogationDialogueBlock currentDialogueBlock;
    /// <summary>
    /// Index of the dialogue block inside the current interrogation block; -1 is read by
    /// ShowNextDialogueBlock as the end of the speech.
    /// </summary>
    private int currentDialogueBlockNumber;
    /// <summary>
    /// Index of the next line to show. After the last line it equals the line count, which sends
    /// HandleNextDialogueLineRequested to the answers or to EndDialogueBlock.
    /// </summary>
    private int currentDialogueLineNumber;

    /// <summary>
    /// Lines recorded during the current speech, in display order. They are cleared by EndSpeech
    /// and NextInterrogationBlock, and popup selections index into this list.
    /// </summary>
    private List<ProtocolEntry> currentProtocolLines;
    private ProtocolEntry selectedProtocolLine;
    /// <summary>
    /// Position saved by TryToCharge before jumping to a charge's reply block; EndDialogueBlock
    /// resumes from here when a notRecordProtocol block has no next block.
    /// </summary>
    private InterrogationDialogueBlock lastRecordDialogueBlock;
    private int lastRecordDialogueLineNumber;
    private Sprite playerSprite;
    private Sprite characterSprite;

    /// <summary>
    /// Raised after a protocol entry is chosen; TryToCharge later builds its charge key from that
    /// entry.
    /// </summary>
    public Action OnOpenInventoryForCharge;

    public Character CurrentCharacter => currentCharacter;
    private InventoryController inventoryController => GameScene.Instance.InventoryController;
    private CluesController CluesController => GameScene.Instance.CluesController;
    private DossierController DossierController => GameScene.Instance.DossierController;
    private SceneUI sceneUI => GameScene.Instance.SceneUI;

    /// <summary>
    /// Wires the six UI events, which OnDestroy unhooks in the same set.
    /// </summary>
    private void Awake()
    {
        currentProtocolLines = new List<ProtocolEntry>();

        ui.OnNextDialogueLineRequested += HandleNextDialogueLineRequested;
        ui.OnAnswerButtonClicked += HandleAnswerButtonClicked;
        ui.OnClosingButtonClicked += HideProtocol;
        ui.OnProtocolOpenRequested += ShowProtocol;
        ui.OnInventoryOpenRequested += ShowInventory;
        ui.OnPopupSelectEntryClicked += HandlePopupSelectEntryClick;

        ui.CacheDefaultCharImagePos();
    }

    private void Start()
    {
        IsInterrogationOpen = false;
        ui.HideUI();
    }

    private void OnDestroy()
    {
        ui.OnNextDialogueLineRequested -= HandleNextDialogueLineRequested;
        ui.OnAnswerButtonClicked -= HandleAnswerButtonClicked; 
        ui.OnClosingButtonClicked -= HideProtocol;
        ui.OnProtocolOpenRequested -= ShowProtocol;
        ui.OnInventoryOpenRequested -= ShowInventory;
        ui.OnPopupSelectEntryClicked -= HandlePopupSelectEntryClick;
    }

    /// <summary>
    /// Starts at interrogation block 0 and dialogue block 0. currentCharacter and
    /// NumberInterrogationBlock are set before FindNumberChargesInBlock because it builds its key
    /// from both.
    /// </summary>
    public void StartInterrogationWithCharacter(Character character)
    {
        sceneUI.Hide();

        currentDialogueBlockNumber = 0;

        currentCharacter = character;
        currentInterrogationBlock = new InterrogationBlock();
        currentInterrogationBlock.NumberInterrogationBlock = 0;
        currentInterrogationBlock.NumberCharges = FindNumberChargesInBlock();
        currentInterrogationBlock.NumberFoundCharges = 0;

        ui.ShowUI();

        playerSprite = Resources.Load<Sprite>("DialogueSprites/Dan");
        // Example: character key "k" loads "DialogueSprites/k_interrogation".
        characterSprite = Resources.Load<Sprite>("DialogueSprites/" + character.Key + "_interrogation");

        IsInterrogationOpen = true;

        currentCharacter.HideCharacterInScene();

        // Example: "k", block 0 and dialogue 0 give "k_interrogationBlock_0_dialogueBlock_0_".
        string dialogueKey = CreateDialogueBlockKey(character.Key, currentInterrogationBlock.NumberInterrogationBlock, currentDialogueBlockNumber);
        ShowDialogue(dialogueKey);
    }

    public void ShowDialogue(string dialogueKey)
    {
        // A null block means no rows with lines or answers match the key, so the speech ends
        // instead.
        currentDialogueBlock = GetDialogueBlockInfoByKey(dialogueKey);
        if (currentDialogueBlock == null)
        {
            EndSpeech();
            return;
        }
        
        currentDialogueLineNumber = 0;
        
        HandleNextDialogueLineRequested();
    }

    /// <summary>
    /// A dialogue block number of -1 comes from an answer row whose next-block value is -1; it ends
    /// the speech and resets the number to 0.
    /// </summary>
    private void ShowNextDialogueBlock(Character character)
    {
        if (currentDialogueBlockNumber == -1)
        {
            currentDialogueBlockNumber = 0;
            EndSpeech();
        }
        else
        {
            var dialogueKey = CreateDialogueBlockKey(character.Key, currentInterrogationBlock.NumberInterrogationBlock, currentDialogueBlockNumber);
            ShowDialogue(dialogueKey);
        }
    }

    // Срабатывает при запросе перехода к следующей строке диалога
    public void HandleNextDialogueLineRequested()
    {
        if (currentDialogueBlock == null || currentDialogueLineNumber < 0)
        {
            EndSpeech();
            return;
        }

        // если есть еще реплики для показа
        if (currentDialogueLineNumber < currentDialogueBlock.DialogueBlockLines.Count)
        {
            ShowNextDialogueLine();    
        }
        // если реплики закончились, но есть варианты ответов
        else if(currentDialogueBlock.HasAnswers)
        {
            ShowAnswers();
        }
        // если реплик и вариантов ответов нет
        else
        {
            EndDialogueBlock();
        }        
    }

    /// <summary>
    /// Records the line in the protocol unless the block is marked notRecordProtocol, then shows it
    /// with the player's sprite or the character's, chosen by the line's CharacterKey.
    /// </summary>
    private void ShowNextDialogueLine()
    {
        DialogueBlockLine currentLine = currentDialogueBlock.DialogueBlockLines[currentDialogueLineNumber];
        Sprite speakerSprite;

        // Добавляем реплику в протокол
        if (currentDialogueBlock.NotRecordProtocol == false)
        {
            // The line number stored here is the pre-increment index, which TryToCharge puts into
            // the charge key. Index is read from Count before Add, so it equals the entry's
            // position in the list.
            ProtocolEntry protocolEntry = new ProtocolEntry(currentLine.CharacterName, currentLine.Text, currentInterrogationBlock.NumberInterrogationBlock,
                                                 currentDialogueBlockNumber, currentDialogueLineNumber, currentProtocolLines.Count);
            currentProtocolLines.Add(protocolEntry);
        }

        if (currentLine.CharacterKey == "Player")
        {
            speakerSprite = playerSprite;
        }
        else
        {
            speakerSprite = characterSprite;
        }

        ui.HideButtons();
        ui.ShowDialoguePanel();
        ui.ShowNextLine(speakerSprite, currentLine.CharacterName, currentLine.Text);

        currentDialogueLineNumber++;
    }

    /// <summary>
    /// Creates one button per answer in list order, so a clicked button index maps straight into
    /// Answers.
    /// </summary>
    private void ShowAnswers()
    {
        ui.HideDialoguePanel();

        ui.SetNumberButtons(currentDialogueBlock.Answers.Count);
        ui.ShowButtons();

        ui.SetTalkingCharacterSprite(characterSprite);

        ui.SetButtonsText(currentDialogueBlock.Answers);
    }

    /// <summary>
    /// The order of checks matters. A notRecordProtocol block with no next block resumes the block
    /// and line saved by TryToCharge. An end-of-interrogation-block moves on only when all charges
    /// are found; otherwise it opens the protocol. After that come the end-of-speech or
    /// missing-next cases, and only then a plain jump.
    /// </summary>
    private void EndDialogueBlock()
    {
        if(currentDialogueBlock.NotRecordProtocol == true)
        {
            if(currentDialogueBlock.NextDialogueKey == -1)
            {
                // If the restored block's lines were already used up, the request below goes
                // straight to its answers or its end again.
                currentDialogueBlock = lastRecordDialogueBlock;
                currentDialogueLineNumber = lastRecordDialogueLineNumber;
                HandleNextDialogueLineRequested();
            }
            else
            {
                currentDialogueBlockNumber = currentDialogueBlock.NextDialogueKey;
                ShowNextDialogueBlock(currentCharacter);
            }
        }
        else if (currentDialogueBlock.EndInterBlock)
        {
            if (currentInterrogationBlock.NumberFoundCharges == currentInterrogationBlock.NumberCharges)
            {
                NextInterrogationBlock();
            }
            else
            {
                ShowProtocol();
            }
        }
        else if (currentDialogueBlock.EndSpeech || currentDialogueBlock.NextDialogueKey == -1)
        {
            EndSpeech();
        }
        else
        {
            currentDialogueBlockNumber = currentDialogueBlock.NextDialogueKey;
            ShowNextDialogueBlock(currentCharacter);
        }
    }

    /// <summary>
    /// Ends the speech: it clears the protocol and current block and gives control back to the
    /// scene. The interrogation block number stays as it was until the next
    /// StartInterrogationWithCharacter.
    /// </summary>
    private void EndSpeech()
    {
        currentProtocolLines.Clear();

        ui.ClearProtocol();

        currentDialogueBlock = null;
        currentDialogueLineNumber = 0;

        HideInterrogationUI();
        currentCharacter.ShowCharacterInScene();
        sceneUI.Show();
    }

    private void HideInterrogationUI()
    {
        ui.HideUI();
        IsInterrogationOpen = false; 
    }

    /// <summary>
    /// The chosen answer's NextDialogueKey becomes the dialogue block number. An answer with no
    /// nextDialogueBlock row keeps the int default 0 and leads back to block 0.
    /// </summary>
    private void HandleAnswerButtonClicked(int selectedButtonIndex)
    {
        if (selectedButtonIndex < 0 || selectedButtonIndex >= currentDialogueBlock.Answers.Count)
        {
            Debug.LogError($"Invalid answer button index: {selectedButtonIndex}");
            return;
        }

        InterrogationAnswer selectedAnswer = currentDialogueBlock.Answers[selectedButtonIndex];
        currentDialogueBlockNumber = selectedAnswer.NextDialogueKey;

        ShowNextDialogueBlock(currentCharacter);
    }

    // поиск блока диалогов по номеру 
    public InterrogationDialogueBlock GetDialogueBlockInfoByKey(string dialogueKey)
    {
        InterrogationDialogueBlock dialogueBlock = new InterrogationDialogueBlock();

        var keyParts = dialogueKey.Split("_");
        dialogueBlock.CharacterKey = keyParts[0];
        // For "k_interrogationBlock_0_dialogueBlock_3_" the parts are k, interrogationBlock, 0,
        // dialogueBlock, 3 and an empty string, so part 4 is "3"; a non-number gives 0.
        dialogueBlock.DialogueBlockNumber = int.TryParse(keyParts[4], out int number) ? number : 0;

        dialogueBlock.AnswersKey = $"{dialogueBlock.CharacterKey}_interrogationBlock_{currentInterrogationBlock.NumberInterrogationBlock}_" +
                                   $"dialogueBlock_{dialogueBlock.DialogueBlockNumber}_answer";
        dialogueBlock.EndSpeech = false;
        dialogueBlock.NotRecordProtocol = false;
        dialogueBlock.NextDialogueKey = -1;

        foreach (string dialogueBlockLine in Game.Instance.InterrogationsDataFile)
        {
            string[] lineParts = dialogueBlockLine.Split(';');

            string lineKey = lineParts[0];
            if (lineKey.Contains(dialogueKey))
            {
                var lineKeyParts = lineKey.Split("_");
                // Example: "k_interrogationBlock_0_dialogueBlock_3_answer_2_text" splits into
                // eight parts with part 6 = "2". Rows with the same answer key add to one answer,
                // and the order in which answers first appear sets the button order. int.Parse
                // throws on a value that is not an integer.
                if (lineKey.Contains("answer"))
                {
                    string answerKey = lineKeyParts[6]; // ключ варианта ответа
                    InterrogationAnswer answer = FindAnswerByKey(answerKey, dialogueBlock);

                    if (answer == null)
                    {
                        answer = new InterrogationAnswer(answerKey);
                        dialogueBlock.Answers.Add(answer);
                    }

                    if (lineKey.Contains("nextDialogueBlock"))
                    {
                        answer.NextDialogueKey = int.Parse(lineParts[1]);
                    }
                    else if (lineKey.Contains("text"))
                    {
                        answer.Text = lineParts[1];
                    }
                }
                else if (lineKeyParts.Length == 7 && lineKeyParts[6].Trim() == "Player")
                {
                    dialogueBlock.DialogueBlockLines.Add(new DialogueBlockLine(lineKeyParts[6].Trim(), "Дэн", lineParts[1].Trim()));
                }
                else if (lineKeyParts.Length == 7 && lineKeyParts[6].Trim() == dialogueBlock.CharacterKey)
                {
                    var characterName = GameScene.Instance.DossierController.GetSuspectName(dialogueBlock.CharacterKey);
                    dialogueBlock.DialogueBlockLines.Add(new DialogueBlockLine(lineKeyParts[6].Trim(), characterName, lineParts[1].Trim()));
                }
                else if (lineKey.Contains("nextDialogue"))
                {
                    dialogueBlock.NextDialogueKey = int.Parse(lineParts[1]);
                }
                else if (lineKey.Contains("endOfSpeech"))
                {
                    dialogueBlock.EndSpeech = true;
                }
                else if (lineKey.Contains("endInterrogationBlock"))
                {
                    dialogueBlock.EndInterBlock = true;
                }
                else if (lineKey.Contains("notRecordProtocol"))
                {
                    dialogueBlock.NotRecordProtocol = true;
                }
            }
        }

        dialogueBlock.HasAnswers = dialogueBlock.Answers.Count > 0;

        // A block with only flag rows and no lines or answers is treated the same as a missing
        // one.
        if (dialogueBlock.DialogueBlockLines.Count == 0 && !dialogueBlock.HasAnswers)
        {
            return null;
        }

        return dialogueBlock;
    }

    // поиск варианта ответа в блоке диалога по ключу
    private InterrogationAnswer FindAnswerByKey(string answerKey, InterrogationDialogueBlock dialogueBlock)
    {
        foreach (InterrogationAnswer answer in dialogueBlock.Answers)
        {
            if (answer.AnswerKey == answerKey.Trim())
            {
                return answer;
            }
        }

        return null;
    }

    // ключ диалогового блока для поиска в базе данных
    private string CreateDialogueBlockKey(string characterKey, int interrogationBlockNumber, int dialogueNumber)
    {
        return $"{characterKey}_interrogationBlock_{interrogationBlockNumber}_dialogueBlock_{dialogueNumber}_";
    }

    /// <summary>
    /// Redraws the protocol from currentProtocolLines. It passes false to the end-of-block toggle
    /// only when the current block is an end-of-interrogation-block whose lines have all been
    /// shown.
    /// </summary>
    private void ShowProtocol()
    {
        ui.ClearProtocol();
        ui.ShowProtocol(currentProtocolLines);

        if (currentDialogueLineNumber >= currentDialogueBlock.DialogueBlockLines.Count && currentDialogueBlock.EndInterBlock == true)
        {
            ui.ToggleEndInterrogationBlock(false);
        }
        else
        {
            ui.ToggleEndInterrogationBlock(true);
        }
    }

    private void HideProtocol()
    {
        ui.HideProtocol();
    }

    private void ShowInventory()
    {
        inventoryController.ShowInventoryUI(PageName.Clues);
    }

    private void HandlePopupSelectEntryClick(int selectedEntryIndex)
    {
        // Uses the popup index directly as a list position, relying on each entry's Index matching
        // its place in currentProtocolLines.
        selectedProtocolLine = currentProtocolLines[selectedEntryIndex];

        OnOpenInventoryForCharge?.Invoke();
    }

    public void TryToCharge(string clueKey)
    {
        string chargeKey = $"charge_{CurrentCharacter.Key}_interrogationBlock_{currentInterrogationBlock.NumberInterrogationBlock}";
        chargeKey = $"{chargeKey}_{selectedProtocolLine.DialogueBlockNumber}_{selectedProtocolLine.LineNumber}_{clueKey}";

        Charge chargeData = FindCharge(chargeKey);
        // Both fields still at FindCharge's starting values mean no row matched this clue for this
        // line.
        if (chargeData.DialogueBlockNumber == -1 && chargeData.Text == null)
        {
            return;
        }

        currentInterrogationBlock.NumberFoundCharges++;
        selectedProtocolLine.IsLieFound = true;
        selectedProtocolLine.Text = chargeData.Text;
        ui.UpdateProtocolLine(selectedProtocolLine);
        ui.HideSelectEntryPopup();

        if (chargeData.DialogueBlockNumber != -1)
        {
            // Saved so a notRecordProtocol reply block can return here through EndDialogueBlock.
            lastRecordDialogueBlock = currentDialogueBlock;
            lastRecordDialogueLineNumber = currentDialogueLineNumber;

            ui.HideProtocol();
            var dialogueKey = CreateDialogueBlockKey(CurrentCharacter.Key, currentInterrogationBlock.NumberInterrogationBlock, chargeData.DialogueBlockNumber);
            ShowDialogue(dialogueKey);
        }
        else
        {
            if (currentInterrogationBlock.NumberFoundCharges == currentInterrogationBlock.NumberCharges)
            {
                NextInterrogationBlock();
            }
        }
    }

    /// <summary>
    /// Starts from the not-found values (-1 and null) and fills them from rows whose key contains
    /// chargeKey. A nextDialogueBlock value that fails to parse becomes 0, not -1.
    /// </summary>
    private Charge FindCharge(string chargeKey)
    {
        Charge charge = new Charge();
        charge.DialogueBlockNumber = -1;
        charge.Text = null;

        foreach (string chargeLine in Game.Instance.ChargesDataFile)
        {
            string[] lineParts = chargeLine.Split(';');
            string lineKey = lineParts[0];

            if (lineKey.Contains(chargeKey))
            {
                if (lineKey.Contains("nextDialogueBlock"))
                {
                    int.TryParse(lineParts[1], out int number);
                    charge.DialogueBlockNumber = number;
                }
                else if (lineKey.Contains("text"))
                {
                    charge.Text = lineParts[1];
                }
            }
        }

        return charge;
    }

    /// <summary>
    /// Counts only rows whose trimmed key equals
    /// "charge_&lt;character&gt;_interrogationBlock_&lt;n&gt;" exactly, so the longer per-line
    /// charge rows are not counted. Example: three such rows with second fields "a", "a" and "b"
    /// count 2.
    /// </summary>
    private int FindNumberChargesInBlock()
    {
        string chargeKey = $"charge_{currentCharacter.Key}_interrogationBlock_{currentInterrogationBlock.NumberInterrogationBlock}";

        var uniqueChargeKeys = new HashSet<string>(); // чтобы не считать одни и те же улики для закрытия лжи повторно
        foreach (string chargeLine in Game.Instance.ChargesDataFile)
        {
            string[] lineParts = chargeLine.Split(';');
            string lineKey = lineParts[0].Trim();

            if (lineKey == chargeKey)
            {
                uniqueChargeKeys.Add(lineParts[1]);
            }
        }

        return uniqueChargeKeys.Count;
    }

    // устанавливает следующий блок и показывает его начальную реплику
    public void NextInterrogationBlock()
    {
        // Incremented before counting because FindNumberChargesInBlock builds its key from this
        // number.
        currentInterrogationBlock.NumberInterrogationBlock++;
        currentInterrogationBlock.NumberCharges = FindNumberChargesInBlock();
        currentInterrogationBlock.NumberFoundCharges = 0;

        ui.ClearProtocol();
        ui.HideProtocol();
        currentProtocolLines.Clear();

        currentDialogueBlockNumber = 0;
        // Starts at dialogue block 0 of the new interrogation block; if it has no rows,
        // ShowDialogue ends the speech.
        ShowNextDialogueBlock(currentCharacter);
    }
}

/// <summary>
/// One recorded line. DialogueBlockNumber and LineNumber place it in charge keys; TryToCharge sets
/// IsLieFound and replaces Text.
/// </summary>
public class ProtocolEntry
{
    public string CharacterName;
    public string Text;
    public int InterrogationBlockNumber;
    public int DialogueBlockNumber;
    public int LineNumber;
    public bool IsLieFound;
    public int Index;

    public ProtocolEntry(string characterName, string text, int interrogationBlockNumber,
                         int dialogueBlockNumber, int lineNumber, int index)
    {
        CharacterName = characterName;
        Text = text;
        InterrogationBlockNumber = interrogationBlockNumber;
        DialogueBlockNumber = dialogueBlockNumber;
        LineNumber = lineNumber;
        IsLieFound = false;
        Index = index;
    }
}

/// <summary>
/// Built fresh for each key by GetDialogueBlockInfoByKey, which sets NextDialogueKey to -1 (no next
/// block). A block created only through this constructor holds 0 there instead.
/// </summary>
public class InterrogationDialogueBlock
{
    public string Key;

    // общие данные
    public string CharacterKey;
    public int DialogueBlockNumber;

    // реплики НПС
    public List<DialogueBlockLine> DialogueBlockLines;    // реплики диалогового блока

    // варианты ответов
    public string AnswersKey;
    public List<InterrogationAnswer> Answers;       // варианты ответа диалогового блока
    public bool HasAnswers;

    // данные для общих реплик и вариантов ответа
    public bool EndSpeech;
    public int NextDialogueKey;                     // основной вариант, если нет возможности выстроить диалог после ответа по условиям

    public bool EndInterBlock;

    // доп. условия
    public bool NotRecordProtocol;                  // если реплика не должна попасть в протокол

    public InterrogationDialogueBlock()
    {
        DialogueBlockLines = new List<DialogueBlockLine>();
        Answers = new List<InterrogationAnswer> { };
        Key = null;
    }
}

/// <summary>
/// Text and NextDialogueKey are filled from separate rows that share AnswerKey.
/// </summary>
public class InterrogationAnswer
{
    public string AnswerKey;
    public string Text;

    public int NextDialogueKey;

    public InterrogationAnswer(string answerKey)
    {
        AnswerKey = answerKey;
    }
}

/// <summary>
/// DialogueBlockNumber -1 together with a null Text is FindCharge's result when no row matched.
/// </summary>
public class Charge
{
    public string Text;
    public int DialogueBlockNumber;
}
