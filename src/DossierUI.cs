/*
 * Runs the dossier page, which has a row of suspect bookmarks, a description panel for the chosen
 * suspect and a set of testimony slots. InitializePageUI collects the bookmarks and testimony
 * slots from their containers. It must run before the component is first enabled, because OnEnable
 * walks those lists to subscribe handlers. Bookmark clicks, right clicks on fields and
 * testimonies, and the interrogation button are passed on as OnBookmarkSelected,
 * OnFieldButtonClicked and OnInterrogationButtonClicked. The public update, select and
 * SetDescription methods fill the page from DossierController and SuspectInfo data. The testimony
 * info toggle is handled here directly and switches every slot between text and icon.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DossierUI : MonoBehaviour, IPageUI
{
    [Header("Selected Suspect Info")]
    [SerializeField] private Image selectedSuspectImage;
    [SerializeField] private TextMeshProUGUI suspectNameAndAge;
    [SerializeField] private FieldUI suspectLikePizza;
    [SerializeField] private FieldUI suspectDislikePizza;
    [SerializeField] private FieldUI suspectAllergy;
    [SerializeField] private FieldUI suspectOccupation;
    /// <summary>
    /// Slots are filled by index from suspect.Hobbies in SetDescription, so this list needs at
    /// least as many entries as any suspect has hobbies. The same holds for suspectCharacteristic
    /// and Characteristic.
    /// </summary>
    [SerializeField] private List<FieldUI> suspectHobbies;
    [SerializeField] private List<FieldUI> suspectCharacteristic;
    [SerializeField] private GameObject interrogationImage;
    [SerializeField] private InterrogationTextButton interrogationTextButton;

    [Header("Fields Colors")]
    [SerializeField] private Color defaultColor;
    [SerializeField] private Color varianceColor;

    [Header("Bookmarks")]
    [SerializeField] private Transform bookmarksContainer;
    [SerializeField] private Transform currentBookmarkContainer;

    [Header("Testimony")]
    [SerializeField] private Transform testimoniesContainer;
    [SerializeField] private TestimonyInfoButton testimonyInfoButton;
    [SerializeField] private PopupTestimonyInfoUI popupTestimonyInfoUI;

    /// <summary>
    /// Filled by InitializePageUI. A bookmark's list position equals its Index and the
    /// SuspectEntry.Position it displays.
    /// </summary>
    private List<SuspectBookmarkUI> bookmarks;
    /// <summary>
    /// Testimony slots in child order. Slot i shows suspect.Testimonies[i] and takes its FieldType
    /// from the testimony key at i.
    /// </summary>
    private List<TestimonyUI> testimoniesUI;
    private SuspectBookmarkUI currentBookmark;

    private DossierController DossierController => GameScene.Instance.DossierController;
    private VarianceController VarianceController => GameScene.Instance.VarianceController;

    public List<SuspectBookmarkUI> Bookmarks => bookmarks;
    public System.Action<int> OnBookmarkSelected;
    public System.Action<IClickableFieldHighlight> OnFieldButtonClicked;
    public System.Action<bool> OnTestimonyInfoButtonClicked;
    public System.Action OnInterrogationButtonClicked;

    private void OnEnable()
    {
        // The variance popup is hidden on enable and on disable, so one left open earlier is not
        // shown over this page and is closed when the page goes away.
        VarianceController.HidePopupFindVariance();
        // Each += here is matched by a -= in OnDisable. Without that, every enable cycle would add
        // another copy of the handler and one click would fire the events several times.
        foreach (var bookmark in bookmarks)
        {
            bookmark.OnClicked += HandleBookmarkSelection;
        }

        suspectLikePizza.textButton.OnRightMouseBtnClicked += HandleTextRightClickSelection;
        suspectDislikePizza.textButton.OnRightMouseBtnClicked += HandleTextRightClickSelection;
        suspectAllergy.textButton.OnRightMouseBtnClicked += HandleTextRightClickSelection;
        suspectOccupation.textButton.OnRightMouseBtnClicked += HandleTextRightClickSelection;
        foreach (var hobby in suspectHobbies)
        {
            hobby.textButton.OnRightMouseBtnClicked += HandleTextRightClickSelection;
        }
        foreach (var characteristic in suspectCharacteristic)
        {
            characteristic.textButton.OnRightMouseBtnClicked += HandleTextRightClickSelection;
        }

        // Indices and field types are reassigned on every enable, so they follow the current
        // testimony keys in DossierController. A null key is passed on as an empty string.
        for (int i = 0; i < testimoniesUI.Count; i++)
        {
            testimoniesUI[i].Index = i;
            testimoniesUI[i].FieldType = Game.Instance.GetDossierFieldType(DossierController.GetTestimonyKey(i) ?? "");
            testimoniesUI[i].OnRightMouseBtnClicked += HandleTextRightClickSelection;
        }

        testimonyInfoButton.OnClicked += HandleTestimonyInfoButtonClick;
        interrogationTextButton.OnClicked += HandleInterrogationButtonClick;
    }

    private void OnDisable()
    {
        VarianceController.HidePopupFindVariance();
        foreach (var bookmark in bookmarks)
        {
            bookmark.OnClicked -= HandleBookmarkSelection;
        }

        suspectLikePizza.textButton.OnRightMouseBtnClicked -= HandleTextRightClickSelection;
        suspectDislikePizza.textButton.OnRightMouseBtnClicked -= HandleTextRightClickSelection;
        suspectAllergy.textButton.OnRightMouseBtnClicked -= HandleTextRightClickSelection;
        suspectOccupation.textButton.OnRightMouseBtnClicked -= HandleTextRightClickSelection;
        foreach (var hobby in suspectHobbies)
        {
            hobby.textButton.OnRightMouseBtnClicked -= HandleTextRightClickSelection;
        }
        foreach (var characteristic in suspectCharacteristic)
        {
            characteristic.textButton.OnRightMouseBtnClicked -= HandleTextRightClickSelection;
        }
        foreach (var testimony in testimoniesUI)
        {
            testimony.OnRightMouseBtnClicked -= HandleTextRightClickSelection;
        }

        testimonyInfoButton.OnClicked -= HandleTestimonyInfoButtonClick;
        interrogationTextButton.OnClicked -= HandleInterrogationButtonClick;
    }

    public void InitializePageUI()
    {
        // GetComponentsInChildren returns components in hierarchy order and skips inactive
        // children, so the list follows the visible child order.
        bookmarks = bookmarksContainer.GetComponentsInChildren<SuspectBookmarkUI>().ToList();
        testimoniesUI = testimoniesContainer.GetComponentsInChildren<TestimonyUI>().ToList();
        // Index is set to the list position, so a bookmark and a dossier entry with the same
        // Position refer to the same slot.
        for (int i = 0; i < bookmarks.Count; i++)
        {
            bookmarks[i].Index = i;
        }
    }

    
    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateBookmarks()
    {
        for (int i = 0; i < bookmarks.Count; i++)
        {
            UpdateOneBookmarkByIndex(i);
        }
    }

    public void UpdateOneBookmarkByIndex(int index)
    {
        // Out-of-range indices are ignored rather than throwing. A null entry clears the bookmark,
        // which sets IsEmpty and makes the bookmark ignore clicks.
        if (index >= bookmarks.Count || index < 0)
            return;

        SuspectEntry entry = DossierController.GetEntryAtPos(index);
        if (entry == null)
        {
            bookmarks[index].ResetData();
            return;
        }

        UpdateOneBookmarkByEntry(entry);
    }

    public void UpdateOneBookmarkByEntry(SuspectEntry entry)
    {
        // The bookmark is picked directly by entry.Position. A suspect that DossierController
        // can't resolve leaves the slot cleared.
        if (entry.Position >= bookmarks.Count || entry.Position < 0)
            return;

        SuspectInfo suspect = DossierController.GetSuspectInfo(entry);
        if (suspect != null)
        {
            bookmarks[entry.Position].SetData(suspect.Name);
            return;
        }

        bookmarks[entry.Position].ResetData();
    }

    public void SelectBookmarkByEntry(SuspectEntry entry)
    {
        if (entry.Position >= bookmarks.Count || entry.Position < 0)
            return;

        SuspectBookmarkUI bookmark = bookmarks[entry.Position];

        // When switching to a different bookmark, the old one is deselected and returned to
        // bookmarksContainer, where SetParent places it last among the children. The bookmarks
        // list keeps its original order. Reselecting the same bookmark skips this step.
        if (bookmark != currentBookmark && currentBookmark != null)
        {
            currentBookmark?.Deselect();
            // SetParent with worldPositionStays true rewrites localScale to keep the world scale.
            // Caching and restoring it keeps the bookmark's own scale, so 1,1,1 stays 1,1,1 even
            // when the two containers are scaled differently.
            var cachedScale = currentBookmark.transform.localScale;
            currentBookmark.transform.SetParent(bookmarksContainer, true);
            currentBookmark.transform.localScale = cachedScale;
        }

        currentBookmark = bookmark;
        var scale = currentBookmark.transform.localScale;
        // The same scale caching applies here. The chosen bookmark keeps its world position but
        // now sits under currentBookmarkContainer.
        currentBookmark.transform.SetParent(currentBookmarkContainer, true);
        currentBookmark.transform.localScale = scale;
        currentBookmark.Select();
    }

    public void DeselectBookmarkByIndex(int index)
    {
        bookmarks[index].Deselect();
    }

    public void ResetSelection()
    {
        ResetDescription();
        DeselectAllCells();
    }

    /// <summary>
    /// Only resets sprites. It does not move any bookmark or change currentBookmark.
    /// </summary>
    protected void DeselectAllCells()
    {
        foreach (var cell in bookmarks)
        {
            cell.Deselect();
        }
    }

    public void ResetDescription()
    {
        // Clears the image, the name and every field text, and hides the interrogation controls.
        // Field icons, colors and testimony slots are left as they are.
        selectedSuspectImage.sprite = default;

        suspectNameAndAge.text = "";
        suspectLikePizza.textButton.Tmp.text = "";
        suspectDislikePizza.textButton.Tmp.text = "";
        suspectAllergy.textButton.Tmp.text = "";
        suspectOccupation.textButton.Tmp.text = "";
        foreach (var hobby in suspectHobbies)
        {
            hobby.textButton.Tmp.text = "";
        }
        foreach (var characteristic in suspectCharacteristic)
        {
            characteristic.textButton.Tmp.text = "";
        }

        interrogationTextButton.gameObject.SetActive(false);
        interrogationImage.SetActive(false);
    }

    public void SetDescription(SuspectInfo suspect)
    {
        selectedSuspectImage.sprite = suspect.Sprite;
        selectedSuspectImage.preserveAspect = true;

        // With an age the header reads, for example, "Name, 42". Without one only the name is
        // shown, and a null name becomes empty text.
        if (!string.IsNullOrEmpty(suspect.Age))
        {
            suspectNameAndAge.text = suspect.Name + ", " + suspect.Age;
        }
        else
        {
            suspectNameAndAge.text = suspect.Name ?? "";
        }

        SetFieldInfo(suspectLikePizza, suspect.LikePizza);
        SetFieldInfo(suspectDislikePizza, suspect.DislikePizza);
        SetFieldInfo(suspectAllergy, suspect.Allergy);
        SetFieldInfo(suspectOccupation, suspect.Occupation);

        // Only slots up to suspect.Hobbies.Count are written, and slots beyond that keep their
        // previous text. The characteristic and testimony loops below work the same way.
        for (int i = 0; i < suspect.Hobbies.Count; i++)
        {
            SetFieldInfo(suspectHobbies[i], suspect.Hobbies[i]);
        }

        for (int i = 0; i < suspect.Characteristic.Count; i++)
        {
            SetFieldInfo(suspectCharacteristic[i], suspect.Characteristic[i]);
        }

        for (int i = 0; i < suspect.Testimonies.Count; i++)
        {
            SetTestimonyInfo(testimoniesUI[i], suspect.Testimonies[i]);
        }

        interrogationImage.SetActive(suspect.IsInterrogationAvailable);
        interrogationTextButton.gameObject.SetActive(suspect.IsInterrogationAvailable);
    }

    private void SetFieldInfo(FieldUI fieldUI, SuspectInfo.FieldInfo fieldInfo)
    {
        fieldUI.textButton.Tmp.text = fieldInfo.text;

        // A field with a clue icon shows that icon and takes varianceColor. Otherwise the icon is
        // hidden and the text goes back to defaultColor, which matters because slots are reused
        // between suspects.
        if (fieldInfo.clueIcon == null)
        {
            fieldUI.icon.enabled = false;
            fieldUI.textButton.Tmp.color = defaultColor;
            return;
        }

        fieldUI.icon.enabled = true;
        fieldUI.icon.sprite = fieldInfo.clueIcon;
        fieldUI.textButton.Tmp.color = varianceColor;
    }

    private void SetTestimonyInfo(TestimonyUI testimonyUI, SuspectInfo.TestimonyInfo testimonyInfo)
    {
        // Initial and FromDialogue render alike, with defaultColor and no clue icon. FromVariance
        // and FromInterrogation render alike, with varianceColor plus the clue icon. Every case
        // shows text while the testimony info toggle is on and an icon while it is off. For
        // example, a FromVariance testimony with the toggle off gets varianceColor text and a
        // visible clue icon, and displays its testimony icon.
        switch (testimonyInfo.fieldStatus)
        {
            case FieldStatus.Empty:
                // HandleTestimonyInfoButtonClick later reads IsEmpty to choose between the empty
                // and the filled variants.
                testimonyUI.IsEmpty = true;
                if (testimonyInfoButton.IsSelected)
                {
                    testimonyUI.ShowEmptyText();
                }
                else
                {
                    testimonyUI.ShowEmptyIcon();
                }
                break;
            case FieldStatus.Initial:
                testimonyUI.IsEmpty = false;

                testimonyUI.SetTestimonyIcon(testimonyInfo.testimonyIcon);
                testimonyUI.SetColorText(defaultColor);
                testimonyUI.SetTestimonyText(testimonyInfo.text);
                testimonyUI.HideClueIcon();
                if (testimonyInfoButton.IsSelected)
                {
                    testimonyUI.ShowTestimonyText();
                }
                else
                {
                    testimonyUI.ShowTestimonyIcon();
                }
                break;
            case FieldStatus.FromDialogue:
                testimonyUI.IsEmpty = false;

                testimonyUI.SetTestimonyIcon(testimonyInfo.testimonyIcon);
                testimonyUI.SetColorText(defaultColor);
                testimonyUI.SetTestimonyText(testimonyInfo.text);
                testimonyUI.HideClueIcon();
                if (testimonyInfoButton.IsSelected)
                {
                    testimonyUI.ShowTestimonyText();
                }
                else
                {
                    testimonyUI.ShowTestimonyIcon();
                }
                break;
            case FieldStatus.FromVariance:
                testimonyUI.IsEmpty = false;

                testimonyUI.SetTestimonyIcon(testimonyInfo.testimonyIcon);
                testimonyUI.SetColorText(varianceColor);
                testimonyUI.SetTestimonyText(testimonyInfo.text);
                testimonyUI.ShowClueIcon(testimonyInfo.clueIcon);
                if (testimonyInfoButton.IsSelected)
                {
                    testimonyUI.ShowTestimonyText();
                }
                else
                {
                    testimonyUI.ShowTestimonyIcon();
                }
                break;
            case FieldStatus.FromInterrogation:
                testimonyUI.IsEmpty = false;

                testimonyUI.SetTestimonyIcon(testimonyInfo.testimonyIcon);
                testimonyUI.SetColorText(varianceColor);
                testimonyUI.SetTestimonyText(testimonyInfo.text);
                testimonyUI.ShowClueIcon(testimonyInfo.clueIcon);
                if (testimonyInfoButton.IsSelected)
                {
                    testimonyUI.ShowTestimonyText();
                }
                else
                {
                    testimonyUI.ShowTestimonyIcon();
                }
                break;
        }
    }

    private void HandleBookmarkSelection(SuspectBookmarkUI bookmark)
    {
        if (bookmark == null)
            return;

        // IndexOf agrees with the Index set in InitializePageUI because both come from the same
        // list order. A bookmark not in the list is ignored.
        int index = bookmarks.IndexOf(bookmark);
        if (index == -1)
            return;

        OnBookmarkSelected?.Invoke(index);
    }

    public SuspectBookmarkUI GetBookmarkByIndex(int index)
    {
        return bookmarks[index];
    }

    private void HandleTextRightClickSelection(IClickableFieldHighlight fieldButton)
    {
        OnFieldButtonClicked?.Invoke(fieldButton);
    }

    /// <summary>
    /// isTestimoniesTextShow is the toggle's new state. True switches every slot to text and false
    /// switches it to icons, and each slot uses its empty variant when IsEmpty is set.
    /// </summary>
    private void HandleTestimonyInfoButtonClick(bool isTestimoniesTextShow)
    {
        foreach (var testimony in testimoniesUI)
        {
            if (isTestimoniesTextShow)
            {
                if (testimony.IsEmpty)
                {
                    testimony.ShowEmptyText();
                }
                else
                {
                    testimony.ShowTestimonyText();
                }
            }
            else
            {
                if (testimony.IsEmpty)
                {
                    testimony.ShowEmptyIcon();
                }
                else
                {
                    testimony.ShowTestimonyIcon();
                }
            }
        }
    }

    public void HideInterrogationGameObjects()
    {
        interrogationTextButton.gameObject.SetActive(false);
        interrogationImage.SetActive(false);
    }

    private void HandleInterrogationButtonClick()
    {
        OnInterrogationButtonClicked?.Invoke();
    }
}
