// The scenes of the game and of the earlier mini-game, built in code: Unity's scene files are not here.
// Every object a script's field, Find call or tag names exists with that name; art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Reflection;
using AndroidPlugin;
using UnityEngine;

/// <summary>
/// Builds every scene the engine loads as code: Register maps each scene name to a builder, and
/// each builder creates objects, adds components and fills the fields the game's scripts read.
/// Every builder calls Persistent first, so each scene carries the preferences, sound, plugin, ad
/// and achievement objects. The helpers share one pattern: Make creates a named object under an
/// optional parent at a local position, and the rest add NGUI parts, tweens, colliders or prefab
/// marking on top. UI lives under the UI root in pixels, world objects in plain units.
/// </summary>
public static class Scenes
{
    // NGUI units (pixels from the screen centre) to world units in front of the UI camera, 10 units away.
    const float UIScale = 11.547f / 720f;

    public static void Register()
    {
        Engine.RegisterScene("SceneMenu", BuildMenu);
        Engine.RegisterScene("SceneLoading", () => { Persistent(); Make("ManagerLoading", null, typeof(ManagerLoading)); });
        Engine.RegisterScene("ScenePlay", BuildPlay);
        Engine.RegisterScene("title", BuildTitle);
        Engine.RegisterScene("menu", BuildMiniMenu);
        Engine.RegisterScene("levelSelection", BuildLevelSelection);
        // Both mini-game play scenes share one builder; kind only names the three blocks, as "can
        // 1" or "target 1".
        Engine.RegisterScene("cansGamePLay", () => BuildMiniPlay("can"));
        Engine.RegisterScene("targetsGamePLay", () => BuildMiniPlay("target"));
    }

    // ---------------------------------------------------------------- helpers

    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        return Make(name, parent, Vector3.zero, components);
    }

    static GameObject Make(string name, GameObject parent, Vector3 pos, params Type[] components)
    {
        GameObject go = new GameObject(name);
        // SetParent with worldPositionStays false keeps the local transform, and the position is
        // set after parenting, so pos is always relative to the parent, which under the UI root
        // makes it a pixel offset.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = pos;
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Returns the same object, deactivated, so the call nests inside field assignments.
    /// </summary>
    static GameObject Hidden(GameObject go) { go.SetActive(false); return go; }

    /// <summary>
    /// Engine.MarkPrefab flags the root, and the same object comes back so it can go straight into
    /// a prefab field.
    /// </summary>
    static GameObject Prefab(GameObject root) { Engine.MarkPrefab(root); return root; }

    static UILabel Label(string name, GameObject parent, string text, float x = 0, float y = 0)
    {
        // The position is in the parent's units, so pixels under the UI root.
        UILabel l = Make(name, parent, new Vector3(x, y, 0), typeof(UILabel)).GetComponent<UILabel>();
        l.text = text;
        return l;
    }

    // An NGUI button: sprite, collider and UIButton whose onClick runs `call` (none when null).
    static GameObject Button(string name, GameObject parent, EventDelegate.Callback call, float x = 0, float y = 0)
    {
        GameObject go = Make(name, parent, new Vector3(x, y, 0), typeof(UISprite), typeof(BoxCollider), typeof(UIButton));
        // The collider is 120 by 80 in the button's local units, which are pixels under the UI
        // root.
        go.GetComponent<BoxCollider>().size = new Vector3(120, 80, 1);
        // A null call adds no delegate, leaving the click to another component, as with
        // ClickButton's Click.
        if (call != null) go.GetComponent<UIButton>().onClick.Add(new EventDelegate(call));
        return go;
    }

    static GameObject ClickButton(string name, GameObject parent, EnumClickType type, float x = 0, float y = 0)
    {
        GameObject go = Button(name, parent, null, x, y);
        // The Click component holds the EnumClickType; the UIButton underneath carries no onClick
        // of its own.
        go.AddComponent<Click>().type = type;
        return go;
    }

    // A menu panel that fades (UIPanel + TweenAlpha); a hidden one stays active at alpha 0, as ManagerMenu leaves them.
    static GameObject FadePanel(string name, GameObject parent, bool shown)
    {
        GameObject go = Make(name, parent, typeof(UIPanel));
        // Alpha 0 hides without deactivating: Host's Shown treats the panel and its children as
        // hidden, while Find can still reach them.
        go.GetComponent<UIPanel>().alpha = shown ? 1 : 0;
        Tween<TweenAlpha>(go);
        return go;
    }

    // A game panel that slides in (UIPanel + TweenPosition), hidden at first.
    static UIPanel SlidePanel(string name, GameObject parent)
    {
        // Unlike FadePanel, this deactivates the object, so its buttons stay out of Find's reach
        // until the game shows the panel.
        GameObject go = Make(name, parent, typeof(UIPanel));
        Tween<TweenPosition>(go);
        return Hidden(go).GetComponent<UIPanel>();
    }

    static T Tween<T>(GameObject go) where T : UITweener
    {
        T t = go.AddComponent<T>();
        // The tween is added disabled so it sits idle until a script plays it; callers set from,
        // to and duration on the returned component.
        t.enabled = false;
        return t;
    }

    // A box collider object in world units.
    static GameObject Box(string name, GameObject parent, Vector3 pos, Vector3 size, string tag = null)
    {
        // size is the collider's extent in local units; with no renderer, Host.Look lists such a
        // box through its enabled collider.
        GameObject go = Make(name, parent, pos, typeof(BoxCollider));
        go.GetComponent<BoxCollider>().size = size;
        // A null tag leaves the default one in place.
        if (tag != null) go.tag = tag;
        return go;
    }

    static GameObject MainCamera(Vector3 pos, Vector3 euler, params Type[] components)
    {
        GameObject cam = Make("Main Camera", null, pos, components);
        cam.AddComponent<Camera>();
        // Camera.main, which Host.Look needs, finds the camera by this tag.
        cam.tag = "MainCamera";
        cam.transform.localEulerAngles = euler;
        return cam;
    }

    // The UI camera far from the classroom, and the UI root in front of it: children are placed in pixels.
    static GameObject UIRoot()
    {
        // The UI camera sits 10 units behind the root on z, the distance UIScale is worked out
        // for, so moving one means changing the other.
        Make("UI Camera", null, new Vector3(1000, 0, -10), typeof(Camera));
        GameObject root = Make("UI Root", null, new Vector3(1000, 0, 0));
        // A uniform scale turns each child's pixel offset into UIScale world units.
        root.transform.localScale = new Vector3(UIScale, UIScale, UIScale);
        return root;
    }

    static GameObject Popup(GameObject ui)
    {
        GameObject go = Make("FishScroll", ui, new Vector3(0, 300, 0), typeof(FishScroll));
        // The popup rests at y = 300, and its tween runs from 420 down to 300 over half a second,
        // sliding in from above.
        TweenPosition t = Tween<TweenPosition>(go);
        t.from = new Vector3(0, 420, 0);
        t.to = new Vector3(0, 300, 0);
        t.duration = 0.5f;
        go.GetComponent<FishScroll>().label = Label("FishText", go, "");
        return go;
    }

    // ---------------------------------------------------------------- in every scene

    static void Persistent()
    {
        ManagerVars vars = Make("ManagerVars", null, typeof(ManagerVars)).GetComponent<ManagerVars>();
        // Every public ManagerVars field of one of the three preference types gets an object keyed
        // by its own field name, so a new preference field needs no code here.
        foreach (FieldInfo f in typeof(ManagerVars).GetFields())
        {
            string n = f.Name;
            if (f.FieldType == typeof(PlayerPreferenceBool))
                f.SetValue(vars, new PlayerPreferenceBool(n, n == "sound" || n == "music" || n == "showAsk4Rate" || n == "firstLoginPref"));
            else if (f.FieldType == typeof(PlayerPreferenceTransaction))
                f.SetValue(vars, new PlayerPreferenceTransaction(n, 0));
            else if (f.FieldType == typeof(PlayerPreference))
                f.SetValue(vars, new PlayerPreference(n, 0));
        }
        // One pack of 20 levels.
        vars.LEVEL_PER_PACK = 20;
        vars.PACKS_COUNT = 1;

        GameObject go = Make("SoundManager", null, typeof(SoundManager));
        SoundManager sound = go.GetComponent<SoundManager>();
        const int channels = 6;
        foreach (string n in new[] { "Music", "Music2", "Effect" }) Make(n, go, typeof(AudioSource));
        // listAudio has 2 + 6 = 8 slots, and the loop fills slots 2 to 7 with Channel 0 to Channel
        // 5.
        sound.listAudio = new AudioSource[2 + channels];
        for (int i = 0; i < channels; i++)
            sound.listAudio[2 + i] = Make("Channel " + i, go, typeof(AudioSource)).GetComponent<AudioSource>();
        sound.listSound = new List<AudioClip>();
        // One clip per SoundType in the order Enum.GetValues gives, sorted by value; names
        // starting with MUSIC get 60 as length, others 1.
        foreach (SoundType t in Enum.GetValues(typeof(SoundType)))
            sound.listSound.Add(AudioClip.Create(t.ToString(), t.ToString().StartsWith("MUSIC") ? 60 : 1));
        // Audio3D is built at the top level, not under SoundManager, and marked as the 3D sound
        // prefab.
        sound.pf3DAudio = Prefab(Make("Audio3D", null, typeof(AudioSource), typeof(Audio3DSound)));

        Make("PluginScript", null, typeof(PluginScript));
        Make("UnityAdsManager", null, typeof(UnityAdsManager));
        Make("ManagerAchievements", null, typeof(ManagerAchievements)).GetComponent<ManagerAchievements>().achievements = new[] {
            "achievement_first_level", "achievement_100_squares", "achievement_1000_squares",
            "achievement_bonus", "achievement_4", "achievement_pack_1" };
    }

    // ---------------------------------------------------------------- SceneMenu

    static void BuildMenu()
    {
        Persistent();
        GameObject ui = UIRoot();
        ManagerMenu m = Make("ManagerMenu", null, typeof(ManagerMenu)).GetComponent<ManagerMenu>();
        m.a_MoreGames = "achievement_more_games";
        m.a_share = "achievement_share";
        m.a_newsletter = "achievement_newsletter";
        m.a_facebook = "achievement_facebook";

        m.logo = Make("Logo", ui, new Vector3(0, 250, 0), typeof(UITexture));
        Tween<TweenAlpha>(m.logo);
        // The lambdas reach ManagerMenu.Instance at click time rather than capturing m, so they
        // call whatever instance exists then; Back starts hidden at the top left.
        m.btnBack = Hidden(Button("Back", ui, () => ManagerMenu.Instance.back(), -560, 300));
        Tween<TweenAlpha>(m.btnBack);
        // CoinDisplay starts at alpha 0, so the Money label inside counts as hidden until the
        // panel fades in.
        m.coinDisplay = FadePanel("CoinDisplay", ui, false);
        m.labelMoney = Label("Money", m.coinDisplay, "0", 560, 320);
        m.banner_ad = Make("Banner", ui, new Vector3(0, -330, 0), typeof(BannerAdScript));
        // The banner's tween runs from 90 pixels below its place up to y = -330.
        Tween<TweenPosition>(m.banner_ad).from = new Vector3(0, -420, 0);
        m.banner_ad.GetComponent<TweenPosition>().to = new Vector3(0, -330, 0);
        Popup(ui);

        // Home
        m.panelHome = FadePanel("PanelHome", ui, true);
        GameObject play = Button("Play", m.panelHome, () => ManagerMenu.Instance.showMode(), 0, 50);
        // fromMode is false when the shop opens from home and true from the mode panel's shop
        // button.
        GameObject shop = Button("Shop", m.panelHome, () => { ManagerMenu.Instance.fromMode = false; ManagerMenu.Instance.showShop(); }, -200, -100);
        GameObject settings = Button("Settings", m.panelHome, () => ManagerMenu.Instance.showSettings(), 200, -100);
        GameObject quit = Button("Quit", m.panelHome, () => ManagerMenu.Instance.showQuit(), 560, -300);
        // AndroidLayout and AmazonLayout are plain holders; only AndroidLayout gets a button,
        // PlayGames.
        m.AndroidLayout = Make("AndroidLayout", m.panelHome);
        m.AmazonLayout = Make("AmazonLayout", m.panelHome);
        GameObject games = Button("PlayGames", m.AndroidLayout, () => ManagerMenu.Instance.showDialogPlayGames(), 0, -250);
        Make("IconGameServices", games, typeof(UISprite));
        // The five home colliders, PlayGames included, form the list ManagerMenu gets as
        // toDisable_Gameservices.
        m.toDisable_Gameservices = new Collider[] { play.GetComponent<Collider>(), shop.GetComponent<Collider>(),
            settings.GetComponent<Collider>(), quit.GetComponent<Collider>(), games.GetComponent<Collider>() };
        // Play, Shop and Settings each get a disabled TweenScale before their ButtonAnim; Quit and
        // PlayGames get neither.
        foreach (GameObject b in new[] { play, shop, settings }) { Tween<TweenScale>(b); b.AddComponent<ButtonAnim>(); }
        ButtonColor color = play.AddComponent<ButtonColor>();
        color.background = play.GetComponent<UISprite>();
        color.color = new Color(0.3f, 0.8f, 0.3f);

        // DialogPlayGames is an inactive panel rather than a fading one, so its buttons can't be
        // found until it is activated; its close button goes through back.
        m.dialogPlayGames = Hidden(Make("DialogPlayGames", ui, typeof(UIPanel)));
        m.btnAchievements = Button("Achievements", m.dialogPlayGames, () => Debug.Log("No achievements screen here"), 0, 0).GetComponent<UIButton>();
        m.btnLeaderboards = Button("Leaderboards", m.dialogPlayGames, () => Debug.Log("No leaderboards screen here"), 0, -100).GetComponent<UIButton>();
        Button("PlayGamesClose", m.dialogPlayGames, () => ManagerMenu.Instance.back(), 250, 150);

        m.dialogAsk4Rate = Ask4Rate(ui);

        // Mode
        m.panelMode = FadePanel("PanelMode", ui, false);
        // Each mode button sets the mode on ManagerVars first, then calls showLevels.
        Button("Classic", m.panelMode, () => { ManagerVars.Instance.setMode(EnumGameMode.CLASSIC); ManagerMenu.Instance.showLevels(); }, -200, 0);
        Button("Knockdown", m.panelMode, () => { ManagerVars.Instance.setMode(EnumGameMode.KNOCKDOWN); ManagerMenu.Instance.showLevels(); }, 200, 0);
        Button("ModeShop", m.panelMode, () => { ManagerMenu.Instance.fromMode = true; ManagerMenu.Instance.showShop(); }, 0, -200);

        // Levels
        m.panelLevels = FadePanel("PanelLevels", ui, false);
        m.levelsLabelMode = Label("LevelsMode", m.panelLevels, "", 0, 300);
        m.levelsLabelCurrentPack = Label("Pack", m.panelLevels, "", 0, 250);
        m.levelsArrowLeft = Button("ArrowLeft", m.panelLevels, () => ManagerMenu.Instance.levelsMove(-1), -560, 0);
        m.levelsArrowRight = Button("ArrowRight", m.panelLevels, () => ManagerMenu.Instance.levelsMove(1), 560, 0);
        m.panelAlphaLevels = Make("LevelsFlash", m.panelLevels, typeof(UISprite));
        Tween<TweenScale>(m.panelAlphaLevels);
        m.gridLevels = Make("GridLevels", m.panelLevels, new Vector3(-300, 150, 0), typeof(UIGrid));
        UIGrid grid = m.gridLevels.GetComponent<UIGrid>();
        // The grid starts at (-300, 150) with 150-pixel cells, five per line: 20 levels fill four
        // rows, the fifth column at x = -300 + 4 × 150 = 300.
        grid.maxPerLine = 5;
        grid.cellWidth = grid.cellHeight = 150;
        // Level is built with no parent and marked as the level prefab; its Number label and its
        // Locked and Current children are what Host.Look reads for the levels line.
        GameObject level = Make("Level", null, typeof(UISprite), typeof(BoxCollider), typeof(Level));
        level.GetComponent<BoxCollider>().size = new Vector3(120, 120, 1);
        Level lv = level.GetComponent<Level>();
        lv.label = Label("Number", level, "");
        lv.locked = Make("Locked", level, typeof(UISprite));
        lv.current = Make("Current", level, typeof(UISprite));
        m.prefabLevel = Prefab(level);

        // Shop
        m.panelShop = FadePanel("PanelShop", ui, false);
        // Each column comes from ShopItem at its own x, and its two labels come back through out
        // straight into ManagerMenu's fields.
        m.btnBomb = ShopItem(m.panelShop, "Bomb", EnumClickType.BUY_BOMB, UnityAdsManager.askFor.Bomb, -450, out m.labelShopBomb, out m.labelBombPrice);
        m.btnCandy = ShopItem(m.panelShop, "Candy", EnumClickType.BUY_CANDY, UnityAdsManager.askFor.Candy, -150, out m.labelShopCandy, out m.labelCandyPrice);
        m.btnDisco = ShopItem(m.panelShop, "Disco", EnumClickType.BUY_DISCO, UnityAdsManager.askFor.Disco, 150, out m.labelShopDisco, out m.labelDiscoPrice);
        m.btnChewing = ShopItem(m.panelShop, "Gum", EnumClickType.BUY_GUM, UnityAdsManager.askFor.Gum, 450, out m.labelShopChewingGum, out m.labelGumPrice);

        // Settings
        m.panelSettings = FadePanel("PanelSettings", ui, false);
        // Sound and Music each hold an off sprite child, which is what the settings fields point
        // at.
        m.settingsSound = Make("SoundOff", Button("Sound", m.panelSettings, () => ManagerMenu.Instance.toggleSound(), -200, 100), typeof(UISprite)).GetComponent<UISprite>();
        m.settingsMusic = Make("MusicOff", Button("Music", m.panelSettings, () => ManagerMenu.Instance.toggleMusic(), 200, 100), typeof(UISprite)).GetComponent<UISprite>();
        Button("About", m.panelSettings, () => { ManagerMenu.Instance.setAbout(); NGUITools.SetActive(ManagerMenu.Instance.dialogAbout, true); }, 0, -100);
        // ManagerMenu.Start reads the label under btnConnect, which an inactive dialog would hide: it sits here.
        m.btnConnect = Button("Connect", m.panelSettings, () => GameServices.signIn(), 0, -250).GetComponent<UIButton>();
        Label("ConnectLabel", m.btnConnect.gameObject, "");
        Label("Version", m.panelSettings, "", 0, -320).gameObject.AddComponent<VersionNumber>();
        // DialogAbout is an inactive panel inside Settings, so a Settings panel at alpha 0 hides
        // it too; About runs setAbout, then activates it with NGUITools.
        m.dialogAbout = Hidden(Make("DialogAbout", m.panelSettings, typeof(UIPanel)));
        m.labelAbout = Label("AboutText", m.dialogAbout, "");
        Button("AboutClose", m.dialogAbout, () => NGUITools.SetActive(ManagerMenu.Instance.dialogAbout, false), 250, 150);

        // Quit
        m.panelQuit = FadePanel("PanelQuit", ui, false);
        Button("QuitYes", m.panelQuit, () => Application.Quit(), -150, 0);
        // QuitNo returns home through showHome rather than back.
        Button("QuitNo", m.panelQuit, () => ManagerMenu.Instance.showHome(), 150, 0);
    }

    static ShopButton ShopItem(GameObject panel, string item, EnumClickType buy, UnityAdsManager.askFor video, float x,
        out UILabel count, out UILabel price)
    {
        // One shop column at x: icon at y = 150, count at 80, buy button at 0 holding the coin
        // sprite and price label, in-app button at -100, video button at -200.
        ShopButton b = Make("Shop" + item, panel, new Vector3(x, 0, 0), typeof(ShopButton)).GetComponent<ShopButton>();
        b.icon = Make(item + "Icon", b.gameObject, new Vector3(0, 150, 0), typeof(UISprite));
        count = Label("Shop" + item + "Count", b.gameObject, "", 0, 80);
        b.btnBuy = ClickButton("Buy" + item, b.gameObject, buy, 0, 0);
        b.coin = Make(item + "Coin", b.btnBuy, typeof(UISprite));
        price = Label("Shop" + item + "Price", b.btnBuy, "");
        // labelPrice takes the label's game object, not the UILabel.
        b.labelPrice = price.gameObject;
        // No store here: the purchase stays unpaid.
        b.btnInApp = Button("InApp" + item, b.gameObject, () => Debug.Log("No store here: the " + item + " stays unpaid"), 0, -100);
        b.labelPriceInApp = Label("InApp" + item + "Price", b.btnInApp, "0.99").gameObject;
        b.sprInfiniteBuy = Hidden(Make(item + "Infinite", b.gameObject, typeof(UISprite)));
        // The lambda captures video, so each column asks for its own item.
        Button("Video" + item, b.gameObject, () => UnityAdsManager.AskVideo(video), 0, -200);
        return b;
    }

    static GameObject Ask4Rate(GameObject ui)
    {
        // SlidePanel leaves the dialog inactive; its three buttons call the Ask4RateScript on the
        // same object through the captured a.
        GameObject d = SlidePanel("DialogAsk4Rate", ui).gameObject;
        Ask4RateScript a = d.AddComponent<Ask4RateScript>();
        a.AskText = Label("AskText", d, "", 0, 100);
        Button("RateYes", d, () => a.YesClicked(), -200, -100);
        Button("RateNever", d, () => a.NeverAgainClicked(), 0, -100);
        Button("RateClose", d, () => a.Close(), 200, -100);
        return d;
    }

    // ---------------------------------------------------------------- ScenePlay

    static void BuildPlay()
    {
        Persistent();
        // The main camera first: Ball takes Camera.allCameras[1] as the UI camera.
        GameObject cam = MainCamera(new Vector3(-12, 6, 0), new Vector3(20, 90, 0), typeof(CameraEffect), typeof(ShootPreview));
        // A straight line from (0, 0) to (1, 1): evaluating it at 0.3 gives 0.3.
        cam.GetComponent<CameraEffect>().TimeScaleCurve = AnimationCurve.Linear(0, 0, 1, 1);
        cam.GetComponent<ShootPreview>().mat = new Material();
        GameObject ui = UIRoot();
        Make("LineRenderer", null, typeof(LineRenderer)).GetComponent<LineRenderer>().enabled = false;
        // Ball.launchBall throws along +X: the level files' desks (along local +Z) are turned to face it.
        Make("canettes", null).transform.rotation = Quaternion.Euler(0, 90, 0);

        ManagerGame g = Make("ManagerGame", null, typeof(ManagerGame)).GetComponent<ManagerGame>();
        g.achievement_clock = "achievement_clock";
        // The three rooms share one layout and differ only in name, furniture name and the
        // furniture's tag.
        g.salle = Room("salle", "Desk", "bois");
        g.bibliotheque = Room("bibliotheque", "Bookshelf", "book");
        g.laboratoire = Room("laboratoire", "LabBench", "bois");
        // Square is one Block marked as a prefab, and the same object becomes
        // ManagerSquares.square.
        g.Square = Prefab(Block("Square", null, Vector3.zero));

        ManagerSquares sq = Make("ManagerSquares", null, typeof(ManagerSquares)).GetComponent<ManagerSquares>();
        sq.square = g.Square;
        sq.main = new[] { Model("Body0"), Model("Body1"), Model("Body2") };
        sq.misc = new[] { Model("hair"), Model("Glasses"), Model("Cap") };
        sq.triangle = new[] { Model("Tri0"), Model("Tri1") };

        touchControl tc = Make("touchControl", null, typeof(touchControl)).GetComponent<touchControl>();
        GameObject stand = Make("ballStand", null, new Vector3(-8, 1.5f, 0), typeof(Rigidbody), typeof(Animation));
        // The stand is kinematic, so physics doesn't move it; its Rigidbody and Animation go to
        // touchControl, while ball2 is the BubbleBlast prefab.
        stand.GetComponent<Rigidbody>().isKinematic = true;
        tc.ball = stand.GetComponent<Rigidbody>();
        tc.ballAnimation = stand.GetComponent<Animation>();
        tc.ball2 = BallPrefab();

        GameObject bonus = Make("bonus", null, new Vector3(23, 9, 0), typeof(SphereCollider), typeof(MeshRenderer), typeof(Bonus));
        // The bonus is a trigger sphere at (23, 9, 0) whose scale tween starts from zero.
        bonus.GetComponent<SphereCollider>().isTrigger = true;
        Tween<TweenScale>(bonus).from = Vector3.zero;
        g.bonus = bonus.GetComponent<Bonus>();
        // The three textures are 1 × 1 and told apart only by name.
        g.bonus.time = new Texture2D(1, 1) { name = "time" };
        g.bonus.coin = new Texture2D(1, 1) { name = "coin" };
        g.bonus.extra = new Texture2D(1, 1) { name = "extra" };
        g.particleHit = Hidden(Make("ParticleHit", null));
        g.particleBoom = Hidden(Make("ParticleBoom", null));
        g.particlePoof = Hidden(Make("ParticlePoof", null));

        // UI: the HUD
        GameObject hud = Make("HUD", ui, typeof(UIPanel));
        GameObject pause = Button("Pause", hud, () => ManagerGame.Instance.ClickPause(), -560, 300);
        g.labelCounterBalls = Label("Balls", hud, "", -300, 300);
        g.squareCount = Label("SquaresLeft", hud, "", 300, 300);
        TimerKnockdown timer = Make("Timer", hud, new Vector3(0, 300, 0), typeof(TimerKnockdown)).GetComponent<TimerKnockdown>();
        // TimerBar's fill and colour are what Host.Look reports as the timer bar.
        timer.foreground = Make("TimerBar", timer.gameObject, typeof(UISprite)).GetComponent<UISprite>();
        g.timerKnockdown = timer;
        g.handTuto = Hidden(Make("HandTuto", hud, typeof(UISprite)));
        Tween<TweenPosition>(g.handTuto);
        g.crossTuto = Hidden(Make("CrossTuto", hud, typeof(UISprite)));
        // The message box starts hidden, its scale tween growing from zero.
        GameObject box = Hidden(Make("MessageBox", hud, new Vector3(0, 100, 0)));
        Tween<TweenScale>(box).from = Vector3.zero;
        g.message = Label("Message", box, "");
        Popup(ui);

        // the items, on the right: the UI camera's ray at the ball's screen point must miss them
        g.panelItems = Make("PanelItems", ui, typeof(UIPanel)).GetComponent<UIPanel>();
        // Each item button at x = 560 holds a count label, so the label's parent is the button,
        // which the loop below uses to reach its collider.
        g.labelBomb = Label("BombLeft", ClickButton("Bomb", g.panelItems.gameObject, EnumClickType.BOMB, 560, 150), "");
        g.labelCandy = Label("CandyLeft", ClickButton("Candy", g.panelItems.gameObject, EnumClickType.CANDY, 560, 50), "");
        g.labelDisco = Label("DiscoLeft", ClickButton("Disco", g.panelItems.gameObject, EnumClickType.DISCO, 560, -50), "");
        g.labelChewingGum = Label("GumLeft", ClickButton("Gum", g.panelItems.gameObject, EnumClickType.GUM, 560, -150), "");
        // ask4rateDisabled ends up with five colliders: Pause and the four item buttons.
        List<Collider> disabled = new List<Collider> { pause.GetComponent<Collider>() };
        foreach (UILabel l in new[] { g.labelBomb, g.labelCandy, g.labelDisco, g.labelChewingGum })
            disabled.Add(l.transform.parent.GetComponent<Collider>());
        g.ask4rateDisabled = disabled.ToArray();

        // the panels
        g.panelPause = SlidePanel("PanelPause", ui);
        g.labelLevelPause = Label("PauseLevel", g.panelPause.gameObject, "", 0, 200);
        Button("PauseContinue", g.panelPause.gameObject, () => ManagerGame.Instance.ClickPauseContinue(), 0, 50);
        Button("PauseRetry", g.panelPause.gameObject, () => ManagerGame.Instance.ClickPauseRetry(), 0, -50);
        ClickButton("Home", g.panelPause.gameObject, EnumClickType.HOME, 0, -150);

        g.panelGameOver = SlidePanel("PanelGameOver", ui);
        Button("GameOverRetry", g.panelGameOver.gameObject, () => ManagerGame.Instance.ClickGameOverRetry(), 0, 50);
        Button("ShopOpen", g.panelGameOver.gameObject, () => ManagerGame.Instance.showShop(), 0, -50);
        ClickButton("ShopMenu", g.panelGameOver.gameObject, EnumClickType.SHOP, -200, -150);
        ClickButton("GameOverHome", g.panelGameOver.gameObject, EnumClickType.HOME, 200, -150);

        g.panelGoodJob = SlidePanel("PanelGoodJob", ui);
        // labelMoney has two slots: the Good Job label here and the shop's money label further
        // down.
        g.labelMoney = new UILabel[2];
        g.labelMoney[0] = Label("GoodJobMoney", g.panelGoodJob.gameObject, "", 0, 200);
        Button("GoodJobNext", g.panelGoodJob.gameObject, () => ManagerGame.Instance.ClickGoodjobNext(), 0, 50);
        Button("GoodJobRetry", g.panelGoodJob.gameObject, () => ManagerGame.Instance.ClickGoodJobRetry(), 0, -50);
        Button("GoodJobShop", g.panelGoodJob.gameObject, () => ManagerGame.Instance.showShop(), 0, -150);

        g.panelUnityAds = SlidePanel("PanelVideo", ui);
        Button("VideoYes", g.panelUnityAds.gameObject, () => UnityAdsManager.AskVideo(UnityAdsManager.askFor.Continue), -150, 0);
        Button("VideoNo", g.panelUnityAds.gameObject, () => ManagerGame.Instance.closeUnityAds(), 150, 0);

        g.panelEndGame = SlidePanel("PanelEndGame", ui);
        ClickButton("EndGameHome", g.panelEndGame.gameObject, EnumClickType.HOME, 0, -100);

        // Ask4Rate returns the object; ManagerGame takes its UIPanel.
        g.dialogAsk4Rate = Ask4Rate(ui).GetComponent<UIPanel>();

        // The play shop fades like the menu's but is also made inactive, so it starts both off and
        // at alpha 0; its fade runs from 0 over 0.3 seconds.
        GameObject shop = Hidden(FadePanel("PanelShop", ui, false));
        shop.GetComponent<TweenAlpha>().from = 0;
        shop.GetComponent<TweenAlpha>().duration = 0.3f;
        g.panelShop = shop.GetComponent<UIPanel>();
        g.labelMoney[1] = Label("ShopMoney", shop, "", 560, 320);
        Button("ShopClose", shop, () => ManagerGame.Instance.hideShop(), -560, 300);
        // Counts and buy buttons repeat ShopItem's x positions -450, -150, 150 and 450, built
        // inline since ManagerGame takes the labels directly.
        g.labelShopBomb = Label("ShopBombCount", shop, "", -450, 80);
        g.labelShopCandy = Label("ShopCandyCount", shop, "", -150, 80);
        g.labelShopDisco = Label("ShopDiscoCount", shop, "", 150, 80);
        g.labelShopChewingGum = Label("ShopGumCount", shop, "", 450, 80);
        g.labelBombPrice = Label("ShopBombPrice", ClickButton("BuyBomb", shop, EnumClickType.BUY_BOMB, -450, 0), "");
        g.labelCandyPrice = Label("ShopCandyPrice", ClickButton("BuyCandy", shop, EnumClickType.BUY_CANDY, -150, 0), "");
        g.labelDiscoPrice = Label("ShopDiscoPrice", ClickButton("BuyDisco", shop, EnumClickType.BUY_DISCO, 150, 0), "");
        g.labelGumPrice = Label("ShopGumPrice", ClickButton("BuyGum", shop, EnumClickType.BUY_GUM, 450, 0), "");
        // The shop's ad banner starts hidden at the banner's menu position, y = -330.
        g.AdsBannerShop = Hidden(Make("AdsBannerShop", ui, new Vector3(0, -330, 0), typeof(UISprite)));
    }

    // A classroom: the floor "Sol" at y = 0, desks with their tops at y = 1 under the squares, decor on the sides.
    static GameObject Room(string name, string furniture, string furnitureTag)
    {
        GameObject room = Make(name, null);
        // Sol is 0.2 thick centred at y = -0.1, so its top is at 0.
        Box("Sol", room, new Vector3(8, -0.1f, 0), new Vector3(80, 0.2f, 60));
        // The furniture is 1 high centred at y = 0.5, top at 1, spanning x from 3 to 21 and z from
        // -7 to 7.
        Box(furniture, room, new Vector3(12, 0.5f, 0), new Vector3(18, 1, 14), furnitureTag);
        // The blackboard alone among the room boxes gets a renderer, plus BlackboardText.
        Box("Blackboard", room, new Vector3(26, 4, 0), new Vector3(0.5f, 4, 12), "blackboard").AddComponent<MeshRenderer>().gameObject.AddComponent<BlackboardText>();
        Box("Books", room, new Vector3(12, 1, 11), new Vector3(6, 2, 1), "book");
        Box("Bin", room, new Vector3(2, 0.5f, -11), new Vector3(1, 1, 1), "garbage");
        Box("Cupboard", room, new Vector3(14, 1.5f, -11), new Vector3(4, 3, 1), "bois");
        // The whole room, decor included, is marked as one prefab.
        return Prefab(room);
    }

    static GameObject Model(string name)
    {
        // Each model is an empty object with a renderer, marked as a prefab.
        return Prefab(Make(name, null, typeof(MeshRenderer)));
    }

    // One block character: Square (box) and Triangle (mesh) shapes, turned by TweenRotation.
    static GameObject Block(string name, GameObject parent, Vector3 pos)
    {
        // The root holds the Rigidbody and a sphere collider; Square is a 1 × 2 × 1 box child and
        // Triangle a hidden mesh child.
        GameObject go = Make(name, parent, pos, typeof(Rigidbody), typeof(SphereCollider), typeof(canScriptCS));
        canScriptCS c = go.GetComponent<canScriptCS>();
        c.Square = Make("Square", go, typeof(BoxCollider), typeof(Animation));
        c.Square.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        c.Triangle = Hidden(Make("Triangle", go, typeof(MeshCollider), typeof(Animation)));
        c.animSquare = c.Square.GetComponent<Animation>();
        c.animTriangle = c.Triangle.GetComponent<Animation>();
        // The exclamation mark starts hidden, 1.5 units above the block's origin.
        c.exclamation = Hidden(Make("Exclamation", go, new Vector3(0, 1.5f, 0), typeof(MeshRenderer)));
        // One full swing: 0 at the start, 1 at 0.25, -1 at 0.75, back to 0 at 1.
        c.GiggleCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.25f, 1), new Keyframe(0.75f, -1), new Keyframe(1, 0));
        c.ice = new PhysicMaterial("ice");
        c.wood = new PhysicMaterial("wood");
        // The rotation tween runs y from 90 to 270, half a turn, with x held at 90.
        TweenRotation r = Tween<TweenRotation>(go);
        r.from = new Vector3(90, 90, 0);
        r.to = new Vector3(90, 270, 0);
        Tween<TweenScale>(go);
        return go;
    }

    static GameObject BallPrefab()
    {
        GameObject go = Make("BubbleBlast", null, typeof(Rigidbody), typeof(AudioSource), typeof(SphereCollider), typeof(Ball));
        go.tag = "bubble";
        Ball b = go.GetComponent<Ball>();
        b.normal = Make("normal", go, typeof(MeshRenderer));
        b.bomb = Hidden(Make("bomb", go, typeof(MeshRenderer)));
        b.disco = Hidden(Make("disco", go, typeof(MeshRenderer)));
        b.candy = Hidden(Make("candy", go, typeof(MeshRenderer)));
        b.chewing = Hidden(Make("chewing", go, typeof(MeshRenderer)));
        // The ball starts with the normal look; the four other looks are hidden children.
        b.ball = b.normal;
        b.forceObject = Prefab(Make("BombForce", null));
        b.explosionEffect = Prefab(Make("BombExplosion", null, typeof(increaseSizeCS)));
        // Both the force object and the explosion effect are top-level prefabs, the effect with
        // size 1.
        b.explosionEffect.GetComponent<increaseSizeCS>().size = 1;
        b.bomb2square = "achievement_bomb_2";
        b.bomb3square = "achievement_bomb_3";
        b.gum2square = "achievement_gum_2";
        b.gum3square = "achievement_gum_3";
        b.sniper = "achievement_sniper";
        return Prefab(go);
    }

    // ---------------------------------------------------------------- the earlier mini-game

    static void BuildTitle()
    {
        Persistent();
        MainCamera(new Vector3(0, 1, -10), Vector3.zero);
        Make("TitleScreen", null, typeof(titleScreen)).GetComponent<titleScreen>().levelId = 4; // "menu"
    }

    static void BuildMiniMenu()
    {
        Persistent();
        // mainMenu sits on the main camera itself.
        mainMenu m = MainCamera(new Vector3(0, 1, -10), Vector3.zero, typeof(mainMenu)).GetComponent<mainMenu>();
        m.moreUrl = "https://example.com/more-games";
        Vector3 size = new Vector3(3, 1, 1);
        // Four 3 × 1 boxes lie around the centre: play and credits stacked, review and more to the
        // left and right below.
        Box("play", null, new Vector3(0, 3, 0), size);
        Box("credits", null, new Vector3(0, 1, 0), size);
        Box("review", null, new Vector3(-4, -1, 0), size);
        Box("more", null, new Vector3(4, -1, 0), size);
        Box("backCredits", null, new Vector3(30.5f, 1, 0), size); // in front of mainMenu.creditslocation
    }

    static void BuildLevelSelection()
    {
        Persistent();
        MainCamera(new Vector3(0, 1, -10), Vector3.zero, typeof(levelSelection));
        // Two 3 × 3 boxes, can at x = -3 and target at x = 3.
        Box("can", null, new Vector3(-3, 1, 0), new Vector3(3, 3, 1));
        Box("target", null, new Vector3(3, 1, 0), new Vector3(3, 3, 1));
    }

    static void BuildMiniPlay(string kind)
    {
        Persistent();
        MainCamera(new Vector3(0, 1, -10), Vector3.zero);
        pauseControl pc = Make("PauseControl", null, typeof(pauseControl)).GetComponent<pauseControl>();
        // The pause box sits at the top right with a renderer, which becomes pauseUIObject.
        GameObject pause = Box("pause", null, new Vector3(8, 4.5f, 0), new Vector3(1.5f, 1.5f, 1));
        pause.AddComponent<MeshRenderer>();
        pc.pauseUIObject = pause.GetComponent<Renderer>();
        GameObject menu = Make("PauseMenu", null, new Vector3(0, 1, -5));
        // home, resume and restart sit at x = -2, 0 and 2 inside PauseMenu, and the whole menu, at
        // z = -5 in front of the play area, becomes the pause prefab.
        foreach (string n in new[] { "home", "resume", "restart" })
            Box(n, menu, new Vector3(n == "home" ? -2 : n == "resume" ? 0 : 2, 0, 0), new Vector3(1.5f, 1, 0.5f));
        pc.pausePrefab = Prefab(menu);
        pc.gameLostPrefab = Prefab(Make("GameLost", null));

        // Sol is 0.2 thick at y = -3.1, so its top is at -3.
        Box("Sol", null, new Vector3(0, -3.1f, 10), new Vector3(60, 0.2f, 40));
        for (int i = 1; i <= 3; i++)
            Block(kind + " " + i, null, new Vector3(-4 + 4 * i, -2, 8)).GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        // The explosive can takes the x = -4 slot, one step left of the first block.
        GameObject can = Box("explosiveCan", null, new Vector3(-4, -2, 8), new Vector3(1, 2, 1));
        explosiveCanScriptCS ex = can.AddComponent<explosiveCanScriptCS>();
        can.AddComponent<MeshRenderer>();
        ex.explosionMaterial = new Material();
        ex.forceObject = Prefab(Make("Force", null, typeof(MeshRenderer), typeof(translateYCS)));
        ex.explosionEffect = Prefab(Make("Explosion", null, typeof(MeshRenderer), typeof(increaseSizeCS)));
        ex.explosionEffect.GetComponent<increaseSizeCS>().size = 1;
        // the thrown ball (shrinks as it goes along x) and a bullet (one unit along x a frame)
        Make("Ball", null, new Vector3(0, 0, 8), typeof(SphereCollider), typeof(Rigidbody), typeof(ballSizeDecreaseCS)).GetComponent<Rigidbody>().velocity = new Vector3(30, 0, 0);
        // The bullet starts at (-12, 3, 8), left of the blocks.
        Make("Bullet", null, new Vector3(-12, 3, 8), typeof(MeshRenderer), typeof(bullet));
    }
}
