/*
 * Presents the dialogue screen: two side portraits and a typed line while a block's lines play, or
 * one central portrait with answer buttons when answers are offered. Clicks on its buttons and
 * dialogue area become Action events for the controller, which calls back to set text, sprites and
 * button states. A coroutine types text one character at a time, and a click can cut it short to
 * show the full line.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DialogueUI : MonoBehaviour
{
    [Header("Dialogue settings")]
    [SerializeField] private float textTypingSpeed = 0.01f;
    /// <summary>
    /// Typing breaks to a new line before a word that would push the current line past this many
    /// characters.
    /// </summary>
    [SerializeField] private int maxCharsPerLine = 40;

    private Coroutine typeTextCoroutine;
    /// <summary>
    /// Together with typeTextCoroutine, tells a click whether to skip typing or ask for the next
    /// line.
    /// </summary>
    private bool isTypeTextCoroutineFinished = true;
    /// <summary>
    /// The full text of the line being typed, kept so a skip can show all of it.
    /// </summary>
    private string currentText;

    [Header("UI settings")]
    [SerializeField] private Image centralCharImage;
    [SerializeField] private Animator centralCharAnimator;
    [SerializeField] private Image mainCharacterImage;
    [SerializeField] private Animator mainCharacterAnimator;
    [SerializeField] private Image speakerCharacterImage;
    [SerializeField] private Animator speakerCharacterAnimator;
    [SerializeField] private GameObject dialoguePanel;
    [SerializeField] private TextMeshProUGUI characterNameTextArea;
    [SerializeField] private TextMeshProUGUI dialogueLineTextArea;


    /// <summary>
    /// Portrait positions before any pivot offset; each show resets to these before adding the
    /// offset, so offsets never build up.
    /// </summary>
    private Vector2 defaultCentralCharImgPos;
    private Vector2 defaultMainCharImgPos;
    private Vector2 defaultSpeakerCharImgPos;

    [Header("Buttons settings")]
    [SerializeField] private GameObject buttonsParent;
    [SerializeField] private List<DialogueAnswerButton> answerButtons;
    [SerializeField] private CloseButton closeButton;

    [SerializeField] private RectTransform lowerButtons;
    [SerializeField] private Vector2 topBtnHiddenPosition;
    [SerializeField] private Vector2 topBtnVisiblePosition;
    [SerializeField] private Vector2 lowerBtnHiddenPosition;
    [SerializeField] private Vector2 lowerBtnVisiblePosition;

    [Header("Interrogation Button")]
    [SerializeField] private InterrogationButton interrogationButton;
    

    public Action OnNextDialogueLineRequested;
    public Action<int> OnAnswerButtonClicked;
    public Action OnClosingButtonClicked;
    public Action OnAskAboutClueButtonClicked;
    public Action OnAskAboutSuspectButtonClicked;
    public Action OnInterrogationButtonClicked;

    private void OnEnable()
    {
        // Subscriptions follow the object's active state, so while HideUI has the object disabled,
        // button clicks are not forwarded.
        closeButton.OnClicked += HandleClosingButtonClick;
        interrogationButton.OnClick += HandleInterrogationButtonClick;

        foreach (var btn in answerButtons)
        {
            btn.OnClick += OnAnswerButtonClick;
        }
    }
    private void OnDisable()
    {
        closeButton.OnClicked -= HandleClosingButtonClick;
        interrogationButton.OnClick -= HandleInterrogationButtonClick;

        foreach (var btn in answerButtons)
        {
            btn.OnClick -= OnAnswerButtonClick;
        }
    }
    //================================================================

    public void CacheDefaultCharImagePos()
    {
        defaultCentralCharImgPos = centralCharImage.rectTransform.anchoredPosition;
        defaultMainCharImgPos = mainCharacterImage.rectTransform.anchoredPosition;
        defaultSpeakerCharImgPos = speakerCharacterImage.rectTransform.anchoredPosition;
    }


    public void ShowUI()
	{
        gameObject.SetActive(true);

		ResetAll();
    }
	public void HideUI()
	{
		gameObject.SetActive(false);
	}

    //===============================================================

    public void OnDialogueAreaClicked()
    {
        // A first click during typing shows the whole line at once and restores word wrapping; the
        // next click asks for the next line.
        if (!isTypeTextCoroutineFinished && typeTextCoroutine != null)
        {
            StopCoroutine(typeTextCoroutine);
            // Nulling the handle sends the next click to the else branch, because the stopped
            // coroutine never sets isTypeTextCoroutineFinished back to true.
            typeTextCoroutine = null;
            dialogueLineTextArea.enableWordWrapping = true;
            dialogueLineTextArea.text = currentText;
        }
        else
        {
            OnNextDialogueLineRequested?.Invoke();
        }
    }

	public void ShowNextLine(Sprite mainCharSprite, Sprite speakerCharSprite, string charName, string text)
	{
        // Any typing still running is stopped so that two coroutines never write the same text
        // area.
        if (!isTypeTextCoroutineFinished && typeTextCoroutine != null)
		{
			StopCoroutine(typeTextCoroutine);
			typeTextCoroutine = null;
		}
		currentText = text;

        ShowDialoguePortraits(mainCharSprite, speakerCharSprite);
		characterNameTextArea.text = charName;
		typeTextCoroutine = StartCoroutine(TypeText(currentText));
	}

	private IEnumerator TypeText(string text)
	{
		// Automatic wrapping is off while typing, so a word does not jump lines as its letters
		// appear; the manual breaks below do the wrapping instead.
		dialogueLineTextArea.enableWordWrapping = false;
        isTypeTextCoroutineFinished = false;

        // This local holds the typed prefix and hides the field, which keeps the full text.
        var currentText = "";
        string[] words = text.Split(' ');
        foreach (string word in words)
        {
            // The length of the current line plus the word decides the break. With no break yet,
            // LastIndexOf gives -1, so 35 typed characters count as 36; a 5-letter word makes 41,
            // over 40, so a newline comes first.
            if ((currentText.Length - currentText.LastIndexOf("\n")) + word.Length > maxCharsPerLine)
            {
                currentText += "\n";
            }

            string wordWithSpace = word + " ";
            foreach (char c in wordWithSpace)
            {
                currentText += c.ToString();
                dialogueLineTextArea.text = currentText;
                yield return new WaitForSeconds(textTypingSpeed);
            }
        }

		isTypeTextCoroutineFinished = true;
    }

    public void ShowButtons()
    {
        buttonsParent.SetActive(true);

        // The lower buttons restart from the hidden position each time and slide in over 0.4
        // seconds with an overshooting ease.
        lowerButtons.anchoredPosition = lowerBtnHiddenPosition;

        lowerButtons.DOAnchorPos(lowerBtnVisiblePosition, 0.4f).SetEase(Ease.OutBack);
    }
    public void HideButtons()
    {
        buttonsParent.SetActive(false);
    }

    public void ShowDialoguePanel()
    {
        dialoguePanel.SetActive(true);
    }
    public void HideDialoguePanel()
    {
        dialoguePanel.SetActive(false);
    }

    public void SetAnswerButtonsInfo(List<Answer> answers)
    {
        // Only the first answers.Count buttons are filled, so the list needs at least that many
        // buttons; extra buttons keep whatever text ResetAll or an earlier block left.
        for (int i = 0; i < answers.Count; ++i)
        {
            answerButtons[i].Tmp.text = answers[i].Text;

            answerButtons[i].SetIconState(answers[i].IsAsked);

        }
    }

    public void OnAnswerButtonClick(int numberButton)
    {
        OnAnswerButtonClicked?.Invoke(numberButton);
    }

    public void ShowQuestionPortrait(Sprite speakerCharSprite)
    {
        mainCharacterImage.gameObject.SetActive(false);
        speakerCharacterImage.gameObject.SetActive(false);
        centralCharImage.gameObject.SetActive(true);

        centralCharImage.sprite = speakerCharSprite;
        centralCharImage.preserveAspect = true;


        centralCharImage.rectTransform.anchoredPosition = defaultCentralCharImgPos;
        // The sprite pivot as a 0 to 1 fraction of its size. The image moves by the pivot's
        // distance from the centre times its rect size; for a pivot at the bottom centre, diff is
        // (0, 0.5), so the image moves up half its height.
        Vector2 spritePivot = new Vector2(speakerCharSprite.pivot.x / speakerCharSprite.rect.size.x, speakerCharSprite.pivot.y / speakerCharSprite.rect.size.y);
        Vector2 diffPivot = new Vector2(0.5f, 0.5f) - spritePivot;

        centralCharImage.rectTransform.anchoredPosition += new Vector2(diffPivot.x * centralCharImage.rectTransform.rect.size.x, diffPivot.y * centralCharImage.rectTransform.rect.size.y);
    }

    public void ShowDialoguePortraits(Sprite mainCharSprite, Sprite speakerCharSprite)
    {
        centralCharImage.gameObject.SetActive(false);
        mainCharacterImage.gameObject.SetActive(true);
        speakerCharacterImage.gameObject.SetActive(true);

        // Each side portrait gets the same pivot correction as the central one, starting from its
        // cached position.
        mainCharacterImage.sprite = mainCharSprite;
        mainCharacterImage.preserveAspect = true;
        mainCharacterImage.rectTransform.anchoredPosition = defaultMainCharImgPos;
        Vector2 spritePivot = new Vector2(mainCharSprite.pivot.x / mainCharSprite.rect.size.x, mainCharSprite.pivot.y / mainCharSprite.rect.size.y);
        Vector2 diffPivot = new Vector2(0.5f, 0.5f) - spritePivot;
        mainCharacterImage.rectTransform.anchoredPosition += new Vector2(diffPivot.x * mainCharacterImage.rectTransform.rect.size.x, diffPivot.y * mainCharacterImage.rectTransform.rect.size.y);


        speakerCharacterImage.sprite = speakerCharSprite;
        speakerCharacterImage.preserveAspect = true;
        speakerCharacterImage.rectTransform.anchoredPosition = defaultSpeakerCharImgPos;
        spritePivot = new Vector2(speakerCharSprite.pivot.x / speakerCharSprite.rect.size.x, speakerCharSprite.pivot.y / speakerCharSprite.rect.size.y);
        diffPivot = new Vector2(0.5f, 0.5f) - spritePivot;

        speakerCharacterImage.rectTransform.anchoredPosition += new Vector2(diffPivot.x * speakerCharacterImage.rectTransform.rect.size.x, diffPivot.y * speakerCharacterImage.rectTransform.rect.size.y);
    }

    public void SetInterrogationButtonImage(bool isAvailable)
    {
        interrogationButton.SetState(isAvailable);
    }

    private void ResetAll()
	{
		// Clears the partner portrait and all texts so nothing from the last conversation shows
		// before the first line.
		speakerCharacterImage.sprite = null;

        foreach (var btn in answerButtons)
        {
            btn.Tmp.text = "";
        }

        characterNameTextArea.text = "";
        dialogueLineTextArea.text = "";
    }

    private void HandleClosingButtonClick()
    {
        OnClosingButtonClicked?.Invoke();
    }

    public void OnAskAboutClueButtonClick()
    {
        OnAskAboutClueButtonClicked?.Invoke();
    }
    public void OnAskAboutSuspectButtonClick()
    {
        OnAskAboutSuspectButtonClicked?.Invoke();
    }

    private void HandleInterrogationButtonClick()
    {
        OnInterrogationButtonClicked?.Invoke();
    }

}
