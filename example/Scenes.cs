// Stand-in for the Unity editor's scenes: each scene's objects are built here in code, every
// serialized field wired as the scripts read it, in the order the scene holds them.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public const string UI = "UI";
    /// <summary>
    /// These are the scenes Player.Start loads the UI scene under. Program falls back to the first
    /// when no location is given.
    /// </summary>
    public static readonly string[] Locations = { "Pizzeria", "Street" };

    public static void Register()
    {
        SceneManager.Register(UI, BuildUI);
        // Each builder is a lambda, so every load builds fresh objects from the same keys.
        SceneManager.Register("Pizzeria", () => BuildLocation("Pizzeria", new[] { "anna" }, new[] { "photo" }));
        SceneManager.Register("Street", () => BuildLocation("Street", new[] { "boris" }, new[] { "knife", "ticket" }));
        // DropdownSample is not in Locations, so Player.Start loads it without the UI scene.
        SceneManager.Register("DropdownSample", BuildDropdownSample);
    }

    #region Helpers

    private static GameObject Node(string name, Transform parent, bool active = true)
    {
        // Every node gets a RectTransform, which the (RectTransform) casts of .transform
        // throughout this class rely on.
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            // Passing false keeps the new node's local position, rotation and scale rather than
            // its world ones.
            go.transform.SetParent(parent, false);
        }
        if (!active)
        {
            // Deactivation comes after parenting. An inactive node and its children are skipped by
            // Player's lookups and by Screen.
            go.SetActive(false);
        }
        return go;
    }

    private static T Node<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Node(name, parent, active).AddComponent<T>();
    }

    private static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI tmp = Node<TextMeshProUGUI>(name, parent);
        tmp.text = text;
        return tmp;
    }

    private static Image Picture(string name, Transform parent, string sprite = null)
    {
        Image image = Node<Image>(name, parent);
        // A null sprite leaves the Image empty, so Screen prints no bracket for it.
        image.sprite = sprite == null ? null : Sprite.Placeholder(sprite);
        return image;
    }

    private static Button Press(string name, Transform parent, UnityAction onClick, string label = null)
    {
        Button button = Node<Button>(name, parent);
        if (onClick != null)
        {
            // Buttons built with a null action, such as the SceneUI ones, get no listener here.
            button.onClick.AddListener(onClick);
        }
        if (label != null)
        {
            // Every labelled button gets a child named "Label". Many objects share that name, so
            // Player.Label has to add the button's name to tell them apart.
            Text("Label", button.transform, label);
        }
        return button;
    }

    private static CloseButton Close(string name, Transform parent)
    {
        GameObject go = Node(name, parent);
        Image image = go.AddComponent<Image>();
        image.sprite = Sprite.Placeholder("close");
        // Set takes a field name and a value and returns the same component type, which lets
        // wiring chain. The close sprite is kept as buttonImg, and the scale starts at one.
        return go.AddComponent<CloseButton>().Set("buttonImg", image).Set("originalScale", Vector3.one);
    }

    private static void On(GameObject go, EventTriggerType type, System.Action<BaseEventData> callback)
    {
        // An existing EventTrigger is reused, so the enter, exit and click entries of one object
        // share a single component.
        EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
        trigger.Add(type, callback);
    }

    private static PopupSelectEntryUI SelectPopup(string name, Transform parent, string buttonName)
    {
        GameObject go = Node(name, parent);
        PopupSelectEntryUI popup = go.AddComponent<PopupSelectEntryUI>();
        RectTransform container = (RectTransform)Node("Container", go.transform).transform;
        // The select button sits inside Container and calls the popup's OnClick. The "parent"
        // field gets the transform passed in, not the popup's own object.
        Button button = Press(buttonName, container, popup.OnClick, "Выбрать");
        Image image = button.gameObject.AddComponent<Image>();
        return popup.Set("mainContainer", container).Set("rectTransform", go.transform).Set("buttonImg", image).Set("parent", parent);
    }

    private static T Cell<T>(string name, Transform parent) where T : CellUI
    {
        GameObject go = Node(name, parent);
        // The Button and the cell component share one object, so a click on the cell's name
        // presses that button.
        Button button = go.AddComponent<Button>();
        T cell = go.AddComponent<T>();
        Image icon = Picture("Icon", go.transform);
        GameObject borders = Picture("Borders", go.transform, "cell_border").gameObject;
        // The border starts inactive, so it is neither shown nor findable until something
        // activates it.
        borders.SetActive(false);
        return cell.Set("image", icon).Set("borders", borders).Set("buttonComp", button);
    }

    private static AskAboutCellUI AskCell(string name, Transform parent)
    {
        AskAboutCellUI cell = Cell<AskAboutCellUI>(name, parent);
        GameObject asked = Picture("Asked", cell.transform, "asked_mark").gameObject;
        // The asked mark starts hidden like the border. Each ask cell carries both a hidden
        // "Borders" and a hidden "Asked" child.
        asked.SetActive(false);
        return cell.Set("askedImage", asked);
    }

    private static T Answer<T>(string name, Transform parent, int number) where T : AnswerButton
    {
        GameObject go = Node(name, parent);
        Image image = go.AddComponent<Image>();
        image.sprite = Sprite.Placeholder("answer");
        // buttonNumber is the index passed in, and defaultBtnSprite is the same sprite the image
        // starts with.
        return go.AddComponent<T>().Set("buttonNumber", number).Set("tmp", Text("Text", go.transform)).Set("btnImg", image)
            .Set("defaultBtnSprite", image.sprite).Set("highlightBtnSprite", Sprite.Placeholder("answer_highlight"));
    }

    private static InterrogationButton InterrogationButton(string name, Transform parent)
    {
        GameObject go = Node(name, parent);
        Image image = go.AddComponent<Image>();
        // The button starts on the locked sprite, which is also stored as closedSprite. The three
        // other sprites are only stored.
        image.sprite = Sprite.Placeholder("interrogation_locked");
        return go.AddComponent<InterrogationButton>().Set("image", image).Set("closedSprite", image.sprite)
            .Set("openedSprite", Sprite.Placeholder("interrogation_open"))
            .Set("openedHighlightSprite", Sprite.Placeholder("interrogation_open_highlight"))
            .Set("closedHighlightSprite", Sprite.Placeholder("interrogation_locked_highlight"));
    }

    #endregion

    #region UI scene

    private static void BuildUI()
    {
        GameObject root = Node("UI", null);
        // The UI root is marked DontDestroyOnLoad, Unity's way of keeping an object through later
        // scene loads.
        Object.DontDestroyOnLoad(root);
        Node<Camera>("Main Camera", root.transform);

        GameObject sceneObject = Node("GameScene", root.transform);
        // Every controller sits on the one GameScene object. They are wired to each other and to
        // their UIs only after the whole canvas exists.
        GameScene gameScene = sceneObject.AddComponent<GameScene>();
        InventoryController inventory = sceneObject.AddComponent<InventoryController>();
        CluesController clues = sceneObject.AddComponent<CluesController>();
        DossierController dossier = sceneObject.AddComponent<DossierController>();
        InputManager input = sceneObject.AddComponent<InputManager>();
        sceneObject.AddComponent<PlayerInput>();
        DialogueController dialogue = sceneObject.AddComponent<DialogueController>();
        VarianceController variance = sceneObject.AddComponent<VarianceController>();
        InterrogationController interrogation = sceneObject.AddComponent<InterrogationController>();
        AskAboutClueController askClue = sceneObject.AddComponent<AskAboutClueController>();
        AskAboutSuspectController askSuspect = sceneObject.AddComponent<AskAboutSuspectController>();
        PopupsController popups = sceneObject.AddComponent<PopupsController>();

        // The cursor is a blank 32 by 32 texture named "cursor".
        Texture2D cursor = new Texture2D(32, 32) { name = "cursor" };
        Node<CursorManager>("CursorManager", root.transform).Set("defaultCursor", cursor);
        TestSaveLoadButton saveLoad = Node<TestSaveLoadButton>("TestSaveLoad", root.transform);
        // Save and Reset are labelled children of TestSaveLoad and call the component's methods
        // directly.
        Press("Save", saveLoad.transform, saveLoad.Save, "Save");
        Press("Reset", saveLoad.transform, saveLoad.ResetSave, "Reset");

        Transform canvas = Node<Canvas>("Canvas", root.transform).transform;
        SceneUI sceneUI = BuildSceneUI(canvas);
        DialogueUI dialogueUI = BuildDialogueUI(canvas);
        InterrogationUI interrogationUI = BuildInterrogationUI(canvas);
        // The clue, dossier and variance UIs are built inside the inventory's Book, so they come
        // back as out parameters for the controller wiring below.
        InventoryUI inventoryUI = BuildInventoryUI(canvas, out CluesUI cluesUI, out DossierUI dossierUI, out PopupFindVarianceUI findVariance);
        AskAboutClueUI askClueUI = BuildAskAboutClueUI(canvas);
        AskAboutSuspectUI askSuspectUI = BuildAskAboutSuspectUI(canvas);
        PopupClueInfoUI clueInfo = BuildPopupClueInfo(canvas);

        // GameScene receives each controller and the SceneUI under a field name matching the type.
        gameScene.Set("InventoryController", inventory).Set("CluesController", clues).Set("DossierController", dossier)
            .Set("InputManager", input).Set("DialogueController", dialogue).Set("VarianceController", variance)
            .Set("InterrogationController", interrogation).Set("SceneUI", sceneUI).Set("AskAboutClueController", askClue)
            .Set("AskAboutSuspectController", askSuspect).Set("PopupsController", popups);
        // The inventory controller gets its UI and the clue and dossier controllers, which also
        // receive their own UIs below.
        inventory.Set("ui", inventoryUI).Set("cluesController", clues).Set("dossierController", dossier);
        clues.Set("ui", cluesUI);
        dossier.Set("ui", dossierUI);
        dialogue.Set("dialogueUI", dialogueUI);
        variance.Set("popupFindVarianceUI", findVariance);
        interrogation.Set("ui", interrogationUI);
        askClue.Set("ui", askClueUI);
        askSuspect.Set("ui", askSuspectUI);
        popups.Set("popupClueInfoUI", clueInfo);
    }

    private static SceneUI BuildSceneUI(Transform canvas)
    {
        SceneUI sceneUI = Node<SceneUI>("SceneUI", canvas);
        Button inventoryButton = Press("InventoryButton", sceneUI.transform, null, "Инвентарь");
        Button mapButton = Press("MapButton", sceneUI.transform, null, "Карта");
        return sceneUI.Set("inventoryButton", inventoryButton).Set("mapButton", mapButton);
    }

    private static DialogueUI BuildDialogueUI(Transform canvas)
    {
        DialogueUI ui = Node<DialogueUI>("DialogueUI", canvas);
        Transform t = ui.transform;
        Image central = Picture("CentralPortrait", t);
        Image main = Picture("PlayerPortrait", t);
        Image speaker = Picture("SpeakerPortrait", t);
        // The dialogue panel is itself a button that calls OnDialogueAreaClicked. The speaker name
        // and line texts are its children, so "click DialoguePanel" advances the dialogue.
        Button area = Press("DialoguePanel", t, ui.OnDialogueAreaClicked);
        TextMeshProUGUI speakerName = Text("SpeakerName", area.transform);
        TextMeshProUGUI line = Text("Line", area.transform);
        GameObject buttons = Node("Answers", t);
        List<DialogueAnswerButton> answers = new List<DialogueAnswerButton>();
        // Four answer buttons, Answer0 to Answer3, are numbered by index. Each has an AskedIcon
        // child and two stored icon sprites.
        for (int i = 0; i < 4; i++)
        {
            DialogueAnswerButton answer = Answer<DialogueAnswerButton>("Answer" + i, buttons.transform, i);
            Image icon = Picture("AskedIcon", answer.transform);
            answers.Add(answer.Set("icnImg", icon).Set("questionAskedSprite", Sprite.Placeholder("question_asked"))
                .Set("questionNotAskedSprite", Sprite.Placeholder("question_new")));
        }
        // LowerButtons sits under Answers and holds the ask buttons. The offset (0, -200) is
        // stored as lowerBtnHiddenPosition on the dialogue UI.
        RectTransform lower = (RectTransform)Node("LowerButtons", buttons.transform).transform;
        Press("AskAboutClue", lower, ui.OnAskAboutClueButtonClick, "Спросить об улике");
        Press("AskAboutSuspect", lower, ui.OnAskAboutSuspectButtonClick, "Спросить о подозреваемом");
        InterrogationButton interrogate = InterrogationButton("DialogueInterrogate", t);
        CloseButton close = Close("DialogueClose", t);
        return ui.Set("centralCharImage", central).Set("mainCharacterImage", main).Set("speakerCharacterImage", speaker)
            .Set("centralCharAnimator", central.gameObject.AddComponent<Animator>())
            .Set("mainCharacterAnimator", main.gameObject.AddComponent<Animator>())
            .Set("speakerCharacterAnimator", speaker.gameObject.AddComponent<Animator>())
            .Set("dialoguePanel", area.gameObject).Set("characterNameTextArea", speakerName).Set("dialogueLineTextArea", line)
            .Set("buttonsParent", buttons).Set("answerButtons", answers).Set("closeButton", close).Set("lowerButtons", lower)
            .Set("lowerBtnHiddenPosition", new Vector2(0, -200)).Set("interrogationButton", interrogate);
    }

    private static InterrogationUI BuildInterrogationUI(Transform canvas)
    {
        InterrogationUI ui = Node<InterrogationUI>("InterrogationUI", canvas);
        Transform t = ui.transform;
        Image portrait = Picture("InterrogationPortrait", t);
        Button area = Press("InterrogationPanel", t, ui.OnDialogueAreaClicked);
        TextMeshProUGUI speakerName = Text("SpeakerName", area.transform);
        TextMeshProUGUI line = Text("Line", area.transform);
        GameObject buttons = Node("InterrogationAnswers", t);
        List<AnswerButton> answers = new List<AnswerButton>();
        List<TextMeshProUGUI> texts = new List<TextMeshProUGUI>();
        // Three replies are built, and buttonsTMP lists each reply's Tmp in the same order as
        // buttons.
        for (int i = 0; i < 3; i++)
        {
            AnswerButton answer = Answer<AnswerButton>("Reply" + i, buttons.transform, i);
            answers.Add(answer);
            texts.Add(answer.Tmp);
        }
        RectTransform top = (RectTransform)Node("TopButtons", buttons.transform).transform;
        RectTransform lower = (RectTransform)Node("LowerButtons", buttons.transform).transform;
        // The Protocol button is a child of the interrogation UI, not of the Protocol panel, so it
        // stays reachable while the panel's own children are closed.
        Press("ProtocolButton", t, ui.OnProtocolOpenRequest, "Протокол");

        GameObject protocol = Node("Protocol", t);
        RectTransform content = (RectTransform)Node("Content", protocol.transform).transform;
        CloseButton close = Close("ProtocolClose", protocol.transform);
        GameObject charge = Press("ChargeButton", protocol.transform, ui.OnInventoryOpenRequest, "Улики").gameObject;
        PopupSelectEntryUI popup = SelectPopup("EntryPopup", protocol.transform, "EntrySelect");

        // The entry template is built without a parent and passed through MakePrefab before its
        // components are added.
        GameObject prefab = Node("ProtocolEntry", null);
        prefab.MakePrefab();
        ProtocolEntryUI entry = prefab.AddComponent<ProtocolEntryUI>().Set("lineTMP", prefab.AddComponent<TextMeshProUGUI>());

        return ui.Set("characterImage", portrait).Set("dialoguePanel", area.gameObject).Set("characterNameTextArea", speakerName)
            .Set("dialogueLineTextArea", line).Set("buttonsParent", buttons).Set("buttons", answers).Set("buttonsTMP", texts)
            .Set("topButtons", top).Set("lowerButtons", lower).Set("lowerBtnHiddenPosition", new Vector2(0, -200))
            .Set("chargeButton", charge).Set("protocolUI", protocol).Set("contentPanel", content).Set("closeButton", close)
            .Set("entryPrefab", entry).Set("popupSelectEntryUI", popup);
    }

    private static InventoryUI BuildInventoryUI(Transform canvas, out CluesUI cluesUI, out DossierUI dossierUI, out PopupFindVarianceUI findVariance)
    {
        GameObject go = Node("InventoryUI", canvas);
        InventoryUI ui = go.AddComponent<InventoryUI>();
        // The CanvasGroup sits on the InventoryUI root and is handed to the UI as canvasGroup.
        CanvasGroup group = go.AddComponent<CanvasGroup>();
        Transform main = Node("Book", go.transform).transform;
        Transform bookmarks = Node("PageBookmarks", main).transform;
        Transform current = Node("CurrentPageBookmark", main).transform;
        // Each bookmark carries its PageName, a "Label" text and a selected and an unselected
        // sprite.
        PageBookmarkUI cluesBookmark = PageBookmark("CluesBookmark", bookmarks, PageName.Clues, "Улики");
        PageBookmarkUI dossierBookmark = PageBookmark("DossierBookmark", bookmarks, PageName.Dossier, "Досье");
        cluesUI = BuildCluesUI(main);
        dossierUI = BuildDossierUI(main, out findVariance);
        CloseButton close = Close("InventoryClose", main);
        return ui.Set("canvasGroup", group).Set("mainContainer", main).Set("uiClues", cluesUI).Set("uiDossier", dossierUI)
            .Set("bookmarkContainer", bookmarks).Set("currentBookmarkContainer", current).Set("cluesBookmark", cluesBookmark)
            .Set("dossierBookmark", dossierBookmark).Set("closeButton", close);
    }

    private static PageBookmarkUI PageBookmark(string name, Transform parent, PageName page, string label)
    {
        GameObject go = Node(name, parent);
        Image image = go.AddComponent<Image>();
        Text("Label", go.transform, label);
        return go.AddComponent<PageBookmarkUI>().Set("pageName", page).Set("image", image)
            .Set("selectedSprite", Sprite.Placeholder("bookmark_selected")).Set("unSelectedSprite", Sprite.Placeholder("bookmark"));
    }

    private static CluesUI BuildCluesUI(Transform parent)
    {
        CluesUI ui = Node<CluesUI>("CluesUI", parent);
        Transform t = ui.transform;
        RectTransform grid = (RectTransform)Node("CluesGrid", t).transform;
        GameObject description = Node("ClueDescription", t);
        Image image = Picture("ClueImage", description.transform);
        TextMeshProUGUI title = Text("ClueTitle", description.transform);
        TextMeshProUGUI text = Text("ClueText", description.transform);
        // The empty-state text is active from the start, so Screen lists it until something hides
        // it.
        GameObject empty = Text("NoClue", t, "Улик пока нет").gameObject;
        GameObject follower = Node("DraggedClue", t);
        // The dragged-clue follower holds one cell child of its own, separate from the template
        // below.
        Cell<ClueCellUI>("Cell", follower.transform);
        UIMouseFollower mouseFollower = follower.AddComponent<UIMouseFollower>();
        PopupSelectEntryUI popup = SelectPopup("CluePopup", t, "ClueSelect");

        // The grid template is built without a parent and shares the name "Cell" with the
        // follower's child.
        ClueCellUI cell = Cell<ClueCellUI>("Cell", null);
        cell.gameObject.MakePrefab();

        return ui.Set("contentPanel", grid).Set("cellPrefab", cell).Set("cluesDescription", description)
            .Set("emptyDescription", empty).Set("selectedClueImage", image).Set("selectedClueTitle", title)
            .Set("selectedClueDesription", text).Set("mouseFollower", mouseFollower).Set("popupSelectButtonUI", popup);
    }

    private static FieldUI Field(string name, Transform parent, DossierFieldType type)
    {
        GameObject go = Node(name, parent);
        Image highlight = Picture("Highlight", go.transform, "highlight");
        // The highlight Image is disabled, so Screen prints no sprite for it. It has no
        // SpriteRenderer to fall back on.
        highlight.enabled = false;
        TextButton button = go.AddComponent<TextButton>().Set("rectTransform", go.transform).Set("tmp", Text("Text", go.transform))
            .Set("highlightImage", highlight).Set("fieldType", type);
        Image icon = Picture("ClueIcon", go.transform);
        icon.enabled = false;
        // FieldUI is filled by an object initializer rather than Set, so its members are set
        // directly.
        return new FieldUI { icon = icon, textButton = button };
    }

    private static TestimonyUI Testimony(string name, Transform parent)
    {
        GameObject go = Node(name, parent);
        Image paper = go.AddComponent<Image>();
        paper.sprite = Sprite.Placeholder("paper");
        TestimonyUI testimony = go.AddComponent<TestimonyUI>();
        // The testimony's pointer handlers are reached through EventTrigger entries, so hover,
        // exit and click on the testimony's name call them.
        On(go, EventTriggerType.PointerEnter, testimony.OnPointerEnter);
        On(go, EventTriggerType.PointerExit, testimony.OnPointerExit);
        On(go, EventTriggerType.PointerClick, testimony.OnPointerClick);
        GameObject empty = Node("Empty", go.transform);
        GameObject emptyIcon = Picture("EmptyIcon", empty.transform, "testimony_empty").gameObject;
        // The empty state is an icon and a text under "Empty", while the testimony content sits
        // beside it under "Content".
        GameObject emptyText = Text("EmptyText", empty.transform, "Нет показаний").gameObject;
        GameObject content = Node("Content", go.transform);
        Image icon = Picture("Icon", content.transform);
        TextMeshProUGUI text = Text("Text", content.transform);
        Image highlight = Picture("TextHighlight", content.transform, "highlight");
        highlight.enabled = false;
        Image clue = Picture("ClueIcon", go.transform);
        clue.enabled = false;
        // The tapes picture is active and shows from the start.
        GameObject tapes = Picture("Tapes", go.transform, "tapes").gameObject;
        return testimony.Set("rectTransform", go.transform).Set("emptyContainer", empty).Set("emptyIconImg", emptyIcon)
            .Set("emptyTmp", emptyText).Set("testimonyContainer", content).Set("paperImage", paper)
            .Set("defaultPaperSprite", paper.sprite).Set("highlightPaperSprite", Sprite.Placeholder("paper_highlight"))
            .Set("testimonyIconImg", icon).Set("tmp", text).Set("textHighlightImage", highlight).Set("clueImg", clue).Set("tapes", tapes);
    }

    private static DossierUI BuildDossierUI(Transform parent, out PopupFindVarianceUI findVariance)
    {
        DossierUI ui = Node<DossierUI>("DossierUI", parent);
        Transform t = ui.transform;
        Transform bookmarks = Node("SuspectBookmarks", t).transform;
        // Five suspect bookmarks are built with empty names. They are not passed to the dossier,
        // which gets only their container.
        for (int i = 0; i < 5; i++)
        {
            GameObject go = Node("SuspectBookmark" + i, bookmarks);
            Image image = go.AddComponent<Image>();
            go.AddComponent<SuspectBookmarkUI>().Set("image", image).Set("tmp", Text("Name", go.transform))
                .Set("selectedSprite", Sprite.Placeholder("suspect_bookmark_selected"))
                .Set("unSelectedSprite", Sprite.Placeholder("suspect_bookmark"));
        }
        Transform current = Node("CurrentSuspectBookmark", t).transform;
        Image portrait = Picture("SuspectPortrait", t);
        TextMeshProUGUI nameAndAge = Text("NameAndAge", t);
        Transform fields = Node("Fields", t).transform;
        List<FieldUI> hobbies = new List<FieldUI>();
        List<FieldUI> traits = new List<FieldUI>();
        for (int i = 0; i < 3; i++)
        {
            // Hobbies0 + i steps through the enum's underlying values, so Hobby1 gets the value
            // one above Hobbies0. The Characteristic fields below are built the same way.
            hobbies.Add(Field("Hobby" + i, fields, DossierFieldType.Hobbies0 + i));
        }
        for (int i = 0; i < 3; i++)
        {
            traits.Add(Field("Trait" + i, fields, DossierFieldType.Characteristic0 + i));
        }
        Transform testimonies = Node("Testimonies", t).transform;
        // Seven testimony slots are built under Testimonies and reach the dossier only through
        // that container.
        for (int i = 0; i < 7; i++)
        {
            Testimony("Testimony" + i, testimonies);
        }
        GameObject infoGo = Node("TestimonyToggle", t);
        Image infoImage = infoGo.AddComponent<Image>();
        infoImage.sprite = Sprite.Placeholder("show_icons");
        // The toggle starts on its deselect sprite, and the select sprite is stored for later.
        TestimonyInfoButton info = infoGo.AddComponent<TestimonyInfoButton>().Set("image", infoImage)
            .Set("deselectSprite", infoImage.sprite).Set("selectSprite", Sprite.Placeholder("show_texts"));
        GameObject stamp = Picture("InterrogationImage", t, "interrogation_stamp").gameObject;
        GameObject interrogateGo = Node("DossierInterrogate", t);
        InterrogationTextButton interrogate = interrogateGo.AddComponent<InterrogationTextButton>()
            .Set("tmp", Text("Label", interrogateGo.transform, "Допросить"));

        GameObject popupGo = Node("FindVariancePopup", t);
        findVariance = popupGo.AddComponent<PopupFindVarianceUI>();
        RectTransform container = (RectTransform)Node("Container", popupGo.transform).transform;
        // The FindVariance button calls the popup's OnClick.
        Press("FindVariance", container, findVariance.OnClick, "Найти несоответствие");
        // Unlike SelectPopup, the "parent" field here is the popup's own transform.
        findVariance.Set("mainContainer", container).Set("rectTransform", popupGo.transform).Set("parent", popupGo.transform);

        // The four single fields are built inside this chain, so they come after the hobby and
        // trait fields under Fields. defaultColor is black, and varianceColor is red 0.8 with no
        // green or blue.
        return ui.Set("selectedSuspectImage", portrait).Set("suspectNameAndAge", nameAndAge)
            .Set("suspectLikePizza", Field("LikePizza", fields, DossierFieldType.LikePizza))
            .Set("suspectDislikePizza", Field("DislikePizza", fields, DossierFieldType.DislikePizza))
            .Set("suspectAllergy", Field("Allergy", fields, DossierFieldType.Allergy))
            .Set("suspectOccupation", Field("Occupation", fields, DossierFieldType.Occupation))
            .Set("suspectHobbies", hobbies).Set("suspectCharacteristic", traits).Set("interrogationImage", stamp)
            .Set("interrogationTextButton", interrogate).Set("defaultColor", Color.black).Set("varianceColor", new Color(0.8f, 0, 0))
            .Set("bookmarksContainer", bookmarks).Set("currentBookmarkContainer", current).Set("testimoniesContainer", testimonies)
            .Set("testimonyInfoButton", info);
    }

    private static AskAboutClueUI BuildAskAboutClueUI(Transform canvas)
    {
        // The ask-about-clue UI starts inactive, so none of its children can be found or shown
        // until it is activated.
        AskAboutClueUI ui = Node<AskAboutClueUI>("AskAboutClueUI", canvas, false);
        RectTransform grid = (RectTransform)Node("AskCluesGrid", ui.transform).transform;
        // Grid cells come from a parentless template, unlike the suspect grid below, which is
        // filled now.
        AskAboutCellUI prefab = AskCell("Cell", null);
        prefab.gameObject.MakePrefab();
        return ui.Set("contentPanel", grid).Set("cellPrefab", prefab).Set("closeButton", Close("AskClueClose", ui.transform))
            .Set("popupSelectButtonUI", SelectPopup("AskCluePopup", ui.transform, "AskClueSelect"));
    }

    private static AskAboutSuspectUI BuildAskAboutSuspectUI(Transform canvas)
    {
        AskAboutSuspectUI ui = Node<AskAboutSuspectUI>("AskAboutSuspectUI", canvas, false);
        RectTransform grid = (RectTransform)Node("AskSuspectsGrid", ui.transform).transform;
        // Fifteen cells share the name "Cell", so each is named by index, as in
        // "AskSuspectsGrid/Cell[3]".
        for (int i = 0; i < 15; i++)
        {
            AskCell("Cell", grid);
        }
        return ui.Set("contentPanel", grid).Set("closeButton", Close("AskSuspectClose", ui.transform))
            .Set("popupSelectButtonUI", SelectPopup("AskSuspectPopup", ui.transform, "AskSuspectSelect"));
    }

    private static PopupClueInfoUI BuildPopupClueInfo(Transform canvas)
    {
        PopupClueInfoUI popup = Node<PopupClueInfoUI>("ClueInfoPopup", canvas);
        RectTransform container = (RectTransform)Node("Container", popup.transform).transform;
        // The popup's text sits under Container and is wired as tmp.
        return popup.Set("mainContainer", container).Set("tmp", Text("Text", container));
    }

    #endregion

    #region Locations

    private static void BuildLocation(string sceneName, string[] characters, string[] items)
    {
        // Location objects are plain GameObjects, not Nodes, so they get no RectTransform and show
        // through a SpriteRenderer.
        Transform root = new GameObject(sceneName).transform;
        float x = 0;
        foreach (string key in characters)
        {
            GameObject go = new GameObject(key);
            go.transform.SetParent(root, false);
            // x grows before each use and carries on from characters to items. In Street, boris is
            // at x 200, the knife at 400 and the ticket at 600, with items at y -100.
            go.transform.localPosition = new Vector3(x += 200, 0, 0);
            SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
            renderer.sprite = Sprite.Placeholder(key + "_idle");
            // Sprite keys come from the object's key, as in "anna_idle" and "anna_highlight".
            Character character = go.AddComponent<Character>().Set("key", key).Set("spriteRenderer", renderer)
                .Set("defaultSprite", renderer.sprite).Set("highlightSprite", Sprite.Placeholder(key + "_highlight"));
            // Each lambda captures the component built in its own pass, so a click on "anna" calls
            // SpeakTo on anna.
            On(go, EventTriggerType.PointerClick, _ => character.SpeakTo());
            On(go, EventTriggerType.PointerEnter, _ => character.OnPointerEnter());
            On(go, EventTriggerType.PointerExit, _ => character.OnPointerExit());
        }
        foreach (string key in items)
        {
            GameObject go = new GameObject(key);
            go.transform.SetParent(root, false);
            go.transform.localPosition = new Vector3(x += 200, -100, 0);
            SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
            renderer.sprite = Sprite.Placeholder(key + "_item");
            // PopupPoint sits 80 units above its item and is wired as popupPosition.
            Transform popupPoint = new GameObject("PopupPoint").transform;
            popupPoint.SetParent(go.transform, false);
            popupPoint.localPosition = new Vector3(0, 80, 0);
            Item item = go.AddComponent<Item>().Set("key", key).Set("spriteRenderer", renderer).Set("defaultSprite", renderer.sprite)
                .Set("highlightSprite", Sprite.Placeholder(key + "_item_highlight")).Set("popupPosition", popupPoint);
            // A click tries to add the item to the inventory, and enter and exit call the
            // highlight handlers.
            On(go, EventTriggerType.PointerClick, _ => item.TryAddToInventory());
            On(go, EventTriggerType.PointerEnter, _ => item.OnPointerEnter());
            On(go, EventTriggerType.PointerExit, _ => item.OnPointerExit());
        }
    }

    #endregion

    private static void BuildDropdownSample()
    {
        // The sample's root is itself the Canvas and carries the DropdownSample component.
        Transform root = Node<Canvas>("DropdownSample", null).transform;
        DropdownSample sample = root.gameObject.AddComponent<DropdownSample>();
        TMP_Dropdown plain = Dropdown("Dropdown", root, 0, "Option A");
        // Value -1 selects none of the options, with the placeholder caption showing instead.
        TMP_Dropdown withPlaceholder = Dropdown("DropdownWithPlaceholder", root, -1, "Select an option...");
        TextMeshProUGUI text = Text("Text", root);
        Press("Button", root, sample.OnButtonClick, "Submit");
        sample.Set("text", text).Set("dropdownWithoutPlaceholder", plain).Set("dropdownWithPlaceholder", withPlaceholder);
    }

    private static TMP_Dropdown Dropdown(string name, Transform parent, int value, string caption)
    {
        TMP_Dropdown dropdown = Node<TMP_Dropdown>(name, parent);
        // Three options give indexes 0 to 2 for value and for Player's "choose" gesture.
        dropdown.options = new List<TMP_Dropdown.OptionData>
        {
            new TMP_Dropdown.OptionData("Option A"),
            new TMP_Dropdown.OptionData("Option B"),
            new TMP_Dropdown.OptionData("Option C")
        };
        // The caption text is a "Label" child of the dropdown, so Screen lists it as
        // "Dropdown/Label" or similar.
        dropdown.captionText = Text("Label", dropdown.transform, caption);
        dropdown.value = value;
        return dropdown;
    }
}
