// Stand-in for the game's Unity scene: one object for each thing the scripts reference, wired as the
// scene wires them (buttons' onClick lists included), and blank placeholder prefabs and art.
using System;
using System.Collections.Generic;
using GameToolkit.Localization;
using Pet;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Build creates the objects through Make, Screen, Label, Button and the other helpers, and wires
/// the references between the scripts. Afterwards Program looks objects up through Find,
/// FindComponent and Labels, which all scan Engine.Objects.
/// </summary>
public class Scene
{
    /// <summary>The menus and popups that `show` lists when they are open.</summary>
    public readonly List<GameObject> screens = new List<GameObject>();

    /// <summary>
    /// The UIRoot transform. Screen falls back to it as the parent, so Build calls Screen only
    /// after ui is assigned.
    /// </summary>
    Transform ui;

    /// <summary>Resets the engine stand-in onto the save folder, then builds and awakes the scene.</summary>
    public static Scene Load(string saveFolder)
    {
        // Reset comes before the scene object is built, so the engine is already on the given save
        // folder when Build runs.
        Engine.Reset(saveFolder);
        Scene scene = new Scene();
        Engine.LoadScene(scene.Build);
        return scene;
    }

    public GameObject Find(string name)
    {
        // When several objects share a name, like the "Check" marks under the shop tiles, the
        // first active one in Engine.Objects order wins. Failing that, the first inactive one is
        // returned, and null when no object has the name.
        List<GameObject> all = Engine.Objects();
        return all.Find(g => g.name == name && g.activeInHierarchy) ?? all.Find(g => g.name == name);
    }

    public Component FindComponent(string typeName)
    {
        // Matches the short type name, without its namespace. The first match is kept unless it
        // sits on an inactive object and a later match is on an active one, so an active component
        // is preferred; among active matches the first stays.
        Component found = null;
        foreach (GameObject g in Engine.Objects())
            foreach (Component c in g.GetComponents<Component>())
                if (c.GetType().Name == typeName && (found == null || (!found.gameObject.activeInHierarchy && g.activeInHierarchy))) found = c;
        return found;
    }

    public List<UILabel> Labels()
    {
        // Only objects active in their hierarchy count, each contributing its first UILabel, in
        // Engine.Objects order.
        List<UILabel> labels = new List<UILabel>();
        foreach (GameObject g in Engine.Objects())
            if (g.activeInHierarchy && g.GetComponent<UILabel>() != null) labels.Add(g.GetComponent<UILabel>());
        return labels;
    }

    static GameObject Make(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        // SetParent with worldPositionStays false keeps the object's local transform values as
        // values relative to the new parent. Activation is set after parenting, and the object is
        // active in its hierarchy only if its parents are as well.
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static T Make<T>(string name, Transform parent, bool active = true) where T : Component
    {
        // Returns the added component, not the object.
        return Make(name, parent, active).AddComponent<T>();
    }

    GameObject Screen(string name, Transform parent = null, bool active = false)
    {
        // Screens start inactive under the UI root unless told otherwise, and each one is recorded
        // in screens for show.
        GameObject go = Make(name, parent ?? ui, active);
        screens.Add(go);
        return go;
    }

    static UILabel Label(string name, Transform parent, string text = "")
    {
        UILabel label = Make<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    static UIButton Button(string name, Transform parent, UnityAction onClick)
    {
        UIButton button = Make<UIButton>(name, parent);
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>Buttons that only open one object and close another, as NGUI scenes wire them.</summary>
    static UIButton Switch(string name, Transform parent, GameObject close, GameObject open, UnityAction then = null)
    {
        // The close object is hidden before the open one is shown, and the optional callback runs
        // last, so it sees the new screen already active.
        return Button(name, parent, () => { close.SetActive(false); open.SetActive(true); if (then != null) then(); });
    }

    static Sprite Art(string name)
    {
        // A blank 2 by 2 texture with its pivot at the corner; the name is what Show, and
        // therefore get, prints for it.
        Sprite sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    static Material Mat(string name)
    {
        return new Material { name = name };
    }

    /// <summary>A blank placeholder toy: a sphere with the soft-body script and a mesh collider.</summary>
    static GameObject Toy(string name, Material material)
    {
        // The sphere's own mesh is shared with its mesh collider and the soft-body script is
        // added. The object is then handed to Engine.Prefab, whose result is returned as the
        // prefab.
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        go.name = name;
        go.GetComponent<MeshRenderer>().material = material;
        go.AddComponent<MeshCollider>().sharedMesh = go.GetComponent<MeshFilter>().sharedMesh;
        go.AddComponent<PsoftBody>();
        // Sized and placed on the toy parent as the sphere is at its default scale.
        go.transform.localScale = Vector3.one * 0.25f;
        // With ToyParent at (0, -2, 0) and unscaled, a toy at local y 2.52 sits at world y 0.52,
        // nearly level with the camera at y 0.51.
        go.transform.localPosition = new Vector3(0, 2.52f, 0);
        return Engine.Prefab(go);
    }

    /// <summary>
    /// Each tweened tile gets a UI2DSprite and height, width and rotation tweens, all disabled with
    /// a 0.3 s duration. Height and width go from 200 to 260 and rotation to 10 degrees about z.
    /// The requested component T is added last and returned.
    /// </summary>
    static T Tweened<T>(string name, Transform parent, bool active = true) where T : Component
    {
        GameObject go = Make(name, parent, active);
        go.AddComponent<UI2DSprite>();
        foreach (UITweener tween in new UITweener[] { go.AddComponent<TweenHeight>(), go.AddComponent<TweenWidth>(), go.AddComponent<TweenRotation>() })
        {
            tween.enabled = false;
            tween.duration = 0.3f;
        }
        go.GetComponent<TweenHeight>().from = 200; go.GetComponent<TweenHeight>().to = 260;
        go.GetComponent<TweenWidth>().from = 200; go.GetComponent<TweenWidth>().to = 260;
        go.GetComponent<TweenRotation>().to = new Vector3(0, 0, 10);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Builds the scene in sections: managers, the 3D world, the UI root and its screens, then each
    /// script's references and the buttons wired to them.
    /// </summary>
    void Build()
    {
        // Managers first, so that their Awake runs before the scripts that read them.
        AdMob adMob = Make<AdMob>("AdMob", null);
        SoundPlayer soundPlayer = Make<SoundPlayer>("SoundPlayer", null);
        List<AudioClip> clips = new List<AudioClip>();
        // Ten clips of one sample each, mono at 44100 Hz, stored in this order in
        // SoundPlayer.clips. The prize popup's SoundOnEnable refers to "Popup" by name.
        foreach (string s in new[] { "Sticker", "SquishTap", "SquishMove", "Roulette", "AucStuck", "DropCoin", "Click", "Prize", "SwitchPhoto", "Popup" })
            clips.Add(AudioClip.Create(s, 1, 1, 44100, false));
        soundPlayer.clips = clips.ToArray();
        RewardedVideoController rvc = Make<RewardedVideoController>("RewardedVideoController", null);
        ShopManager shop = Make<ShopManager>("ShopManager", null);
        UIManager uim = Make<UIManager>("UIManager", null);
        GameController gc = Make<GameController>("GameController", null);
        Tutorial tutorial = Make<Tutorial>("Tutorial", null);
        PreTutorial preTutorial = Make<PreTutorial>("PreTutorial", null);
        SettingsManager settings = Make<SettingsManager>("SettingsManager", null);
        Make<RewardManager>("RewardManager", null);
        Make<Analytics>("Analytics", null);
        Make<LocalizationManager>("LocalizationManager", null);
        CodeExamples examples = Make<CodeExamples>("CodeExamples", null);
        // The two localized assets are keyed by these names.
        examples.textAsset1With1Param = new LocalizedAssetBase("ExampleWithParam");
        examples.textAsset2NoParams = new LocalizedAssetBase("ExampleNoParams");

        // The 3D world: camera looking at the toy on the table.
        Transform rig = Make("CameraRig", null).transform;
        // The camera sits 1.78 units out on z, rotated 180 degrees about y, so it looks back along
        // -z toward the toy.
        Camera cam = Make<Camera>("MainCamera", rig);
        cam.tag = "MainCamera";
        cam.fieldOfView = 30f;
        cam.transform.localPosition = new Vector3(0, 0.51f, 1.78f);
        cam.transform.localRotation = Quaternion.Euler(0, 180, 0);
        Camera canvasCam = Make<Camera>("CanvasCamera", null);
        // orthographicSize is half an orthographic view's height, so the painting camera's view is
        // 1 unit tall.
        canvasCam.orthographicSize = 0.5f;
        MeshRenderer table = Make<MeshRenderer>("Table", null);
        Transform toyParent = Make("ToyParent", null).transform;
        toyParent.position = new Vector3(0, -2f, 0);
        Material paint = Mat("Paint");
        // 43 toy prefabs are registered under "Toys/new1" to "Toys/new43", each with its own
        // material, "Toy1" to "Toy43".
        for (int i = 1; i <= 43; i++)
            Engine.RegisterPrefab("Toys/new" + i, Toy("new" + i, Mat("Toy" + i)));

        // NGUI's root: GUI units are screen pixels, scaled into the world as NGUI's UIRoot does.
        ui = Make("UIRoot", null).transform;
        // At 2/1920 world units per GUI unit, the 1920-unit GUI height spans 2 world units, so a
        // GUI point 960 units above centre is 1 world unit up. The root is placed 10 units back on
        // z.
        ui.localScale = Vector3.one * (2f / 1920f);
        ui.position = new Vector3(0, 0, -10f);
        UIWidget gui = Make<UIWidget>("GUI", ui);
        // The GUI widget matches that 1080 by 1920 layout.
        gui.width = 1080;
        gui.height = 1920;

        GameObject bgContainer = Make("BgContainer", ui);
        UI2DSprite background = Make<UI2DSprite>("Background", bgContainer.transform);
        // Only MenuLogin starts open. Phase1, Phase2 and FreeGame are active but sit under the
        // inactive MenuGame, so they are not active in hierarchy, and show does not list them,
        // until MenuGame opens. Phase3 starts closed.
        GameObject menuLogin = Screen("MenuLogin", null, true);
        GameObject menuGame = Screen("MenuGame");
        GameObject menuCollection = Screen("MenuCollection");
        GameObject menuLuxury = Screen("MenuLuxury");
        GameObject menuDemonstration = Screen("MenuDemonstration");
        GameObject menuRoulette = Screen("MenuRoulette");
        GameObject phase1 = Screen("Phase1", menuGame.transform, true);
        GameObject phase2 = Screen("Phase2", menuGame.transform, true);
        GameObject phase3 = Screen("Phase3", menuGame.transform);
        GameObject freeGame = Screen("FreeGame", menuGame.transform, true);
        GameObject modeConfirmation = Screen("ModeConfirmation");
        GameObject noMoney = Screen("NoMoney");
        GameObject toBuy = Screen("ToBuy");
        GameObject toBuyColor = Screen("ToBuyColor");
        GameObject toBuyCustom = Screen("ToBuyCustom");
        GameObject toAds = Screen("ToAds");
        GameObject rateUs = Screen("RateUs");
        GameObject prizePopup = Screen("PrizePopup");
        GameObject auctionPopup = Screen("Auction");

        // The painter and the solver, which the sliders and the editor use.
        TexturePainter painter = Make<TexturePainter>("Painter", null);
        // The painter and the solver are plain root objects; the sections below fill in their
        // references.
        PsoftExampleScript solver = Make<PsoftExampleScript>("Solver", null);

        gc.table = table;
        // tableMaterials[0] is the menu table material, which each background's event restores
        // further down.
        gc.tableMaterials = new[] { Mat("TableMenu"), Mat("TablePaint") };
        gc.shadow = Make("Shadow", null);
        gc.paintMaterial = paint;
        gc.saver = Make<Save>("Save", null);
        gc.bgContainer = bgContainer;
        gc.gameContainer = menuGame;
        gc.freeGame = freeGame;
        gc.phase1 = phase1;
        gc.phase2 = phase2;
        gc.phase3 = phase3;
        // The finger lives under MenuGame, so it is active in its hierarchy only while that menu
        // is open.
        gc.finger = Make("Finger", menuGame.transform);
        gc.newSolver = solver;
        gc.painter = painter.gameObject;
        gc.texturePainter = painter;
        gc.toyParent = toyParent;
        // The sphere toy uses the same Paint material that the painter takes as its base material.
        gc.spherePrefab = Toy("Sphere", paint);
        gc.mainCamera = cam;
        gc.toyTransform = toyParent.gameObject;
        // The start and end positions are both the toy parent's position, (0, -2, 0).
        gc.startPos = gc.endPos = toyParent.position;

        painter.sceneCamera = cam;
        painter.canvasCam = canvasCam;
        // A 64 by 64 render target with a 24-bit depth buffer.
        painter.canvasTexture = new RenderTexture(64, 64, 24);
        painter.baseMaterial = paint;
        painter.brushContainer = Make("BrushContainer", null);
        painter.brushCursor = Make<SpriteRenderer>("BrushCursor", null).gameObject;
        painter.cursorPaint = Art("CursorPaint");
        painter.cursorDecal = Art("CursorDecal");
        // The brush and decal prefabs are sprite objects handed to Engine.Prefab, like the toys.
        painter.brushPrefab = Engine.Prefab(Make<SpriteRenderer>("Brush", null).gameObject);
        painter.decalPrefab = Engine.Prefab(Make<SpriteRenderer>("Decal", null).gameObject);

        // Two inverse locks and two push locks, all under Phase1 next to the buttons that switch
        // between the two modes.
        solver.inverseLocks = new[] { Make("InverseLock1", phase1.transform), Make("InverseLock2", phase1.transform) };
        solver.pushLocks = new[] { Make("PushLock1", phase1.transform), Make("PushLock2", phase1.transform) };
        // The multiplier label starts at "x1".
        solver.x50text = Label("X50", freeGame.transform, "x1");
        UIWidget coinParent = Make<UIWidget>("CoinParent", ui);
        coinParent.width = 1080;
        coinParent.height = 1920;
        CoinTweener tweener = coinParent.gameObject.AddComponent<CoinTweener>();
        tweener.endPos = Make("Wallet", ui);
        // In GUI units the wallet sits at (400, 900), near the top right of the 1080 by 1920 area
        // whose edges are 540 and 960 from centre. The floor sits at (0, -900), near the bottom.
        tweener.endPos.transform.localPosition = new Vector3(400, 900, 0);
        tweener.floor = Make("Floor", ui);
        tweener.floor.transform.localPosition = new Vector3(0, -900, 0);
        solver.coinParent = coinParent.gameObject;
        CoinJump coin = Make<CoinJump>("Coin", null);
        coin.gameObject.AddComponent<UI2DSprite>();
        coin.rb = coin.gameObject.AddComponent<Rigidbody>();
        coin.col = coin.gameObject.AddComponent<BoxCollider>();
        coin.tag = "Coin";
        // The coin, with its sprite, rigidbody, box collider and "Coin" tag, becomes the solver's
        // coin prefab.
        solver.coinPrefab = Engine.Prefab(coin.gameObject);

        // Sliders, each driving one SetBrushSize method.
        Func<string, Transform, float, Func<SetBrushSize, UnityAction>, UISlider> slider = (name, parent, value, pick) =>
        {
            // Each call makes a slider with its own SetBrushSize, pointed at the painter and the
            // solver, and pick chooses which of that SetBrushSize's methods the slider's onChange
            // calls. The value is set before the listener is added.
            UISlider s = Make<UISlider>(name, parent);
            s.value = value;
            SetBrushSize sbs = s.gameObject.AddComponent<SetBrushSize>();
            sbs.sizeSlider = s;
            sbs.painter = painter;
            sbs.solver = solver;
            s.onChange.AddListener(pick(sbs));
            return s;
        };
        gc.cameraSlider = slider("CameraSlider", phase1.transform, 0.5f, s => s.UpdateCameraSize);
        gc.cameraSlider2 = slider("CameraSlider2", phase2.transform, 0.5f, s => s.UpdateCameraSize);
        solver.squishSlider = slider("SquishSlider", phase1.transform, 0.5f, s => s.UpdateSquishSize);
        solver.fingerSlider1 = slider("FingerSlider1", phase1.transform, 0.5f, s => s.UpdateFingerSize);
        solver.fingerSlider2 = slider("FingerSlider2", freeGame.transform, 0.75f, s => s.UpdateFingerSize);
        // No field keeps the brush slider; its listener is its only link.
        slider("BrushSlider", phase2.transform, 1f, s => s.UpdateSizeSlider);
        Button("BtnInverse", phase1.transform, solver.ActivateInverse);
        Button("BtnPush", phase1.transform, solver.DisableInverse);

        // The decal editor: the frame (Ramka) with four corners, the rotator and the middle.
        GameObject decalEditor = Screen("DecalEditor", phase2.transform);
        // Ramka lives on the DecalEditor screen, which sits under Phase2 and starts closed.
        Ramka ramka = decalEditor.AddComponent<Ramka>();
        Transform frame = Make("Frame", decalEditor.transform).transform;
        ramka.texturePainter = painter;
        ramka.editor = frame;
        ramka.corners = new Transform[4];
        for (int i = 0; i < 4; i++) ramka.corners[i] = Make<CornerDragger>("Corner" + (i + 1), frame).transform;
        for (int i = 0; i < 4; i++)
        {
            CornerDragger corner = ramka.corners[i].GetComponent<CornerDragger>();
            // Corner neighbours pair up by index. i ^ 1 links 0 with 1 and 2 with 3 for x, and 3 -
            // i links 0 with 3 and 1 with 2 for y, so Corner1 has Corner2 as its x neighbour and
            // Corner4 as its y neighbour.
            corner.xNeigh = ramka.corners[i ^ 1].gameObject;
            corner.yNeigh = ramka.corners[3 - i].gameObject;
        }
        Make<EditorRotator>("Rotator", frame).editor = frame.gameObject;
        Make<MoveDecal>("Middle", frame).texturePainter = painter;
        painter.ramka = ramka;
        // The scale and rotation sliders get no listeners here; the painter holds them directly.
        painter.xScale = Make<UISlider>("XScale", decalEditor.transform);
        painter.yScale = Make<UISlider>("YScale", decalEditor.transform);
        painter.zRot = Make<UISlider>("ZRot", decalEditor.transform);
        Button("BtnApply", decalEditor.transform, painter.ApplyCurrentDecal);
        Button("BtnDelete", decalEditor.transform, painter.DeleteCurrentDecal);

        uim.menuLogin = menuLogin;
        uim.menuGame = menuGame;
        uim.menuCollection = menuCollection;
        uim.menuLuxury = menuLuxury;
        uim.menuDemonstration = menuDemonstration;
        // PaintDelay starts hidden under MenuGame.
        uim.paintDelay = Make("PaintDelay", menuGame.transform, false);
        uim.noMoney = noMoney;
        uim.toBuy = toBuy;
        uim.toBuyColor = toBuyColor;
        uim.toBuyCustom = toBuyCustom;
        uim.modeConfirmation = modeConfirmation;
        uim.priceToy = Label("PriceToy", toBuy.transform);
        uim.priceColor = Label("PriceColor", toBuyColor.transform);
        uim.priceCustom = Label("PriceCustom", toBuyCustom.transform);
        uim.toAds = toAds;
        uim.priceAds = Label("PriceAds", toAds.transform);
        uim.gui = gui;
        uim.decalEditor = decalEditor;
        // The eraser icon sits on Phase2 with separate active and passive art; BtnEraser calls the
        // painter's SetEraser.
        uim.eraser = Make<UI2DSprite>("Eraser", phase2.transform);
        uim.eraserActive = Art("EraserActive");
        uim.eraserPassive = Art("EraserPassive");
        Button("BtnEraser", phase2.transform, painter.SetEraser);

        // Menu, creation and painting buttons.
        Button("BtnCreate", menuLogin.transform, uim.GoMode);
        // Each Switch closes only its own screen. ModeYes and ModeShop therefore also hide
        // MenuLogin in their callbacks, since the object they close is the confirmation popup.
        Switch("BtnPlay", menuLogin.transform, menuLogin, menuGame, gc.StartFreeGame);
        Switch("ModeYes", modeConfirmation.transform, modeConfirmation, menuGame, () => { menuLogin.SetActive(false); gc.StartCreation(); });
        Switch("ModeShop", modeConfirmation.transform, modeConfirmation, menuLuxury, () => { menuLogin.SetActive(false); uim.InitLuxuryShop(); });
        Switch("ModeNo", modeConfirmation.transform, modeConfirmation, menuLogin, () => uim.SetIsShopColoring(false));
        Switch("BtnToPaint", phase1.transform, phase1, phase2, gc.StartPainting);
        Button("BtnDone", menuGame.transform, gc.EndGame);
        // The scripts show and hide the mark of a new creation on the collection button.
        uim.btnCollection = Make("CollectionNew", Switch("BtnCollection", menuLogin.transform, menuLogin, menuCollection, uim.InitCreationShop).transform, false);
        Switch("BtnLuxury", menuLogin.transform, menuLogin, menuLuxury, uim.InitLuxuryShop);
        Switch("BtnRoulette", menuLogin.transform, menuLogin, menuRoulette);
        Button("BtnCloseCollection", menuCollection.transform, uim.CloseCollection);
        Switch("BtnCloseLuxury", menuLuxury.transform, menuLuxury, menuLogin, () => uim.SetIsShopColoring(false));
        // Kept so the roulette can take this same button as its btnClose.
        UIButton closeRoulette = Switch("BtnCloseRoulette", menuRoulette.transform, menuRoulette, menuLogin);
        // Closes the popup and clears the UI manager's popup flag.
        Button("NoMoneyOk", noMoney.transform, () => { noMoney.SetActive(false); uim.SetIsPopup(false); });
        Button("ToBuyYes", toBuy.transform, shop.BuyToy);
        Button("ToBuyNo", toBuy.transform, () => toBuy.SetActive(false));
        Button("ToBuyColorYes", toBuyColor.transform, shop.BuyColor);
        Button("ToBuyColorNo", toBuyColor.transform, () => { toBuyColor.SetActive(false); uim.SetIsPopup(false); });
        Button("ToBuyCustomYes", toBuyCustom.transform, shop.BuyCustom);
        Button("ToBuyCustomNo", toBuyCustom.transform, () => { toBuyCustom.SetActive(false); uim.SetIsPopup(false); });

        // The collection: its tile prefab and grid; Play repaints, Sell opens the auction.
        CreatedItem tile = Tweened<CreatedItem>("CreatedTile", null);
        // The collection tile, with its tweens, becomes the prefab the shop places under
        // CollectionGrid.
        tile.mySprite = tile.GetComponent<UI2DSprite>();
        shop.createdPrefab = Engine.Prefab(tile.gameObject);
        shop.createdParent = Make("CollectionGrid", menuCollection.transform).transform;
        uim.btnCollPlay = Switch("BtnCollPlay", menuCollection.transform, menuCollection, menuGame, gc.StartRepaint).gameObject;
        // Sell only opens the auction popup; the auction's close switch below returns to the
        // collection and rebuilds it.
        uim.btnCollSell = Button("BtnCollSell", menuCollection.transform, () => auctionPopup.SetActive(true)).gameObject;

        // The luxury toy shop and its demonstration menu.
        uim.btnShopBuy = Button("BtnShopBuy", menuLuxury.transform, shop.TryToBuyToy).gameObject;
        uim.btnShopPlay = Switch("BtnShopPlay", menuLuxury.transform, menuLuxury, menuGame, gc.StartFreeGame).gameObject;
        // Colouring from the shop opens MenuGame, then Phase2 explicitly, before the painter is
        // activated for the shop; BtnShopColorDone on Phase2 ends it.
        uim.btnShopColor = Switch("BtnShopColor", menuLuxury.transform, menuLuxury, menuGame, () => { phase2.SetActive(true); gc.ActivatePainterForShop(); }).gameObject;
        Button("BtnShopColorDone", phase2.transform, gc.DisablePaintForShop);
        uim.shopPrice = Label("ShopPrice", menuLuxury.transform);
        uim.buyAdsIcon = Make("BuyAdsIcon", menuLuxury.transform);
        uim.buyCoinIcon = Make("BuyCoinIcon", menuLuxury.transform);
        // TryToBuyToy is called with no argument, so the demonstrated toy is handed over by first
        // writing demoToyIndex into shopToyIndex.
        uim.btnDemoBuy = Button("BtnDemoBuy", menuDemonstration.transform, () => { uim.shopToyIndex = uim.demoToyIndex; shop.TryToBuyToy(); }).gameObject;
        uim.btnDemoPlay = Switch("BtnDemoPlay", menuDemonstration.transform, menuDemonstration, menuGame, gc.StartFreeGame).gameObject;
        uim.demoPrice = Label("DemoPrice", menuDemonstration.transform);
        // Opens the demonstration for the toy currently selected in the shop.
        Button("BtnDemo", menuLuxury.transform, () => uim.OpenDemonstrationMenu(uim.shopToyIndex));
        Switch("BtnCloseDemo", menuDemonstration.transform, menuDemonstration, menuLuxury);
        // Six shop toys. Index 0 starts bought, index 3 has price 0 but needs two ad views
        // (adsLeft 2), and the rest cost 300, 1000, 2000 and 3000.
        int[] toyPrices = { 0, 300, 1000, 0, 2000, 3000 };
        for (int i = 0; i < toyPrices.Length; i++)
        {
            NewToyItem item = Tweened<NewToyItem>("Toy" + (i + 1), menuLuxury.transform);
            item.index = i;
            shop.shopToys.Add(new ShopManager.ShopToys { newToyItem = item, price = toyPrices[i], isBought = i == 0, isForAds = i == 3, adsLeft = i == 3 ? 2 : 0 });
        }

        // Colours and stickers: shop tiles and the palette tiles of bought ones.
        Color[] colors = { Color.white, new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0) };
        // Five colours: white, red, green, blue and yellow. The first two start bought, green
        // costs 300 and blue 5000, and yellow is for ads. Each colour gets a shop tile and a
        // bought palette tile under Phase2 with the same index.
        int[] colorPrices = { 0, 0, 300, 5000, 0 };
        for (int i = 0; i < colors.Length; i++)
        {
            ColorItem item = Make<ColorItem>("Color" + (i + 1), phase2.transform);
            ShopTile(item.gameObject, out item.mySprite, out item.checkbox, out item.chosen, out item.ads, out item.price);
            item.index = i;
            item.isForAds = i == 4;
            BoughtItem bought = Make<BoughtItem>("BoughtColor" + (i + 1), phase2.transform);
            bought.index = i;
            bought.check = Make("Check", bought.transform);
            shop.shopColors.Add(new ShopManager.ShopColor { colorItem = item, colorBought = bought, sprite = Art("Color" + (i + 1)), color = colors[i], price = colorPrices[i], isBought = i < 2, isForAds = i == 4 });
        }
        int[] customPrices = { 0, 0, 400, 0 };
        // Four stickers on the same plan: the first two start bought, the third costs 400 and the
        // fourth is for ads. Their bought tiles set isCustom, which the colour tiles leave unset.
        for (int i = 0; i < customPrices.Length; i++)
        {
            CustomItem item = Make<CustomItem>("Custom" + (i + 1), phase2.transform);
            ShopTile(item.gameObject, out item.mySprite, out item.checkbox, out item.chosen, out item.ads, out item.price);
            item.index = i;
            item.isForAds = i == 3;
            BoughtItem bought = Make<BoughtItem>("BoughtCustom" + (i + 1), phase2.transform);
            bought.index = i;
            bought.isCustom = true;
            bought.check = Make("Check", bought.transform);
            shop.shopCustoms.Add(new ShopManager.ShopCustoms { customItem = item, customBought = bought, sprite = Art("Sticker" + (i + 1)), price = customPrices[i], isBought = i < 2, isForAds = i == 3 });
        }
        shop.rateUsWindow = rateUs;

        // Coins, lock items and the reward dialogs.
        rvc.useCustomCurrency = true;
        // The rewarded-video controller uses its own currency, set to 500, with its shop prices
        // generated automatically.
        rvc.currency = 500;
        rvc.autogenerateShopPrices = true;
        rvc.multiplierLabel = Label("Multiplier", Make("MultiplierPanel", ui).transform);
        rvc.currencyLabel = Label("Currency", ui);
        rvc.simpleLockUI = Screen("SimpleLock");
        rvc.simpleLockDialogUI = Screen("SimpleLockDialog");
        rvc.shopLockUI = Screen("ShopLock");
        rvc.shopLockDialogUI = Screen("ShopLockDialog");
        rvc.currentLockItemPriceLabel = Label("LockPrice", rvc.shopLockDialogUI.transform);
        rvc.buyPriceLabel = Label("BuyPrice", rvc.shopLockDialogUI.transform);
        Button("ShopLockYes", rvc.shopLockDialogUI.transform, rvc.ShopLockDialogYes);
        Button("ShopLockNo", rvc.shopLockDialogUI.transform, rvc.CloseShopLockDialog);
        rvc.rewardDialogUI = Screen("RewardDialog");
        rvc.rewardAmountLabel = Label("RewardAmount", rvc.rewardDialogUI.transform);
        Button("RewardYes", rvc.rewardDialogUI.transform, rvc.RewardDialogYes);
        Button("RewardClose", rvc.rewardDialogUI.transform, rvc.CloseRewardDialog);
        rvc.bonusDialogUI = Screen("BonusDialog");
        rvc.successSound = AudioClip.Create("Success", 1, 1, 44100, false);
        rvc.denySound = AudioClip.Create("Deny", 1, 1, 44100, false);
        ListOfList locks = new ListOfList();
        // One ListOfList group holds both lock items. Each lock item gets its own UIButton, whose
        // click opens that item's lock dialog.
        for (int i = 1; i <= 2; i++)
        {
            LockItem lockItem = Make<LockItem>("LockItem" + i, menuLuxury.transform);
            lockItem.priceLabel = Label("LockItemPrice" + i, lockItem.transform);
            lockItem.gameObject.AddComponent<UIButton>().onClick.AddListener(lockItem.ShowLockDialog);
            locks.listItems.Add(new ListItem { lockItem = lockItem });
        }
        rvc.lockItems.Add(locks);
        string[] gifts = { "FreeGift", "VideoGift" };
        for (int i = 0; i < gifts.Length; i++)
        {
            // Two timed gifts on the login menu: FreeGift of type Free and VideoGift of type
            // Video. Each is keyed in prefs by its own name and has a timer label.
            TimeBasedItem gift = Make<TimeBasedItem>(gifts[i], menuLogin.transform);
            gift.rewardType = i == 0 ? TypeOfReward.Free : TypeOfReward.Video;
            gift.prefsKey = gifts[i];
            gift.timeLabel = Label(gifts[i] + "Timer", gift.transform);
        }

        // The prize popup that the roulette and the chests share.
        UILabel prizeTxt = Label("PrizeText", prizePopup.transform);
        // One text label and one picture serve the roulette and both chests, which all point at
        // this popup.
        UI2DSprite prizePic = Make<UI2DSprite>("PrizePic", prizePopup.transform);
        // "Popup" is one of the clip names given to SoundPlayer above.
        prizePopup.AddComponent<SoundOnEnable>().sndName = "Popup";
        Button("PrizeOk", prizePopup.transform, () => prizePopup.SetActive(false));

        // The roulette: eight slices on the wheel, built by RouletteManager.
        Roulette roulette = Make<Roulette>("Roulette", menuRoulette.transform);
        roulette.theButton = Button("SpinButton", menuRoulette.transform, roulette.ApplyRotationStartBtn);
        roulette.adsButton = Button("SpinAdsButton", menuRoulette.transform, roulette.ApplyRotationAds);
        roulette.cryButton = Button("SpinCryButton", menuRoulette.transform, roulette.ApplyRotationCrystals);
        roulette.btnClose = closeRoulette;
        // btnClose2 is a BoxCollider added onto the same close-button object.
        roulette.btnClose2 = roulette.btnClose.gameObject.AddComponent<BoxCollider>();
        roulette.prizePopup = prizePopup;
        roulette.prizeTxt = prizeTxt;
        roulette.prizePic = prizePic;
        roulette.tr = Make<TweenRotation>("Wheel", menuRoulette.transform);
        roulette.tr.enabled = false;
        // The wheel's rotation tween starts disabled and lasts 4 s once enabled.
        roulette.tr.duration = 4f;
        roulette.professor = Make<Animator>("Professor", menuRoulette.transform);
        roulette.lamps = Make<Animator>("Lamps", menuRoulette.transform);
        roulette.freeRotateIn = Label("FreeRotateIn", menuRoulette.transform);
        roulette.myBtn = roulette.theButton.gameObject;
        // The slice prefab carries an amount label and an icon; RouletteManager gets the Wheel
        // object as its parent for the slices.
        RouletteManager rouletteManager = Make<RouletteManager>("RouletteManager", menuRoulette.transform);
        RoulettePrize slice = Make<RoulettePrize>("PrizeSlice", null);
        slice.numLabel = Label("Amount", slice.transform);
        slice.icon = Make<UI2DSprite>("Icon", slice.transform);
        rouletteManager.prefab = Engine.Prefab(slice.gameObject);
        rouletteManager.roulette = roulette;
        rouletteManager.par = roulette.tr.gameObject;
        rouletteManager.gold = Art("Gold");
        rouletteManager.crystals = Art("Crystals");
        // The chances add up to 100 (20 + 15 + 15 + 5 × 10), so slice 0's 20 is a fifth of the
        // total. Slices 0 to 6 give money, from 50 to 1000, and slice 7 gives 5 crystals.
        int[] chances = { 20, 15, 15, 10, 10, 10, 10, 10 };
        int[] amounts = { 50, 100, 150, 200, 300, 500, 1000, 5 };
        rouletteManager.items = new RouletteManager.RouletteItem[8];
        for (int i = 0; i < 8; i++)
            rouletteManager.items[i] = new RouletteManager.RouletteItem { type = i == 7 ? RewardManager.RewardType.crystals : RewardManager.RewardType.money, chance = chances[i], quantity = amounts[i] };

        // The chests, on the main menu.
        FreeChest freeChest = Make<FreeChest>("FreeChest", menuLogin.transform);
        // Both chests share the prize popup. The free chest pays 100 and the ads chest 300, and
        // only the ads chest has a hidden confirmation and a money label.
        freeChest.shopButton = Button("FreeChestButton", freeChest.transform, freeChest.Click);
        freeChest.fader = Make<UI2DSprite>("FreeChestFader", freeChest.transform);
        freeChest.cdText = Label("FreeChestTimer", freeChest.transform);
        freeChest.light = Make("FreeChestLight", freeChest.transform);
        freeChest.myButton = freeChest.shopButton.gameObject;
        freeChest.prizePopup = prizePopup;
        freeChest.prizeTxt = prizeTxt;
        freeChest.prizePic = prizePic;
        freeChest.reward = 100;
        AdsChest adsChest = Make<AdsChest>("AdsChest", menuLogin.transform);
        adsChest.shopButton = Button("AdsChestButton", adsChest.transform, adsChest.Click);
        adsChest.fader = Make<UI2DSprite>("AdsChestFader", adsChest.transform);
        adsChest.cdText = Label("AdsChestTimer", adsChest.transform);
        adsChest.light = Make("AdsChestLight", adsChest.transform);
        adsChest.myButton = adsChest.shopButton.gameObject;
        adsChest.confirmation = Make("AdsChestConfirmation", adsChest.transform, false);
        adsChest.moneyText = Label("AdsChestMoney", adsChest.transform);
        adsChest.prizePopup = prizePopup;
        adsChest.prizeTxt = prizeTxt;
        adsChest.prizePic = prizePic;
        adsChest.reward = 300;

        // The auction popup.
        Auction auction = auctionPopup.AddComponent<Auction>();
        // The completed, sold and light marks start hidden. Closing the auction returns to the
        // collection and calls InitCreationShop.
        auction.completed = Make("AuctionCompleted", auctionPopup.transform, false);
        auction.btnClose = Switch("AuctionClose", auctionPopup.transform, auctionPopup, menuCollection, uim.InitCreationShop).gameObject;
        auction.sold = Make("AuctionSold", auctionPopup.transform, false);
        auction.dots = new[] { Make("Dot1", auctionPopup.transform), Make("Dot2", auctionPopup.transform), Make("Dot3", auctionPopup.transform) };
        auction.price = Label("AuctionPrice", auctionPopup.transform);
        auction.auctionLight = Make("AuctionLight", auctionPopup.transform, false);
        auction.rewardButton = Make<RewardX2>("RewardX2", auctionPopup.transform);

        // Settings, language and backgrounds.
        Transform settingsMenu = Make("Settings", menuLogin.transform).transform;
        // For music and effects, the on buttons start visible and the off buttons hidden, and each
        // button calls the toggle to the opposite state.
        settings.musicIcon = Make<UI2DSprite>("MusicIcon", settingsMenu);
        settings.musicOn = Art("MusicOn");
        settings.musicOff = Art("MusicOff");
        settings.btnMusicOn = Button("BtnMusicOn", settingsMenu, settings.ToggleMusicOff).gameObject;
        settings.btnMusicOff = Button("BtnMusicOff", settingsMenu, settings.ToggleMusicOn).gameObject;
        settings.btnMusicOff.SetActive(false);
        settings.effectIcon = Make<UI2DSprite>("EffectIcon", settingsMenu);
        settings.effectOn = Art("EffectOn");
        settings.effectOff = Art("EffectOff");
        settings.btnEffectOn = Button("BtnEffectOn", settingsMenu, settings.ToggleEffectsOff).gameObject;
        settings.btnEffectOff = Button("BtnEffectOff", settingsMenu, settings.ToggleEffectsOn).gameObject;
        settings.btnEffectOff.SetActive(false);
        settings.btnSoundOn = Button("BtnSoundOn", settingsMenu, settings.ToggleSoundOff).gameObject;
        settings.btnSoundOff = Button("BtnSoundOff", settingsMenu, settings.ToggleSoundOn).gameObject;
        SetLanguage language = Make<SetLanguage>("Language", settingsMenu);
        // The English fader starts shown and the Russian one hidden.
        language.ruFader = Make("RuFader", language.transform, false);
        language.enFader = Make("EnFader", language.transform);
        Button("BtnRu", language.transform, language.Ru);
        Button("BtnEn", language.transform, language.En);
        GameObject[] bgs = new GameObject[2];
        for (int i = 1; i <= 2; i++)
        {
            // BG1 starts active and BG2 inactive. Each SetBG's event puts the table back on its
            // menu material, tableMaterials[0].
            SetBG bg = Make<SetBG>("BG" + i, settingsMenu, i == 1);
            bg.bg = background;
            bg.image = Art("Background" + i);
            bg.color = i == 1 ? Color.white : new Color(0.8f, 0.9f, 1f);
            bg.myUnityEvent.AddListener(() => table.material = gc.tableMaterials[0]);
            bgs[i - 1] = bg.gameObject;
        }
        // BtnBG1 hides BG2 and shows BG1; BtnBG2 does the reverse.
        Switch("BtnBG1", settingsMenu, bgs[1], bgs[0]);
        Switch("BtnBG2", settingsMenu, bgs[0], bgs[1]);

        // The tutorials' faders and screens.
        tutorial.bgFader = Make("TutorialFader", ui, false);
        // The tutorial fader and block start hidden on the UI root.
        tutorial.block = Make("TutorialBlock", ui, false);
        tutorial.screens = new GameObject[12];
        // Screens whose next step the scripts open after the player's action only close; the others advance.
        int[] closeOnly = { 1, 2, 4, 5, 6, 8, 10 };
        for (int i = 0; i < tutorial.screens.Length; i++)
        {
            tutorial.screens[i] = Screen("TutorialScreen" + i);
            // With closeOnly as given, taps on screens 1, 2, 4, 5, 6, 8 and 10 call CloseCurrent,
            // while taps on screens 0, 3, 7, 9 and 11 call NextScreen. The cast gives both
            // branches of the conditional the UnityAction type.
            Button("TutorialTap" + i, tutorial.screens[i].transform, Array.IndexOf(closeOnly, i) >= 0 ? (UnityAction)tutorial.CloseCurrent : () => tutorial.NextScreen());
        }
        preTutorial.bgFader = Make("PreTutorialFader", ui, false);
        preTutorial.tutorialStarter = Screen("PreTutorialStarter");
        Button("BtnStartTutorial", preTutorial.tutorialStarter.transform, preTutorial.StartTutorial);
        // Three pre-tutorial screens follow the starter, each advancing on a tap.
        preTutorial.screens = new GameObject[3];
        for (int i = 0; i < preTutorial.screens.Length; i++)
        {
            preTutorial.screens[i] = Screen("PreTutorialScreen" + i);
            Button("PreTutorialTap" + i, preTutorial.screens[i].transform, () => preTutorial.NextScreen());
        }
    }

    /// <summary>A shop tile's sprite, check mark, chosen mark, ad icon and price label.</summary>
    static void ShopTile(GameObject tile, out UI2DSprite sprite, out GameObject check, out GameObject chosen, out GameObject ads, out UILabel price)
    {
        // The check, chosen and ad marks start hidden, and the price label is named after the
        // tile, for example "Color3Price".
        sprite = tile.AddComponent<UI2DSprite>();
        check = Make("Check", tile.transform, false);
        chosen = Make("Chosen", tile.transform, false);
        ads = Make("Ads", tile.transform, false);
        price = Label(tile.name + "Price", tile.transform);
    }
}
