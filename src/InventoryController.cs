/*
 * Coordinates the inventory window and its clues and dossier pages. It opens and closes the window
 * through InventoryUI, tracks whether the window is open, and shows one page while hiding the
 * other. Awake builds the page list, initialises both page controllers and subscribes to variance,
 * dialogue and interrogation events, so the GameScene controllers must already exist at that
 * point. Variance and interrogation-charge events switch the clues page into a selection mode
 * before showing it. Dialogue questions open separate ask-about controllers instead. All
 * subscriptions are removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
public class InventoryController : MonoBehaviour
{
    [SerializeField]
    private InventoryUI ui;

    [SerializeField]
    // Страницы с которыми будет взаимодействовать инвентарь
    private List<IPageController> pageControllers;

    [SerializeField]
    private CluesController cluesController;

    [SerializeField]
    private DossierController dossierController;

    /// <summary>
    /// Set to true only by ShowInventoryUI and to false only by HideInventoryUI. ShowCluesUI,
    /// ShowDossierUI and ShowPageByIndex leave it unchanged.
    /// </summary>
    public bool IsInventoryOpen { get; private set; }
    private VarianceController varianceController => GameScene.Instance.VarianceController;
    private DialogueController dialogueController => GameScene.Instance.DialogueController;
    private InterrogationController interrogationController => GameScene.Instance.InterrogationController;
    private void Awake()
    {
        IsInventoryOpen = false;

        // Инициализируем страницы
        pageControllers = new List<IPageController> {cluesController, dossierController};
        PrepareUI();
        // Pages are initialised before the selection modes are assigned below.
        InitializePages();

        varianceController.OnFindingVariance += ShowCluesUIForVariance;
        dialogueController.OnAskAboutClue += ShowCluesUIForAskAboutClue;
        dialogueController.OnAskAboutSuspect += ShowDossierUIForAskAboutSuspect;
        interrogationController.OnOpenInventoryForCharge += ShowCluesUIForInterrogationCharge;

        // первоначальные установки режимов выбора для контроллел улик и досье
        cluesController.SelectMode = ClueSelectMode.Default;
        dossierController.SelectMode = SuspectSelectMode.Default;
    }

    /// <summary>
    /// Runs after every Awake, so the window starts hidden once the pages have been wired.
    /// </summary>
    private void Start()
    {
        ui.HideUI();

    }

    private void PrepareUI()
    {
        ui.OnPageShowByIndexRequested += ShowPageByIndex;
        ui.OnPageShowByIndexRequested += ShowPageByIndex;
        ui.OnPageShowByNameRequested += ShowInventoryUI;
        ui.OnClosingButtonClicked += HideInventoryUI;
    }

    private void InitializePages()
    {
        // Инициализируем каждый контроллер
        cluesController.Initialize();

        dossierController.Initialize();
    }

    private void OnDestroy()
    {
        ui.OnPageShowByIndexRequested -= ShowPageByIndex;
        ui.OnPageShowByIndexRequested -= ShowPageByIndex;
        ui.OnPageShowByNameRequested -= ShowInventoryUI;
        ui.OnClosingButtonClicked -= HideInventoryUI;
        varianceController.OnFindingVariance -= ShowCluesUIForVariance;
        dialogueController.OnAskAboutClue -= ShowCluesUIForAskAboutClue;
        dialogueController.OnAskAboutSuspect -= ShowDossierUIForAskAboutSuspect;
        interrogationController.OnOpenInventoryForCharge -= ShowCluesUIForInterrogationCharge;
    }

    /// <summary>
    /// The first call hides all popups and opens the window. If the window is already open on the
    /// requested page, it returns early and skips the page's ShowUI, which would otherwise reset
    /// its selection. The check compares the enum's integer value with the UI's current page index.
    /// </summary>
    public void ShowInventoryUI(PageName pageName)
    {
        // Если инвентарь закрыт - открываем общее окно инвентаря
        if (!IsInventoryOpen)
        {
            // закрываем все всплывающие окна и отображаем инвентарь
            GameScene.Instance.PopupsController.HideAllPopups();
            ui.ShowUI();
            IsInventoryOpen = true;
        }
        else if (ui.CurrentPageIndex == (int) pageName) return;

        // The index is updated before the bookmark is highlighted and the page is shown.
        ui.CurrentPageIndex = (int) pageName;

        // Подсвечиваем страницу, на которую переходим
        ui.SelectBookmarkByPageName(pageName);

        // Открываем требуемую страницу и закрываем остальные
        switch (pageName)
        {
            case PageName.Clues:
                cluesController.ShowUI();
                dossierController.HideUI();
                break;
            case PageName.Dossier:
                dossierController.ShowUI();
                cluesController.HideUI();
                break;
            // Any page name other than Clues or Dossier closes the whole window.
            default:
                HideInventoryUI();
                break;
        }
    }

    public void HideInventoryUI()
    {
        ui.HideUI();
        IsInventoryOpen = false;
    }

    private void HideAllTabs()
    {
        cluesController.HideUI();
        dossierController.HideUI();
    }

    /// <summary>
    /// Out-of-range indices are ignored. Every other page is hidden before the target is shown. The
    /// bookmark highlight and IsInventoryOpen are left as they are.
    /// </summary>
    public void ShowPageByIndex(int pageIndex)
    {
        // если индекс невалидный - ничего не делаем
        if (pageIndex < 0 || pageIndex >= pageControllers.Count) return;

        // иначе показываем UI страницы по индексу и закрываем UI других
        for (int i = 0; i < pageControllers.Count; i++)
        {
            if (i != pageIndex)
            {
                pageControllers[i].HideUI();
            }
        }

        ui.CurrentPageIndex = pageIndex;
        pageControllers[pageIndex].ShowUI();
    }

    /// <summary>
    /// Hides the other page first, then shows clues and marks it as the current page index.
    /// </summary>
    public void ShowCluesUI()
    {
        dossierController.HideUI();
        cluesController.ShowUI();
        // выделяем соответствующую страницу в меню закладок
        ui.CurrentPageIndex = (int) PageName.Clues;
    }

    public void ShowDossierUI()
    {
        cluesController.HideUI();
        dossierController.ShowUI();
        ui.CurrentPageIndex = (int) PageName.Dossier;
    }

    /// <summary>
    /// Метод вызова окна и закрытия других страниц для поиска вариации
    /// </summary>
    private void ShowCluesUIForVariance()
    {
        
        // The mode is set before the page opens, so the clues page shows in FindVariance mode.
        // Nothing here resets the mode afterwards.
        cluesController.SelectMode = ClueSelectMode.FindVariance;
        ShowInventoryUI(PageName.Clues);
    }
    
    /// <summary>
    /// Delegates to the AskAboutClueController instead of opening an inventory page.
    /// </summary>
    private void ShowCluesUIForAskAboutClue()
    {
        GameScene.Instance.AskAboutClueController.ShowUI();
    }
    
    private void ShowDossierUIForAskAboutSuspect()
    {
        GameScene.Instance.AskAboutSuspectController.ShowUI();
    }
    
    private void ShowCluesUIForInterrogationCharge()
    {
        // Opens the clues page in Charge mode for an interrogation accusation.
        cluesController.SelectMode = ClueSelectMode.Charge;
        ShowInventoryUI(PageName.Clues);
    }
}
