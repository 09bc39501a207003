/*
 * Runs conversations with scene characters. A dialogue block is built from key;value rows of the
 * dialogues file. Its lines are shown one per request, then its answers are offered or the next
 * block follows, using a block number stored per character in the game state. DialogueUI events
 * drive every step, and a conversation must open through StartDialogueWithCharacter, which sets
 * the current character that later steps use.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogueController : MonoBehaviour
{
    /// <summary>
    /// True from a successful StartDialogueWithCharacter until the speech ends or an interrogation
    /// takes over.
    /// </summary>
    public bool IsDialogueOpen;

	[SerializeField] private DialogueUI dialogueUI;

	private Character currentCharacter;
	public Character CurrentCharacter { get { return currentCharacter; } }

	private DialogueBlock currentDialogueBlock;
	/// <summary>
	/// Index of the next line to show; equals the line count once all lines are shown.
	/// </summary>
	private int currentDialogueLineNumber;

	private Sprite mainCharTalkingSprite;
	private Sprite speakerCharTalkingSprite;
	private Sprite mainCharBlackoutSprite;
	private Sprite speakerCharBlackoutSprite;

	public Action OnAskAboutClue;
	public Action OnAskAboutSuspect;

	
	/// <summary>
	/// Maps a character key to that character's current block number; it is read with the indexer,
	/// so every character key must already be present.
	/// </summary>
	private Dictionary<string, int> characterDialogueBlockNumber
	{
		get { return Game.Instance.GameState.CharacterDialogueBlockNumber; }
	}

	private CluesController cluesController
	{
		get { return GameScene.Instance.CluesController; }
	}

	private DossierController dossierController
	{
		get { return GameScene.Instance.DossierController; }
	}

	private InterrogationController interrogationController
	{
		get { return GameScene.Instance.InterrogationController; }
	}

	private SceneUI sceneUI
	{
		get { return GameScene.Instance.SceneUI; }
	}

	private List<AnswerAsked> answersAsked
	{
		get { return Game.Instance.GameState.AnswersAsked; }
	}

    private void Awake()
    {
        // These delegates belong to DialogueUI and stay attached while its object is hidden; only
        // OnDestroy removes them.
        dialogueUI.OnNextDialogueLineRequested += HandleNextDialogueLineRequested;
        dialogueUI.OnAnswerButtonClicked += HandleAnswerButtonClicked;
		dialogueUI.OnClosingButtonClicked += EndSpeech;
        dialogueUI.OnAskAboutClueButtonClicked += HandleAskAboutClue;
        dialogueUI.OnAskAboutSuspectButtonClicked += HandleAskAboutSuspect;
        dialogueUI.OnInterrogationButtonClicked += StartInterrogation;
        dialogueUI.CacheDefaultCharImagePos();
    }

    private void Start()
    {
        IsDialogueOpen = false;

        dialogueUI.HideUI();
    }

    private void OnDestroy()
    {
        dialogueUI.OnNextDialogueLineRequested -= HandleNextDialogueLineRequested;
        dialogueUI.OnAnswerButtonClicked -= HandleAnswerButtonClicked;
		dialogueUI.OnClosingButtonClicked -= EndSpeech;
        dialogueUI.OnAskAboutClueButtonClicked -= HandleAskAboutClue;
        dialogueUI.OnAskAboutSuspectButtonClicked -= HandleAskAboutSuspect;
        dialogueUI.OnInterrogationButtonClicked -= StartInterrogation;
	}

	//==============================================================================

	public bool StartDialogueWithCharacter(Character character)
	{
		// A block that cannot be built leaves state and UI untouched and returns false.
		string dialogueKey = CreateDialogueBlockKey(character.Key, characterDialogueBlockNumber[character.Key]);
		currentDialogueBlock = GetDialogueBlockInfoByKey(dialogueKey);
		if (currentDialogueBlock == null)
		{
			return false;
		}

		GameScene.Instance.PopupsController.HideAllPopups();

		IsDialogueOpen = true;
		sceneUI.Hide();
		currentCharacter = character;
		currentDialogueLineNumber = 0;

		dialogueUI.ShowUI();

		// Portraits are loaded by character key, each with a blackout variant for the side that is
		// not speaking.
		mainCharTalkingSprite = Resources.Load<Sprite>("DialogueSprites/Dan");
		speakerCharTalkingSprite = Resources.Load<Sprite>("DialogueSprites/" + character.Key);
		mainCharBlackoutSprite = Resources.Load<Sprite>("DialogueSprites/Dan_blackout");
		speakerCharBlackoutSprite = Resources.Load<Sprite>("DialogueSprites/" + character.Key + "_blackout");

        SuspectEntry suspectEntry = dossierController.GetEntryByKey(character.Key);

        dialogueUI.SetInterrogationButtonImage(suspectEntry.IsInterrogationAvailable);

        HandleNextDialogueLineRequested();

		return true;
	}

	/// <summary>
	/// Switches blocks without touching UI visibility or the current character, so a conversation
	/// must already be open.
	/// </summary>
	public bool ShowDialogue(string dialogueKey)
	{
		DialogueBlock dialogueBlock = GetDialogueBlockInfoByKey(dialogueKey);
		if (dialogueBlock == null)
		{
			return false;
		}

		currentDialogueBlock = dialogueBlock;
		currentDialogueLineNumber = 0;
		HandleNextDialogueLineRequested();
		return true;
	}

	private bool ShowNextDialogue(Character character)
	{
		string dialogueKey = CreateDialogueBlockKey(character.Key, characterDialogueBlockNumber[character.Key]);
		return ShowDialogue(dialogueKey);
	}

	public void HandleNextDialogueLineRequested()
	{
		// A cleared block means there is nowhere left to go, so the request closes the
		// conversation.
		if (currentDialogueBlock == null || currentDialogueLineNumber < 0)
		{
			EndSpeech();
			return;
		}

		if (currentDialogueLineNumber < currentDialogueBlock.DialogueBlockLines.Count)
		{
			ShowNextDialogueLine();
			return;
		}
		else if (currentDialogueLineNumber == currentDialogueBlock.DialogueBlockLines.Count)
		{
			if (currentDialogueBlock.HasAnswers)
			{
				ShowAnswers();
				return;
			}
			else
			{
				EndDialogue();
			}
        }
	}

	private void ShowNextDialogueLine()
	{
		DialogueBlockLine dialogueBlockLine = currentDialogueBlock.DialogueBlockLines[currentDialogueLineNumber];

		Sprite mainCharSprite;
		Sprite speakerCharSprite;

		// Only the literal key Player lights the player's portrait; any other speaker key lights
		// the partner's.
		if (dialogueBlockLine.CharacterKey == "Player")
		{
            mainCharSprite = mainCharTalkingSprite;
            speakerCharSprite = speakerCharBlackoutSprite;
        }
        else
        {
            mainCharSprite = mainCharBlackoutSprite;
            speakerCharSprite = speakerCharTalkingSprite;
		}

		dialogueUI.HideButtons();
		dialogueUI.ShowDialoguePanel();
        dialogueUI.ShowNextLine(mainCharSprite, speakerCharSprite, dialogueBlockLine.CharacterName, dialogueBlockLine.Text);

		currentDialogueLineNumber++;
	}

	private void ShowAnswers()
	{
		dialogueUI.HideDialoguePanel();

		dialogueUI.ShowButtons();
		dialogueUI.ShowQuestionPortrait(speakerCharTalkingSprite);
		dialogueUI.SetAnswerButtonsInfo(currentDialogueBlock.Answers);
	}

	private void EndDialogue()
	{
		if (currentDialogueBlock.NewClueKey != null && currentDialogueBlock.NewClueKey != "")
		{
			cluesController.AddClue(currentDialogueBlock.NewClueKey);
		}

		// The stored number advances before either branch, so even when the speech closes, the
		// next conversation with this character resumes at the new block.
		characterDialogueBlockNumber[currentCharacter.Key] = currentDialogueBlock.NextDialogueKey;
		
		// An endOfSpeech block closes the conversation; any other finished block chains straight
		// into the next one without waiting for a click.
		if (currentDialogueBlock.EndSpeech)
		{
            EndSpeech();
        }
        else
		{
			// If the next block does not exist, the dialogue stays on the last shown line and the
			// block is cleared, so the next click ends the speech.
			if (!ShowNextDialogue(currentCharacter))
			{
				currentDialogueBlock = null;
			}
        }
	}

	private void EndSpeech()
	{
		currentDialogueBlock = null;
		currentDialogueLineNumber = 0;
		HideDialogueUI();
		currentCharacter.ShowCharacterInScene();
		sceneUI.Show();
	}

	private void HideDialogueUI()
	{
		dialogueUI.HideUI();
        IsDialogueOpen = false;
	}

	private void HandleAnswerButtonClicked(int selectedButtonIndex)
	{
		if (selectedButtonIndex < 0 || selectedButtonIndex >= currentDialogueBlock.Answers.Count)
		{
			Debug.LogError($"Invalid answer button index: {selectedButtonIndex}");
			return;
		}

		Answer selectedAnswer = currentDialogueBlock.Answers[selectedButtonIndex];

		// Each answer is recorded at most once, keyed by character, block number and answer
		// position; the parser later uses the same key to set IsAsked, which drives the answer's
		// icon.
		if (IsAnswerAsked(currentDialogueBlock.CharacterKey, currentDialogueBlock.NumberDialogueBlock, selectedButtonIndex) == null)
		{
            AnswerAsked answerAsked =
                new AnswerAsked(currentDialogueBlock.CharacterKey, currentDialogueBlock.NumberDialogueBlock, selectedButtonIndex);
            Game.Instance.GameState.AnswersAsked.Add(answerAsked);
        }

		// The chosen answer's next block replaces the stored number first, so it also decides
		// where later conversations resume.
		characterDialogueBlockNumber[currentCharacter.Key] = selectedAnswer.NextDialogueKey;
		ShowNextDialogue(currentCharacter);
	}

	//=======================================================================

	public DialogueBlock GetDialogueBlockInfoByKey(string dialogueKey)
	{
		// For key K_dialogueBlock_3_, parts[2] is 3, so NumberDialogueBlock is 3; a part that is
		// not a number gives 0.
		DialogueBlock dialogueBlock = new DialogueBlock();

		string[] parts = dialogueKey.Split("_");
		dialogueBlock.CharacterKey = parts[0];
		dialogueBlock.NumberDialogueBlock = int.TryParse(parts[2], out var value) ? value : 0;
		dialogueBlock.AnswersKey = $"{dialogueBlock.CharacterKey}_dialogueBlock_{dialogueBlock.NumberDialogueBlock}_answer";
		dialogueBlock.EndSpeech = false;

		foreach (string line in Game.Instance.DialoguesDataFile)
		{
			var lineParts = line.Split(';');
			var key = lineParts[0];

			// The trailing underscore of the key keeps block 3 from taking rows of block 30; the
			// match may sit anywhere in the row key.
			if (key.Contains(dialogueKey))
			{
				string[] keyParts = key.Split("_");

				// Answer rows are tested first, so an answer's nextDialogueBlock row never reaches
				// the block-level branches. The answer id is the fifth part, as in
				// K_dialogueBlock_3_answer_1_text.
				if (key.Contains("answer"))
				{
					string answerKey = keyParts[4];
					
					Answer answer = FindAnswerByKey(answerKey, dialogueBlock);

					// An answer is created the first time its id appears and filled in by later
					// rows; its position in that order is the index checked here and recorded by
					// HandleAnswerButtonClicked.
					if (answer == null)
					{
						answer = new Answer(answerKey);
                        if (IsAnswerAsked(dialogueBlock.CharacterKey, dialogueBlock.NumberDialogueBlock, dialogueBlock.Answers.Count) == null)
                        {
                            answer.IsAsked = false;
                        }
                        else
                        {
							answer.IsAsked = true;
                        }
						dialogueBlock.Answers.Add(answer);
                    }

					if (key.Contains("nextDialogueBlock"))
					{
						answer.NextDialogueKey = int.Parse(lineParts[1]);
					}
					else if (key.Contains("text"))
					{
						answer.Text = lineParts[1];
					}
				}
				else if (keyParts.Length == 5 && keyParts[4].Trim() == "Player")
				{
					// Line rows have exactly five parts ending in a speaker key. A Player line
					// gets a fixed display name, the block's own character gets its dossier name,
					// other speakers are skipped, and lines keep file order.
					dialogueBlock.DialogueBlockLines.Add(new DialogueBlockLine(keyParts[4].Trim(), "Дэн", lineParts[1].Trim()));
				}
				else if (keyParts.Length == 5 && keyParts[4].Trim() == dialogueBlock.CharacterKey)
				{
					string characterName = GameScene.Instance.DossierController.GetSuspectName(dialogueBlock.CharacterKey);
                    dialogueBlock.DialogueBlockLines.Add(new DialogueBlockLine(keyParts[4].Trim(), characterName, lineParts[1].Trim()));
				}
                else if (key.Contains("dossierField"))
                {
					// Reading a block sets the named dossier field's status to FromDialogue on
					// every lookup, even one that then returns null.
					SuspectEntry suspectEntry = GameScene.Instance.DossierController.GetEntryByKey(dialogueBlock.CharacterKey);
                    UpdateSuspectEntryField(lineParts[1].Trim(), suspectEntry);
                }
				else if (key.Contains("nextDialogueBlock"))
				{
					dialogueBlock.NextDialogueKey = int.Parse(lineParts[1]);
				}
                else if (key.Contains("newClue"))
                {
                    dialogueBlock.NewClueKey = lineParts[1].Trim();
                }
                else if (key.Contains("endOfSpeech"))
                {
                    dialogueBlock.EndSpeech = true;
                }
            }
		}

		dialogueBlock.HasAnswers = dialogueBlock.Answers.Count > 0;

		// A block with neither lines nor answers counts as missing, which callers treat as
		// failure.
		if (dialogueBlock.DialogueBlockLines.Count == 0 && dialogueBlock.HasAnswers == false)
		{
			return null;
		}

		return dialogueBlock;
	}

    private AnswerAsked IsAnswerAsked(string characterKey, int numberDialogueBlock, int answerNumber)
    {
        foreach (var answerAsked in Game.Instance.GameState.AnswersAsked)
        {
			if (answerAsked.CharacterKey == characterKey &&
				answerAsked.NumberDialogueBlock == numberDialogueBlock &&
				answerAsked.AnswerNumber == answerNumber)
			{
				return answerAsked;
			}
        }

		return null;
    }

    private Answer FindAnswerByKey(string answerKey, DialogueBlock dialogueBlock)
    {
		foreach (Answer answer in dialogueBlock.Answers)
		{
			if (answer.AnswerKey == answerKey.Trim())
			{
				return answer;
			}
		}

		return null;
	}

	/// <summary>
	/// A missing entry is ignored; otherwise the field name is mapped to a field type and that
	/// field's status is set to FromDialogue.
	/// </summary>
	private void UpdateSuspectEntryField(string field, SuspectEntry suspectEntry)
	{
		if (suspectEntry == null) return;

		DossierFieldType fieldType = Game.Instance.GetDossierFieldType(field);

		suspectEntry.ChangeFieldStatus(fieldType, FieldStatus.FromDialogue, null);
	}

    //==========================================================================

    private void HandleAskAboutClue()
    {
        OnAskAboutClue?.Invoke();
    }

    private void HandleAskAboutSuspect()
    {
        OnAskAboutSuspect?.Invoke();
    }

    public void AskAbout(string key)
    {
        // Gets a block number for the current character from the statements file and shows that
        // block; the stored block number changes only if that block runs to EndDialogue.
        string statementKey = "statement_" + CurrentCharacter.Key + "_" + key;
        int statementValue = FindStatement(statementKey);
        if (statementValue == -1) return;

		string dialogueKey = CreateDialogueBlockKey(CurrentCharacter.Key, statementValue);

        ShowDialogue(dialogueKey);
    }

    private int FindStatement(string statementKey)
    {
        foreach (var line in Game.Instance.StatementsDataFile)
        {
            string[] parts = line.Split(';');
            if (parts[0].Contains(statementKey))
            {
                // The first row whose key contains the search key wins, so row order matters; a
                // value that does not parse yields 0, not -1.
                int.TryParse(parts[1], out int value);
                return value;
            }
        }

        return -1;
    }

    public string CreateDialogueBlockKey(string characterKey, int dialogueNumber)
    {
        // For K and 3 this gives K_dialogueBlock_3_, ending in an underscore.
        return $"{characterKey}_dialogueBlock_{dialogueNumber}_";
    }

    private void StartInterrogation()
    {
        if (dossierController.GetEntryByKey(currentCharacter.Key).IsInterrogationAvailable)
        {
            currentDialogueBlock = null;
            currentDialogueLineNumber = 0;
            // Hides the UI without EndSpeech, so the character and the scene UI are not shown
            // again here; the interrogation takes over the current character.
            HideDialogueUI();
            interrogationController.StartInterrogationWithCharacter(currentCharacter);
        }

    }
}
