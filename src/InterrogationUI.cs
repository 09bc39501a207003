/*
 * Drives the interrogation screen: the speaking character's portrait, a typed-out dialogue line,
 * the answer buttons and a scrollable protocol of past lines. Clicks are forwarded outward through
 * Action fields, and controller calls drive what is shown. The dialogue panel and the buttons take
 * turns, tracked by isButtonsVisible. ShowProtocol hides whichever of the two is active, and
 * HideProtocol brings that same one back. Protocol lines are instantiated per call, and
 * right-clicking a line highlights it and opens a popup whose button reports the selected line's
 * index.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class InterrogationUI : MonoBehaviour
{
    [Header("UI settings")]
    [SerializeField] private Image characterImage;
    [SerializeField] private GameObject dialoguePanel;
    [SerializeField] private TextMeshProUGUI characterNameTextArea;
    [SerializeField] private TextMeshProUGUI dialogueLineTextArea;

    [Header("Dialogue settings")]
    [SerializeField] private float textTypingSpeed = 0.01f;
    [SerializeField] private int maxCharsPerLine = 40;

    [Header("Buttons")]
    [SerializeField] GameObject buttonsParent;
    [SerializeField] List<AnswerButton> buttons;
    [SerializeField] List<TextMeshProUGUI> buttonsTMP;
    [SerializeField] RectTransform topButtons;
    [SerializeField] RectTransform lowerButtons;
    [SerializeField] Vector2 topBtnHiddenPosition;
    [SerializeField] Vector2 topBtnVisiblePosition;
    [SerializeField] Vector2 lowerBtnHiddenPosition;
    [SerializeField] Vector2 lowerBtnVisiblePosition;
    [SerializeField] GameObject chargeButton;

    [Header("Protocol")]
    [SerializeField] GameObject protocolUI;
    [SerializeField] RectTransform contentPanel;
    [SerializeField] CloseButton closeButton;
    [SerializeField] ProtocolEntryUI entryPrefab;
    [SerializeField] PopupSelectEntryUI popupSelectEntryUI;

    /// <summary>
    /// False only while TypeText is running. OnDialogueAreaClicked uses it, together with the
    /// coroutine handle, to tell a click that finishes typing from one that advances the dialogue.
    /// </summary>
    private bool isTypeTextCoroutineFinished = true;
    private Coroutine typeTextCoroutine;
    private string currentText;
    private Vector2 defaultCharImgPos;
    private List<ProtocolEntryUI> protocolEntries = new List<ProtocolEntryUI>();
    /// <summary>
    /// Set by ShowButtons and cleared by ShowDialoguePanel. It records which of the two
    /// HideProtocol must restore.
    /// </summary>
    private bool isButtonsVisible;
    /// <summary>
    /// How many answer buttons ShowButtons activates, so SetNumberButtons must be called before it.
    /// </summary>
    private int currentButtonsNumber;
    /// <summary>
    /// Index into protocolEntries of the highlighted line, with -1 meaning none.
    /// </summary>
    private int selectedEntryIndex;

    public System.Action OnNextDialogueLineRequested;
    public System.Action<int> OnAnswerButtonClicked;
    public System.Action OnClosingButtonClicked;
    public System.Action OnInventoryOpenRequested;
    public System.Action OnProtocolOpenRequested;
    public System.Action<int> OnPopupSelectEntryClicked;

    /// <summary>
    /// Subscriptions are paired with OnDisable, so the handlers exist only while the object is
    /// active.
    /// </summary>
    protected virtual void OnEnable()
    {
        popupSelectEntryUI.OnClicked += HandleSelectEntryClick;
        closeButton.OnClicked += HandleClosingButtonClick;
        foreach (var button in buttons)
        {
            button.OnClick += HandleAnswerButtonClick;
        }
    }

    protected virtual void OnDisable()
    {
        popupSelectEntryUI.OnClicked -= HandleSelectEntryClick;
        closeButton.OnClicked -= HandleClosingButtonClick;
        foreach (var button in buttons)
        {
            button.OnClick -= HandleAnswerButtonClick;
        }
    }

    public void CacheDefaultCharImagePos()
    {
        defaultCharImgPos = characterImage.rectTransform.anchoredPosition;
    }

    /// <summary>
    /// The index is cleared before HideProtocol, so HideSelectEntryPopup does not index into the
    /// protocol list.
    /// </summary>
    public void ShowUI()
    {
        selectedEntryIndex = -1;
        gameObject.SetActive(true);
        HideProtocol();
    }

    public void HideUI()
    {
        ResetAll();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// While typing, the click stops the coroutine and shows the whole line at once, with word
    /// wrapping switched back on in place of the manual breaks. Clearing the handle means the next
    /// click falls to the else branch and requests the next line.
    /// </summary>
    public void OnDialogueAreaClicked()
    {
        if (!isTypeTextCoroutineFinished && typeTextCoroutine != null)
        {
            StopCoroutine(typeTextCoroutine);
            typeTextCoroutine = null;

            dialogueLineTextArea.enableWordWrapping = true;
            dialogueLineTextArea.text = currentText;
        }
        else
        {
            OnNextDialogueLineRequested?.Invoke();
        }
    }

    public void ShowNextLine(Sprite charSprite, string charName, string text)
    {
        if (!isTypeTextCoroutineFinished && typeTextCoroutine != null)
        {
            StopCoroutine(typeTextCoroutine);
            typeTextCoroutine = null;
        }

        currentText = text;
        SetTalkingCharacterSprite(charSprite);
        characterNameTextArea.text = charName;
        typeTextCoroutine = StartCoroutine(TypeText(currentText));
    }

    /// <summary>
    /// Wrapping is done by hand. Before a word is added, its length plus the length of the current
    /// line decides whether a newline goes first. With no newline yet, LastIndexOf gives -1, so
    /// with 36 characters typed and a 5-letter word the check is 36 + 1 + 5 = 42 &gt; 40, and a
    /// break is inserted.
    /// </summary>
    private IEnumerator TypeText(string text)
    {
        dialogueLineTextArea.enableWordWrapping = false;

        isTypeTextCoroutineFinished = false;

        string currentText = "";
        string[] words = text.Split(' ');

        foreach (string word in words)
        {
            if (currentText.Length - currentText.LastIndexOf("\n") + word.Length>maxCharsPerLine)
            {
                currentText += "\n";
            }
            string wordWithSpace = word + " ";
            for (int j = 0; j < wordWithSpace.Length; j++)
            {
                char letter = wordWithSpace[j];
                currentText += letter.ToString();
                dialogueLineTextArea.text = currentText;
                yield return new WaitForSeconds(textTypingSpeed);
            }
        }

        isTypeTextCoroutineFinished = true;
    }

    /// <summary>
    /// Activates the first currentButtonsNumber buttons and hides the rest. It then slides the
    /// lower button block from its hidden to its visible position over 0.4 seconds with an
    /// overshooting ease.
    /// </summary>
    public void ShowButtons()
    {
        isButtonsVisible = true;
        buttonsParent.SetActive(true);
        for(int i=0; i<buttons.Count; i++)
        {
            if(i<currentButtonsNumber)
            {
                buttons[i].gameObject.SetActive(true);
            }
            else
            {
                buttons[i].gameObject.SetActive(false);
            }
        }
        lowerButtons.anchoredPosition = lowerBtnHiddenPosition;
        lowerButtons.DOAnchorPos(lowerBtnVisiblePosition, 0.4f).SetEase(Ease.OutBack);
    }

    public void SetNumberButtons(int numberAnswers)
    {
        currentButtonsNumber = numberAnswers;
    }

    public void HideButtons()
    {
        foreach(var btn in buttons)
        {
            btn.gameObject.SetActive(false);
        }
        buttonsParent.SetActive(false);
    }

    public void ShowDialoguePanel()
    {
        isButtonsVisible = false;
        dialoguePanel.SetActive(true);
    }

    public void HideDialoguePanel()
    {
        dialoguePanel.SetActive(false);
    }

    /// <summary>
    /// Expects no more answers than there are button labels.
    /// </summary>
    public void SetButtonsText(List<InterrogationAnswer> answers)
    {
        for(int i=0; i<answers.Count; i++)
        {
            buttonsTMP[i].text = answers[i].Text;
        }
    }

    public void HandleAnswerButtonClick(int numberButton)
    {
        OnAnswerButtonClicked?.Invoke(numberButton);
    }

    /// <summary>
    /// Offsets the image by the gap between the sprite's centre and its pivot, scaled to the image
    /// rect. For a 200×400 sprite with pivot (100, 0), the ratio is (0.5, 0) and the deviation is
    /// (0, 0.5), so a 600-unit-tall rect moves up 300.
    /// </summary>
    public void SetTalkingCharacterSprite(Sprite sprite)
    {
        ShowCharacterImage();
        characterImage.sprite = sprite;
        characterImage.preserveAspect = true;
        characterImage.rectTransform.anchoredPosition = defaultCharImgPos;

        var pivot = sprite.pivot;
        var spriteSize = sprite.rect.size;
        var pivotRatio = new Vector2(pivot.x / spriteSize.x, pivot.y / spriteSize.y);
        var deviation = new Vector2(0.5f, 0.5f)-pivotRatio;

        characterImage.rectTransform.anchoredPosition+=new Vector2(deviation.x*characterImage.rectTransform.rect.size.x, deviation.y * characterImage.rectTransform.rect.size.y);
    }

    /// <summary>
    /// Runs before deactivation in HideUI, so a reopened screen starts with blank text and an empty
    /// protocol.
    /// </summary>
    private void ResetAll()
    {
        characterImage.sprite = null;
        foreach (var btn in buttonsTMP)
        {
            btn.text = "";
        }
        characterNameTextArea.text = "";
        dialogueLineTextArea.text = "";

        ClearProtocol();
    }

    public void HandleClosingButtonClick()
    {
        OnClosingButtonClicked?.Invoke();
    }

    public void ShowCharacterImage()
    {
        characterImage.gameObject.SetActive(true);
    }

    public void HideCharacterImage()
    {
        characterImage.gameObject.SetActive(false);
    }

    public void OnInventoryOpenRequest()
    {
        OnInventoryOpenRequested?.Invoke();
    }
    public void OnProtocolOpenRequest()
    {
        OnProtocolOpenRequested?.Invoke();
    }
    #region Protocol

    /// <summary>
    /// Each line gets its list index as its Index, which UpdateProtocolLine and the popup rely on.
    /// Lines already marked as found lies are shown bold.
    /// </summary>
    public void ShowProtocol(List<ProtocolEntry> protocolLines)
    {
        HideCharacterImage();
        if (isButtonsVisible)
        {
            HideButtons();
        }
        else
        {
            HideDialoguePanel();
        }
        protocolUI.SetActive(true);
        for (int i=0; i<protocolLines.Count; i++)
        {
            var newLine = Instantiate(entryPrefab, contentPanel);
            newLine.OnRightMouseBtnClicked += ShowSelectEntryPopup;
            var text = $"{protocolLines[i].CharacterName}: {protocolLines[i].Text}";
            newLine.SetData(protocolLines[i].CharacterName, text, i);
            if (protocolLines[i].IsLieFound)
            {
                newLine.IsLieFound = true;
                newLine.SetFontBold();
            }
            protocolEntries.Add(newLine);
        }
    }

    public void HideProtocol()
    {
        HideSelectEntryPopup();
        protocolUI.SetActive(false);
        ShowCharacterImage();
        if(isButtonsVisible)
        {
            ShowButtons();
        }
        else
        {
            ShowDialoguePanel();
        }
    }

    /// <summary>
    /// The index is reset before HideSelectEntryPopup so it does not touch the cleared list. The UI
    /// objects are then destroyed through contentPanel's children.
    /// </summary>
    public void ClearProtocol()
    {
        selectedEntryIndex = -1;
        if(protocolEntries.Count>0)
        {
            foreach(var entry in protocolEntries)
            {
                entry.OnRightMouseBtnClicked -= ShowSelectEntryPopup;
            }
            protocolEntries.Clear();
        }
        HideSelectEntryPopup();

        foreach (Transform child in contentPanel)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Indexes protocolEntries by the entry's Index, so the protocol must be shown for the same
    /// list of lines.
    /// </summary>
    public void UpdateProtocolLine(ProtocolEntry protocolEntry)
    {
        var entry = protocolEntries[protocolEntry.Index];
        entry.SetText(protocolEntry.Text);
        entry.IsLieFound = true;
        entry.SetFontBold();
    }

    #endregion

    #region Select Entry Popup
    /// <summary>
    /// Lines with one fixed character name and the line that is already selected are ignored.
    /// Otherwise the highlight moves from the old line to this one, and the popup is placed at this
    /// line.
    /// </summary>
    private void ShowSelectEntryPopup(ProtocolEntryUI entryUI)
    {
        if (entryUI.CharacterName == "Дэн" || selectedEntryIndex == entryUI.Index)
        {
            return;
        }
        if (selectedEntryIndex > -1 && selectedEntryIndex < protocolEntries.Count)
        {
            protocolEntries[selectedEntryIndex].SetHighlight(false);
        }
        entryUI.SetHighlight(true);
        selectedEntryIndex = entryUI.Index;
        var rectTransform = entryUI.GetComponent<RectTransform>();

        popupSelectEntryUI.Show(rectTransform);
    }

    public void ToggleEndInterrogationBlock(bool value)
    {
        chargeButton.SetActive(value);
        closeButton.gameObject.SetActive(value);
    }

    /// <summary>
    /// Removes the highlight of the selected line, if any, and leaves no selection.
    /// </summary>
    public void HideSelectEntryPopup()
    {
        popupSelectEntryUI.Hide();
        if (selectedEntryIndex != -1)
        {
            protocolEntries[selectedEntryIndex].SetHighlight(false);
        }
        selectedEntryIndex = -1;
    }

    private void HandleSelectEntryClick()
    {
        OnPopupSelectEntryClicked?.Invoke(selectedEntryIndex);
    }
    #endregion
}
