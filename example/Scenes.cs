/*
 * Registers two scene builders with the engine, and the builders create all GameObjects and
 * components in code. BuildLoad creates the load-scene objects. BuildMain creates a root with
 * SceneMain, a drag recognizer and a camera, then one inactive panel per PANELS row with its panel
 * component on a child. Fill then walks SceneMain, and through Child every component type from the
 * game's own assembly, giving each unset public GameObject or component field a child object named
 * after it. After Fill, BuildMain hides or configures some of these objects, and BuildOptions
 * fills the option lists and wires the toggles. The order matters: fields set before Fill are
 * skipped by it, and every line after Fill reads objects that Fill created.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the two scenes as the scene files would hold them: GameObjects named after the fields
/// they fill, the panels on their panel transforms, the built-in background and tileset items, and
/// a child object for every other component field left unset.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Both builders have to be registered before Engine.Boot loads SCENE_LOAD.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(Globals.SCENE_LOAD, BuildLoad);
        Engine.RegisterScene(Globals.SCENE_MAIN, BuildMain);
    }

    /// <summary>
    /// The load scene holds only plain objects with components. The network object also carries the
    /// AdMob and Chartboost event components.
    /// </summary>
    private static void BuildLoad()
    {
        GameObject load = new GameObject("SceneLoad");
        load.AddComponent<NorvitiaPlatform>();
        load.AddComponent<SceneLoad>();
        GameObject network = new GameObject("NorvitiaNetwork");
        network.AddComponent<NorvitiaNetwork>();
        network.AddComponent<NorvitiaAdmobEvents>();
        network.AddComponent<NorvitiaChartboostEvents>();
        new GameObject("NorvitiaExceptionHandler").AddComponent<NorvitiaExceptionHandler>();
        new GameObject("NorvitiaApplovinEvents").AddComponent<NorvitiaApplovinEvents>();
    }

    /// <summary>Panel transform fields and the panel components on them.</summary>
    private static readonly string[,] PANELS =
    {
        { "TransformPanelRightBoards", "TheBoardList" },
        { "TransformPanelRightBoardsGroups", "TheBoardGroupList" },
        { "TransformPanelRightOptions", "TheOptionsBehaviour" },
        { "TransformPanelRightGoals", "TheGoalList" },
        { "TransformPanelRightUpgrade", "TheUpgradeBehaviour" },
        { "TransformPanelRightCredits", "TheCreditsBehaviour" },
        { "TransformPanelRightStartup", "TheStartupBehaviour" },
        { "TransformPanelRightHelp", "TheHelpBehaviour" },
        { "TransformPanelRightShare", "TheShareListBehaviour" },
        { "TransformPanelLeftGameMenu", "TheGameMenuBehaviour" },
        { "TransformPanelLeftPuzzleMenu", "ThePuzzleMenuBehaviour" },
        { "TransformPanelFinished", "TheFinishedBehaviour" },
        { "TransformPanelMessageBox", "TheMessageBoxBehaviour" },
        { "TransformPanelPopupMessage", "ThePopupMessageBehaviour" },
        { "TransformPanelPopupProgress", "ThePopupProgressBehaviour" },
        { "TransformPanelStars", "TheStarsBehaviour" },
        { "TransformPanelNoMoreMatches", null },
        { "TransformPanelFps", null },
        { "TransformPanelUpsell", null },
        { "TransformPanelNorvitiaAdBanner", null },
        { "TransformPanelNorvitiaAdInterstitial", null },
    };

    /// <summary>
    /// The built-in backgrounds. BuildMain loads the first one, and BuildOptions gives each one an
    /// options item.
    /// </summary>
    public static readonly string[] BACKGROUNDS = { "ScBackground-01", "ScBackground-02", "ScBackground-03", "ScBackground-04", "ScBackground-05" };
    public const string PREMIUM_BACKGROUND = "ScBackground-05";
    /// <summary>
    /// The only item marked as an asset bundle, and the only entry in GoNonBuiltInBackgrounds.
    /// </summary>
    public const string DOWNLOADED_BACKGROUND = "ScBackground-10";
    /// <summary>
    /// Built-in tilesets. Each becomes a TilesetItem with the sprite collection name "ScTiles-"
    /// plus its id.
    /// </summary>
    public static readonly string[] TILESETS = { "classic", "classic2", "classic3", "classic4", "classic5", "classic6", "flags", "alphabet", "colors", "images" };
    /// <summary>
    /// Added after the built-in tilesets and marked as an asset bundle.
    /// </summary>
    public const string DOWNLOADED_TILESET = "animals";

    private static void BuildMain()
    {
        GameObject root = new GameObject("SceneMain");
        SceneMain sceneMain = root.AddComponent<SceneMain>();
        // Host.Gesture finds this recognizer and sends taps, drags and pinches to the root object.
        sceneMain.FingerGesturesDragRecognizer = root.AddComponent<DragRecognizer>();
        GameObject camera = new GameObject("CameraGame");
        sceneMain.CameraGame = camera.AddComponent<Camera>();
        sceneMain.tk2dCameraGame = camera.AddComponent<tk2dCamera>();

        // Column 0 names both the panel object and the SceneMain Transform field it fills. A
        // non-null column 1 names a SceneMain field whose declared type is created on a child
        // under that panel and stored in that field.
        for (int i = 0; i < PANELS.GetLength(0); i++)
        {
            GameObject panel = new GameObject(PANELS[i, 0]);
            panel.transform.parent = root.transform;
            // Panels start inactive, so no panel counts as active until the game opens it.
            panel.SetActive(false);
            // Set throws if SceneMain has no public field with this name.
            Set(sceneMain, PANELS[i, 0], panel.transform);
            if (PANELS[i, 1] != null)
                Set(sceneMain, PANELS[i, 1], Child(panel.transform, PANELS[i, 1], typeof(SceneMain).GetField(PANELS[i, 1]).FieldType));
        }
        // Set before Fill, so Fill skips this field and the window sits under the finished panel
        // rather than under the root.
        sceneMain.TransformPanelFinishedWindow = new GameObject("TransformPanelFinishedWindow").transform;
        sceneMain.TransformPanelFinishedWindow.parent = sceneMain.TransformPanelFinished;

        // Runs after the panel loop, so panel fields are already set and are not filled again.
        Fill(sceneMain);
        // This line and the ones after it rely on objects that Fill has just created.
        sceneMain.SpriteBlackBackground.gameObject.SetActive(false);
        // Loads the first built-in background, so the scene starts with one shown.
        sceneMain.LoadBackgroundFromResource(BACKGROUNDS[0]);
        sceneMain.GoButtonPuzzleMenu.SetActive(false);
        sceneMain.TextBehaviourUpsellBanner.Key = "upsell";
        // Moved from the object Fill created under the root to the upsell panel.
        sceneMain.TextBehaviourUpsellBanner.transform.parent = sceneMain.TransformPanelUpsell;
        Tutorial tutorial = sceneMain.TheTutorial;
        tutorial.GoTutorialMessage.SetActive(false);
        tutorial.GoTutorialUndoMessage.SetActive(false);
        tutorial.GoTutorialHintMessage.SetActive(false);
        UpgradeBehaviour upgrade = sceneMain.TheUpgradeBehaviour;
        upgrade.GoUpgrade.SetActive(false);
        upgrade.GoUpsell.SetActive(false);
        upgrade.PanelWaiting.SetActive(false);

        // Runs after Fill, so the options component's toggles and row fields already exist.
        BuildOptions(sceneMain.TheOptionsBehaviour);
    }

    private static void BuildOptions(OptionsBehaviour options)
    {
        // Only the name equal to PREMIUM_BACKGROUND is flagged premium.
        foreach (string name in BACKGROUNDS)
            AddBackground(options, name, false, name == PREMIUM_BACKGROUND);
        // GoNonBuiltInBackgrounds holds only the downloaded background's object.
        options.GoNonBuiltInBackgrounds = new GameObject[] { AddBackground(options, DOWNLOADED_BACKGROUND, true, false).gameObject };

        // The tileset list is created here, while the background list is created on demand in
        // AddBackground.
        options.ListTilesetItems = new List<TilesetItem>();
        foreach (string id in TILESETS)
            AddTileset(options, id, false);
        AddTileset(options, DOWNLOADED_TILESET, true);

        // Every listed toggle sends its message to the options object.
        foreach (tk2dUIToggleControl toggle in new tk2dUIToggleControl[] { options.ToggleShadows, options.ToggleTime, options.ToggleSortOnStars, options.ToggleQuickMatch, options.ToggleMatchesLeft, options.ToggleNotifications, options.ToggleGameCenter, options.ToggleFullscreen })
        {
            toggle.sendMessageTarget = options.gameObject;
            // Fullscreen calls CheckedFullscreen, and every other toggle calls ClickedCheckbox.
            toggle.SendMessageOnToggleMethodName = (toggle == options.ToggleFullscreen) ? "CheckedFullscreen" : "ClickedCheckbox";
        }

        // The sort order is the six component rows first, then the six GameObject rows, each in
        // the order written.
        options.ListSortItems = new List<Transform>();
        foreach (Component row in new Component[] { options.ItemCheckboxTime, options.ItemCheckboxShadows, options.ItemCheckboxSortOnStars, options.ItemCheckboxQuickMatch, options.ItemCheckboxMatchesLeft, options.ItemCheckboxNotifications })
            options.ListSortItems.Add(row.transform);
        foreach (GameObject row in new GameObject[] { options.GoCheckboxFullscreen, options.GoCheckboxGameCenter, options.GoMoreGames, options.GoDownloadHD, options.GoPromoCode, options.GoButtonCredits })
            options.ListSortItems.Add(row.transform);
    }

    private static BackgroundItem AddBackground(OptionsBehaviour options, string name, bool isAssetBundle, bool isPremium)
    {
        if (options.ListBackgroundItems == null)
            options.ListBackgroundItems = new List<BackgroundItem>();
        // Because BackgroundItem belongs to the game's assembly, Child also fills its fields, so
        // SpriteSelected exists on the next lines.
        BackgroundItem item = (BackgroundItem)Child(options.transform, "Background-" + name, typeof(BackgroundItem));
        item.Background = name;
        item.IsAssetBundle = isAssetBundle;
        item.IsPremium = isPremium;
        // Each item starts with its selection marker hidden.
        item.SpriteSelected.gameObject.SetActive(false);
        options.ListBackgroundItems.Add(item);
        return item;
    }

    private static void AddTileset(OptionsBehaviour options, string id, bool isAssetBundle)
    {
        TilesetItem item = (TilesetItem)Child(options.transform, "Tileset-" + id, typeof(TilesetItem));
        item.Tileset = id;
        // For example, "classic2" gives "ScTiles-classic2".
        item.TilesetScName = "ScTiles-" + id;
        item.IsAssetBundle = isAssetBundle;
        item.SpriteSelected.gameObject.SetActive(false);
        options.ListTilesetItems.Add(item);
    }

    /// <summary>
    /// Writes a public instance field by name. A name with no such field gives a null FieldInfo and
    /// throws.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field).SetValue(target, value);
    }

    /// <summary>
    /// A child object named after the field, holding a component of that type (or just its
    /// Transform or GameObject); the game's own components get their fields filled too.
    /// </summary>
    private static object Child(Transform parent, string name, Type type)
    {
        // The child is named after the field and parented under parent.
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        if (type == typeof(GameObject))
            return go;
        if (type == typeof(Transform))
            return go.transform;
        Component c = go.AddComponent(type);
        // Only the game's own component types are filled, which recursively builds the objects
        // their fields refer to. Engine types such as sprites get no children.
        if (type.Assembly == typeof(SceneMain).Assembly)
            Fill(c);
        return c;
    }

    /// <summary>
    /// Fills each unset public GameObject or component field, except the ones the game sets as it
    /// runs (Current*, Ask*, Last*, Loading*).
    /// </summary>
    private static void Fill(Component c)
    {
        // First pass: creates the missing objects.
        foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            bool unityType = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            // Abstract types cannot be added as components and are skipped. A field that already
            // holds an object is kept.
            if (!unityType || type.IsAbstract || field.GetValue(c) as UnityEngine.Object != null)
                continue;
            // Fields with these prefixes stay empty.
            if (field.Name.StartsWith("Current") || field.Name.StartsWith("Ask") || field.Name.StartsWith("Last") || field.Name.StartsWith("Loading"))
                continue;
            // The new child goes under this component's own object.
            field.SetValue(c, Child(c.transform, field.Name, type));
        }
        // A label or sprite goes under the object of its message or panel, LabelWaiting under
        // PanelWaiting, LabelTutorialMessageShadow under GoTutorialMessage; TextTimeShadow goes
        // under TextTime, which the game switches on and off.
        foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Second pass: moves labels, sprites and shadow texts under the objects they belong
            // to.
            Component part = field.GetValue(c) as Component;
            // A field named TextXShadow looks up the field TextX, found by dropping the six
            // letters of "Shadow". TextTimeShadow therefore goes under TextTime, so switching
            // TextTime off also hides its shadow.
            FieldInfo text = field.Name.StartsWith("Text") && field.Name.EndsWith("Shadow") ? c.GetType().GetField(field.Name.Substring(0, field.Name.Length - 6)) : null;
            if (part != null && text != null)
                part.transform.parent = ((Component)text.GetValue(c)).transform;
            // The key is the name after "Label" or "Sprite": LabelWaiting gives "Waiting" and
            // LabelTutorialMessageShadow gives "TutorialMessageShadow".
            string key = field.Name.StartsWith("Label") ? field.Name.Substring(5) : field.Name.StartsWith("Sprite") ? field.Name.Substring(6) : null;
            if (part == null || key == null)
                continue;
            // A trailing "Shadow" is dropped, so a label and its shadow share a holder:
            // "TutorialMessageShadow" becomes "TutorialMessage", which points to
            // GoTutorialMessage.
            key = key.EndsWith("Shadow") ? key.Substring(0, key.Length - 6) : key;
            // Both holder names are tried in turn. If both exist, the Panel one is applied last
            // and wins.
            foreach (string holder in new string[] { "Go" + key, "Panel" + key })
            {
                FieldInfo holderField = c.GetType().GetField(holder);
                // Only holders that hold a GameObject are used.
                if (holderField != null && holderField.GetValue(c) is GameObject)
                    part.transform.parent = ((GameObject)holderField.GetValue(c)).transform;
            }
        }
    }
}
