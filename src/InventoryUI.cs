/*
 * Opens and closes the inventory window with DOTween scale and fade tweens. Close-button and
 * bookmark clicks become requests raised through its Action fields rather than page switches done
 * here. The selected bookmark moves under currentBookmarkContainer, and the previous one moves
 * back under bookmarkContainer. Hiding finishes in HidePages, which deactivates this object and
 * asks the clue and dossier controllers to hide their pages.
 */
using UnityEngine;
using UnityEngine.Serialization;
using DG.Tweening;
using System.Collections.Generic;

public class InventoryUI : MonoBehaviour
{
    private VarianceController varianceController
    {
        get { return GameScene.Instance.VarianceController; }
    }

    private CluesController cluesController
    {
        get { return GameScene.Instance.CluesController; }
    }
    private DossierController dossierController
    {
        get { return GameScene.Instance.DossierController; }
    }

    [Header("UI Settings")]
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private Transform mainContainer;
    [SerializeField]
    private CluesUI uiClues;
    [SerializeField]
    private DossierUI uiDossier;

    [Header("Pages Bookmark")]
    [SerializeField]
    private Transform bookmarkContainer;
    [FormerlySerializedAs("selectedBookmarkContainer")]
    [SerializeField]
    private Transform currentBookmarkContainer;
    [SerializeField]
    private PageBookmarkUI cluesBookmark;
    [SerializeField]
    private PageBookmarkUI dossierBookmark;

    [Header("Close Button")]
    [SerializeField]
    private CloseButton closeButton;

    private List<IPageUI> pages;
    private Tween currentScaleTween;
    private Tween currentFadeTween;
    private PageBookmarkUI currentBookmark;

    public int CurrentPageIndex { get; set; }
    public System.Action<int> OnPageShowByIndexRequested;
    public System.Action OnClosingButtonClicked;
    public System.Action<PageName> OnPageShowByNameRequested;

    private void Awake()
    {
        // Page order sets the indices used by the next and previous handlers: 0 is clues, 1 is
        // dossier.
        pages = new List<IPageUI>() { uiClues, uiDossier };
    }

    private void OnEnable()
    {
        closeButton.OnClicked += OnClosingButtonClick;
        cluesBookmark.OnClicked += HandlePageBookmarkClick;
        dossierBookmark.OnClicked += HandlePageBookmarkClick;
    }

    private void OnDisable()
    {
        closeButton.OnClicked -= OnClosingButtonClick;
        cluesBookmark.OnClicked -= HandlePageBookmarkClick;
        dossierBookmark.OnClicked -= HandlePageBookmarkClick;
    }

    // Event handler when the player requests the next page
    private void HandleNextPageRequest()
    {
        // With two pages, index 1 wraps to (1 + 1) % 2 = 0.
        var nextIndex = (CurrentPageIndex + 1) % pages.Count;
        OnPageShowByIndexRequested?.Invoke(nextIndex);
    }
    private void HandlePreviousPageRequest()
    {
        // Adding pages.Count keeps the operand non-negative, since C# % keeps the dividend's sign;
        // from 0 this gives (0 - 1 + 2) % 2 = 1.
        var previousIndex = (CurrentPageIndex - 1 + pages.Count) % pages.Count;
        OnPageShowByIndexRequested?.Invoke(previousIndex);
    }

    private void HandlePageBookmarkClick(PageBookmarkUI pageBookmark)
    {
        // The bookmark is highlighted before the page request goes out.
        ChangePageBookmark(pageBookmark);
        OnPageShowByNameRequested?.Invoke(pageBookmark.PageName);
    }

    public void SelectBookmarkByPageName(PageName pageName)
    {
        // Any name other than Clues falls back to the dossier bookmark.
        var bookmark = pageName switch
        {
            PageName.Clues => cluesBookmark,
            PageName.Dossier => dossierBookmark,
            _ => dossierBookmark
        };

        ChangePageBookmark(bookmark);
    }

    private void ChangePageBookmark(PageBookmarkUI pageBookmark)
    {
        // On the first call there is no previous bookmark to move back, and reselecting the
        // current bookmark skips the move-back.
        if (pageBookmark != currentBookmark && currentBookmark != null)
        {
            currentBookmark?.Deselect();
            var scale = currentBookmark.transform.localScale;
            // SetParent with worldPositionStays recomputes localScale to keep the world size, so
            // the saved local scale is written back and the bookmark takes its container's
            // scaling.
            currentBookmark.transform.SetParent(bookmarkContainer, worldPositionStays: true);
            currentBookmark.transform.localScale = scale;
        }

        currentBookmark = pageBookmark;

        var localScale = currentBookmark.transform.localScale;
        currentBookmark.transform.SetParent(currentBookmarkContainer, worldPositionStays: true);
        currentBookmark.transform.localScale = localScale;
        currentBookmark.Select();
    }

    public void ShowUI()
    {
        // Kill does not run OnComplete, so killing the fade tween also drops a pending HidePages
        // callback from an earlier hide and the freshly shown window is not deactivated.
        currentScaleTween?.Kill();
        currentFadeTween?.Kill();


        // Activated before tweening so the scale-up and fade-in are visible; OutBack overshoots
        // slightly before settling at full size.
        gameObject.SetActive(true);
        currentScaleTween = mainContainer.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
        currentFadeTween = canvasGroup.DOFade(1.0f, 0.4f);
    }

    public void HideUI()
    {
        currentScaleTween?.Kill();
        currentFadeTween?.Kill();

        // Popups close right away, before the 0.2 s closing animation starts.
        varianceController.HidePopupFindVariance();
        cluesController.HideSelectCellPopup();

        currentScaleTween = mainContainer.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack);
        // Deactivation waits for the fade to finish, so the closing animation plays out.
        currentFadeTween = canvasGroup.DOFade(0.0f, 0.2f).OnComplete(HidePages);
    }

    private void HidePages()
    {
        gameObject.SetActive(false);
        cluesController.HideUI();
        dossierController.HideUI();
    }

    public void OnClosingButtonClick()
    {
        OnClosingButtonClicked?.Invoke();
    }
}
