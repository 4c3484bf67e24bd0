/*
 * Drives the main menu scene: it switches between the home, shop, mode, levels, settings and quit
 * panels with NGUI alpha tweens, fills the level grid from progress stored in ManagerVars, sells
 * bonus items for coins, and opens the game-services and rating dialogs. showPanel records the
 * target in currentPanel and fades every panel in or out, and back, triggered by the Escape key,
 * reads currentPanel to choose the previous screen. Start builds the level grid once, and later
 * updateLevels calls only reconfigure those existing children. The static Instance is set in
 * Awake, so other scripts can use it once this object has awakened. Sign-in events are subscribed
 * in Start and removed in OnDestroy.
 */
using AndroidPlugin;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ManagerMenu : MonoBehaviour
{
#pragma warning disable 0649

    public GameObject panelHome;
    public GameObject panelShop;
    public GameObject panelMode;
    public GameObject panelLevels;
    public GameObject panelSettings;
    public GameObject panelQuit;
    /// <summary>
    /// Holds the panel last passed to showPanel, or set directly in Start; back compares against it
    /// to decide where Escape leads.
    /// </summary>
    GameObject currentPanel;

    static ManagerMenu instance = null;

    public UILabel levelsLabelMode,
        levelsLabelCurrentPack,
        labelMoney,
        labelShopBomb,
        labelShopCandy,
        labelShopChewingGum,
        labelShopDisco,
        labelAbout,
        labelGumPrice,
        labelDiscoPrice,
        labelCandyPrice,
        labelBombPrice;

    public GameObject
        levelsArrowRight,
        levelsArrowLeft,
        btnBack,
        gridLevels,
        prefabLevel,
        coinDisplay,
        logo;

    public UISprite
        settingsSound,
        settingsMusic;

    public GameObject dialogAbout;

    /// <summary>
    /// When true, leaving the shop with back returns to the mode panel instead of home; back resets
    /// it to false once it has been used.
    /// </summary>
    public bool fromMode;
    public GameObject dialogPlayGames;
    public GameObject dialogAsk4Rate;
    public UIButton btnConnect,
                    btnAchievements,
                    btnLeaderboards;

    public ShopButton btnBomb,
        btnCandy,
        btnDisco,
        btnChewing;

    /// <summary>
    /// Scaled from 1 down to 0 by playAlphaLevels whenever the displayed pack changes.
    /// </summary>
    public GameObject panelAlphaLevels;

    //-----------------------

    [achievment]
    public string a_MoreGames, a_share, a_newsletter, a_facebook;

    //-----------------------

    public bool IsAnimated;

    /// <summary>
    /// Colliders switched off while the game-services or rating dialog is open, so taps do not
    /// reach the menu behind; back re-enables them when it closes either dialog.
    /// </summary>
    public Collider[] toDisable_Gameservices;
    public GameObject AndroidLayout;
    public GameObject AmazonLayout;
    /// <summary>
    /// Turned on when a non-home panel finishes fading in, and turned off again by Start and
    /// showHome.
    /// </summary>
    public GameObject banner_ad;

    /// <summary>
    /// Fades each of the six panels, in for the one equal to panel and out for the rest. IsAnimated
    /// stays true until a tween's finish callback calls endAnim. A panel outside the six is still
    /// stored in currentPanel, but then all six are faded out.
    /// </summary>
    public void showPanel(GameObject panel)
    {
        IsAnimated = true;
        currentPanel = panel;
        fadePanel(panelHome, panel.Equals(panelHome));
        fadePanel(panelShop, panel.Equals(panelShop));
        fadePanel(panelMode, panel.Equals(panelMode));
        fadePanel(panelLevels, panel.Equals(panelLevels));
        fadePanel(panelSettings, panel.Equals(panelSettings));
        fadePanel(panelQuit, panel.Equals(panelQuit));
    }

    public void endAnim()
    {
        IsAnimated = false;
    }

    /// <summary>
    /// Activates the panel first so its child TweenAlpha components can run, then restarts each
    /// one. Showing fades from 0 to 1 after a 1-second delay; hiding fades from 1 to 0 at once. The
    /// panel stays active after fading out.
    /// </summary>
    public void fadePanel(GameObject panel, bool show)
    {
        panel.gameObject.SetActive(true);
        TweenAlpha[] _ts = panel.GetComponentsInChildren<TweenAlpha>();
        foreach (TweenAlpha t in _ts)
        {
            // Disabled before its settings change; Play(true) enables it again when a fade is
            // restarted.
            t.enabled = false;
            if (show)
            {
                // Clearing the callbacks keeps endAnim, and the banner callback, from piling up on
                // every visit to the panel.
                t.onFinished.Clear();
                t.AddOnFinished(() => endAnim());
                t.from = 0;
                t.to = 1;
                t.delay = 1;
                t.ResetToBeginning();
                t.Play(true);
                // The banner is shown only after a non-home panel has finished appearing; showHome
                // hides it again.
                if (panel != panelHome)
                {
                    t.AddOnFinished(() =>
                    {
                        PluginScript.Instance.showPub(0, 0, 0);
                        banner_ad.SetActive(true);
                    }); 
                }
            }
            else
            {
                // Only panels whose UIPanel alpha is above 0 are faded out, so panels that are
                // already invisible do not flash from 1 to 0.
                if (panel.GetComponent<UIPanel>().alpha > 0)
                {
                    t.onFinished.Clear();
                    t.AddOnFinished(() => endAnim());
                    t.from = 1;
                    t.to = 0;
                    t.delay = 0;
                    t.ResetToBeginning();
                    t.Play(true);
                }
            }
        }
    }

    /// <summary>
    /// Fades the back button in (0 to 1) or out (1 to 0) over 1 second after a 1-second delay. The
    /// object is made active either way; only showHome deactivates it.
    /// </summary>
    public void showButtonBack(bool show)
    {
        btnBack.gameObject.SetActive(true);
        TweenAlpha _t = btnBack.GetComponentInChildren<TweenAlpha>();
        _t.from = show ? 0 : 1;
        _t.to = show ? 1 : 0;
        _t.duration = 1;
        _t.delay = 1;
        _t.ResetToBeginning();
        _t.Play(true);
    }

    public static ManagerMenu Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Runs before Start on objects loaded with the scene, so their Start methods can already use
    /// Instance.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

    // The sign-in events outlive the menu: a left menu must not be refreshed.
    void OnDestroy()
    {
        CollectionEventManager.eventGameServices_onSignInSucceeded -= refreshDialogPlayGames;
        CollectionEventManager.eventGameServices_onSignInCanceled -= refreshDialogPlayGames;
        CollectionEventManager.eventGameServices_onSignInFailed -= refreshDialogPlayGames;
    }

    /// <summary>
    /// Hides the banner, slot 0 and the coin display, fills the money label, builds and fills the
    /// level grid and shop labels, and opens the shop directly when ManagerVars.goToShop was set
    /// before this scene loaded.
    /// </summary>
    void Start()
    {
        if (!Core.IsAmazon())
        {
            PluginScript.Instance.showPromo();
        }
        AndroidPlugin.Adskit.UseHeader = true;
        // Seeds UnityEngine.Random with the tick count, so random values differ between launches.
        UnityEngine.Random.seed = System.Environment.TickCount;

        // Instance was set to this object in Awake, so this is this object's own banner.
        Instance.banner_ad.SetActive(false);
        PluginScript.Instance.hidePub(0);
        coinDisplay.gameObject.SetActive(false);
        currentPanel = panelHome;
        updateLabelMoney();

        // createLevels must run before any updateLevels call, because updateLevels reads the
        // grid's children by index.
        createLevels();
        updateItemsShop();

        // Opens the shop instead of home; the home panel is deactivated outright rather than
        // faded. The flag is cleared so the next menu load starts at home.
        if (ManagerVars.Instance.goToShop)
        {
            showButtonBack(true);
            showLogo(false);
            coinDisplay.gameObject.SetActive(true);
            panelHome.gameObject.SetActive(false);
            fadePanel(panelShop, true);
            PluginScript.Instance.hidePub(0);
            ManagerVars.Instance.goToShop = false;
            currentPanel = panelShop;
        }

        SoundManager.Instance.stopMusic(0);
        SoundManager.Instance.playMusic(SoundType.MUSIC_MENU, 0.15f, 0);

        // Restores normal time, because the WaitForSeconds delays and Time.deltaTime steps in this
        // class depend on the time scale.
        Time.timeScale = 1;

        // Each sign-in outcome refreshes the game-services buttons; the matching removals are in
        // OnDestroy.
        CollectionEventManager.eventGameServices_onSignInSucceeded += refreshDialogPlayGames;
        CollectionEventManager.eventGameServices_onSignInCanceled += refreshDialogPlayGames;
        CollectionEventManager.eventGameServices_onSignInFailed += refreshDialogPlayGames;

        // Sign-in is attempted automatically only while firstLoginPref is true, and the flag is
        // cleared only when Core.IsAmazon() is false.
        if (ManagerVars.Instance.firstLoginPref.val == true)
        {
            if (!Core.IsAmazon())
            {
                ManagerVars.Instance.firstLoginPref.val = false;
                GameServices.signIn();
            }
        }
        
        AndroidLayout.SetActive(!Core.IsAmazon());
        AmazonLayout.SetActive(Core.IsAmazon());
        // Called once here so the buttons match the current sign-in state before any sign-in event
        // fires.
        refreshDialogPlayGames();

        // alreadyAsked limits this check to once per ManagerVars lifetime. askHome counts the
        // checks, and the dialog appears when the count has reached 9, after which the count
        // restarts at 0. Example: starting from 0, counts 0 to 8 only increment, so the dialog
        // opens on the tenth check.
        if (ManagerVars.Instance.showAsk4Rate.val && !ManagerVars.Instance.alreadyAsked)
        {
            if (ManagerVars.Instance.askHome.val >= 9)
            {
                ShowAsk4Rate();
                ManagerVars.Instance.askHome.val = 0;
            }
            else
            {
                ManagerVars.Instance.askHome.val++;
            }
            ManagerVars.Instance.alreadyAsked = true;
        }
    }

    /// <summary>
    /// Unity also reports the Android back button as Escape; the key plays a click and steps back
    /// one screen.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SoundManager.Instance.playSound(SoundType.MENU_CLICK, 0.2f);
            back();
        }
    }

    /// <summary>
    /// Mode, levels and quit return home. Settings returns home unless the About dialog is open, in
    /// which case it only closes the dialog. The shop returns to mode when fromMode is set. On
    /// home, an open dialog is closed first; otherwise Escape opens the quit panel.
    /// </summary>
    public void back()
    {
        if (currentPanel.Equals(panelMode))
        {
            showHome();
        }
        else if (currentPanel.Equals(panelLevels))
        {
            showHome();
        }
        else if (currentPanel.Equals(panelShop))
        {
            if (fromMode)
            {
                showMode();
                fromMode = false;
            }
            else
            {
                showHome();
            }
        }
        else if (currentPanel.Equals(panelSettings))
        {
            if (dialogAbout.activeSelf)
            {
                NGUITools.SetActive(dialogAbout, false);
            }
            else
            {
                showHome();
            }
        }
        else if (currentPanel.Equals(panelHome))
        {
            // The colliders that were switched off when the dialog opened are re-enabled, so the
            // home buttons respond again.
            if (dialogPlayGames.gameObject.activeSelf)
            {
                NGUITools.SetActive(dialogPlayGames, false);
                foreach (Collider v in toDisable_Gameservices)
                {
                    v.enabled = true;
                }
            }
            else if (dialogAsk4Rate.gameObject.activeSelf)
            {
                NGUITools.SetActive(dialogAsk4Rate, false);
                foreach (Collider v in toDisable_Gameservices)
                {
                    v.enabled = true;
                }
            }
            else
            {
                showQuit();
            }
        }
        else if (currentPanel.Equals(panelQuit))
        {
            showHome();
        }
    }

    // ----------------------------------------

    public void showQuit()
    {
        showLogo(false);
        showPanel(panelQuit);
    }

    /// <summary>
    /// Unlike the levels and settings panels, the mode panel fades the coin display in alongside
    /// the back button.
    /// </summary>
    public void showMode()
    {
        showLogo(false);
        fadePanel(coinDisplay, true);
        showPanel(panelMode);
        showButtonBack(true);
    }

    /// <summary>
    /// Fills the About label from the res_about_content key of TextManager.translate.
    /// </summary>
    public void setAbout()
    {
        labelAbout.text = TextManager.translate["res_about_content"];
    }

    /// <summary>
    /// Instantiates LEVEL_PER_PACK level buttons under the grid, once per menu load. updateLevels
    /// reaches them with GetChild(i), so they must be the grid's first children.
    /// </summary>
    private void createLevels()
    {
        for (int i = 0; i < ManagerVars.Instance.LEVEL_PER_PACK; i++)
        {
            GameObject _go = Instantiate(prefabLevel);
            _go.transform.parent = gridLevels.transform;
            // Setting transform.parent keeps the world scale, so the local scale is reset to 1 to
            // match the grid.
            _go.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    /// <summary>
    /// Clears the four per-item infinite flags before showing the shop; the hasInfinit methods
    /// still return true when all_buyed is set.
    /// </summary>
    public void showShop()
    {
        ManagerVars.Instance.infinite_bomb.val = false;
        ManagerVars.Instance.infinite_candy.val = false;
        ManagerVars.Instance.infinite_disco.val = false;
        ManagerVars.Instance.infinite_gum.val = false;
        showButtonBack(true);
        showLogo(false);
        fadePanel(coinDisplay, true);
        showPanel(panelShop);
        updateItemsShop();
    }

    public void showLevels()
    {
        showLogo(false);
        // Opens on the furthest pack reached in the current mode (progress / 1000), not on the
        // last pack viewed.
        ManagerVars.Instance.currentPack = ManagerVars.Instance.gameMode == EnumGameMode.CLASSIC ? ManagerVars.Instance.getMaxPackClassic() : ManagerVars.Instance.getMaxPackKnockdown();
        coinDisplay.gameObject.SetActive(false);
        showPanel(panelLevels);
        showButtonBack(true);
        levelsLabelMode.text = TextManager.translate["select_level"];
        updateLevels();
    }

    /// <summary>
    /// Hides the back button at once instead of fading it, and turns off the banner and slot 0.
    /// </summary>
    public void showHome()
    {
        showLogo(true);
        coinDisplay.gameObject.SetActive(false);
        showPanel(panelHome);
        btnBack.gameObject.SetActive(false);
        Instance.banner_ad.SetActive(false);
        PluginScript.Instance.hidePub(0);
    }

    /// <summary>
    /// The settingsMusic and settingsSound sprites are enabled while their setting is off, the same
    /// rule that toggleSound and toggleMusic keep.
    /// </summary>
    public void showSettings()
    {
        showLogo(false);
        coinDisplay.gameObject.SetActive(false);
        showPanel(panelSettings);

        settingsMusic.enabled = !ManagerVars.Instance.music.val;
        settingsSound.enabled = !ManagerVars.Instance.sound.val;

        showButtonBack(true);
    }

    // ----------------------------------------

    public void levelsMove(int _step)
    {
        // The pack changes at once, while fadeLevels redraws the grid 0.5 s later as
        // playAlphaLevels shrinks it. The range is kept only by updateLevels hiding the left arrow
        // on pack 0 and the right arrow on the last pack.
        ManagerVars.Instance.currentPack += _step;
        Instance.playAlphaLevels();
        StartCoroutine("fadeLevels");
    }

    /// <summary>
    /// Returns early when the logo is already at the target alpha, so repeated calls do not restart
    /// the fade. Fading in waits 1 second; fading out starts at once.
    /// </summary>
    public void showLogo(bool show)
    {
        if (show && logo.GetComponent<UITexture>().alpha == 1) return;
        if (!show && logo.GetComponent<UITexture>().alpha == 0) return;
        TweenAlpha _t = logo.GetComponent<TweenAlpha>();
        _t.from = show ? 0 : 1;
        _t.to = show ? 1 : 0;
        _t.delay = show ? 1 : 0;
        _t.ResetToBeginning();
        _t.PlayForward();
    }

    /// <summary>
    /// Waits 0.5 s of scaled time before redrawing, so the new pack appears after the shrink from
    /// playAlphaLevels has begun.
    /// </summary>
    IEnumerator fadeLevels()
    {
        yield return new WaitForSeconds(0.5f);
        updateLevels();
    }

    /// <summary>
    /// A pack beyond the furthest reached shows every level with false, false. Otherwise, in
    /// CLASSIC or KNOCKDOWN, setLevel gets i &lt;= max as its second argument and i == max as its
    /// third. Example: a max of 3 gives true for indices 0 to 3 and marks index 3. Packs before the
    /// furthest get LEVEL_PER_PACK as the max, so every index is true and none is marked.
    /// </summary>
    public void updateLevels()
    {
        // The pack number shown is 1-based: currentPack 0 replaces %1s with 1.
        levelsLabelCurrentPack.text = TextManager.translate["res_pack"].Replace("%1s", "" + (ManagerVars.Instance.currentPack + 1));

        if (ManagerVars.Instance.currentPack > (ManagerVars.Instance.gameMode == EnumGameMode.CLASSIC ? ManagerVars.Instance.getMaxPackClassic() : ManagerVars.Instance.getMaxPackKnockdown()))
        {
            for (int i = 0; i < ManagerVars.Instance.LEVEL_PER_PACK; i++)
            {
                gridLevels.transform.GetChild(i).GetComponent<Level>().setLevel(i, false, false);
            }
        }
        else
        {
            for (int i = 0; i < ManagerVars.Instance.LEVEL_PER_PACK; i++)
            {
                if (ManagerVars.Instance.gameMode == EnumGameMode.CLASSIC)
                {
                    gridLevels.transform.GetChild(i).GetComponent<Level>().setLevel(i, i <= ManagerVars.Instance.getMaxLevelClassic(), i == ManagerVars.Instance.getMaxLevelClassic());
                }
                else if (ManagerVars.Instance.gameMode == EnumGameMode.KNOCKDOWN)
                {
                    gridLevels.transform.GetChild(i).GetComponent<Level>().setLevel(i, i <= ManagerVars.Instance.getMaxLevelKnockdown(), i == ManagerVars.Instance.getMaxLevelKnockdown());
                }
            }
            // Repositions only in the reached-pack branch; the all-locked branch leaves the grid
            // layout as it is.
            gridLevels.GetComponent<UIGrid>().Reposition();
        }

        if (ManagerVars.Instance.currentPack == 0)
        {
            levelsArrowLeft.SetActive(false);
        }
        else
        {
            levelsArrowLeft.SetActive(true);
        }

        // The right arrow disappears only on the last pack, PACKS_COUNT - 1, whether or not that
        // pack has been reached.
        if (ManagerVars.Instance.currentPack == ManagerVars.Instance.PACKS_COUNT - 1)
        {
            levelsArrowRight.SetActive(false);
        }
        else
        {
            levelsArrowRight.SetActive(true);
        }
    }

    /// <summary>
    /// Shrinks panelAlphaLevels from full size to zero, restarting from the beginning with no
    /// delay.
    /// </summary>
    public void playAlphaLevels()
    {
        TweenScale _t = panelAlphaLevels.GetComponent<TweenScale>();
        _t.from = new Vector3(1, 1, 1);
         _t.to = new Vector3(0, 0, 0);
        _t.delay = 0;
        _t.ResetToBeginning();
        _t.PlayForward();
    }

    // ----------------------------------------

    void updateLabelMoney()
    {
        labelMoney.text = "" + ManagerVars.Instance.getMoney();
    }

    /// <summary>
    /// Counts the label from currentMoney to targetMoney over about one second of scaled time after
    /// delay, once per frame; the frame rate changes only the number of steps. Lerp clamps _d, so
    /// the last frame shows exactly targetMoney. Example: from 100 to 50 at _d 0.51 gives 74.5,
    /// floored to 74.
    /// </summary>
    IEnumerator animAddMoney(int currentMoney, int targetMoney, UILabel label, float delay)
    {
        float _d = 0;
        float _current = currentMoney;

        yield return new WaitForSeconds(delay);

        while (_d < 1)
        {
            _d += Time.deltaTime / 1.0f;
            _current = Mathf.FloorToInt(Mathf.Lerp(currentMoney, targetMoney, _d));
            label.text = _current.ToString();
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Each case compares the balance with the item's current price, animates the label down,
    /// removes the coins, adds one item and sends a tracking event; with too few coins a translated
    /// popup appears instead. Prices grow with the owned count, so the item bought costs the
    /// pre-purchase price and the next one costs more.
    /// </summary>
    public void buy(EnumBallType item)
    {
        switch (item)
        {
            case EnumBallType.TYPE_BOMB:
                if (ManagerVars.Instance.getMoney() >= ManagerVars.Instance.BombPrice())
                {
                    SoundManager.Instance.playSound(SoundType.BUY);
                    // Start and end values are taken before removeMoney runs; the label reaches
                    // the new balance only through this animation.
                    StartCoroutine(animAddMoney(ManagerVars.Instance.getMoney(), ManagerVars.Instance.getMoney() - ManagerVars.Instance.BombPrice(), labelMoney, 0));
                    ManagerVars.Instance.removeMoney(ManagerVars.Instance.BombPrice());
                    ManagerVars.Instance.addBomb();
                    PluginScript.Instance.track("ShopMenu/Bomb");
                }
                else
                {
                    FishScroll.Popup(TextManager.translate["not_enough_money"]);
                }
                break;
            case EnumBallType.TYPE_CANDY:
                if (ManagerVars.Instance.getMoney() >= ManagerVars.Instance.CandyPrice())
                {
                    SoundManager.Instance.playSound(SoundType.BUY);
                    StartCoroutine(animAddMoney(ManagerVars.Instance.getMoney(), ManagerVars.Instance.getMoney() - ManagerVars.Instance.CandyPrice(), labelMoney, 0));
                    ManagerVars.Instance.removeMoney(ManagerVars.Instance.CandyPrice());
                    ManagerVars.Instance.addCandy();
                    PluginScript.Instance.track("ShopMenu/Candy");
                }
                else
                {
                    FishScroll.Popup(TextManager.translate["not_enough_money"]);
                }
                break;
            case EnumBallType.TYPE_DISCO:
                if (ManagerVars.Instance.getMoney() >= ManagerVars.Instance.DiscoPrice())
                {
                    SoundManager.Instance.playSound(SoundType.BUY);
                    StartCoroutine(animAddMoney(ManagerVars.Instance.getMoney(), ManagerVars.Instance.getMoney() - ManagerVars.Instance.DiscoPrice(), labelMoney, 0));
                    ManagerVars.Instance.removeMoney(ManagerVars.Instance.DiscoPrice());
                    ManagerVars.Instance.addDisco();
                    PluginScript.Instance.track("ShopMenu/Disco");
                }
                else
                {
                    FishScroll.Popup(TextManager.translate["not_enough_money"]);
                }
                break;
            case EnumBallType.TYPE_CHEWINGGUM:
                if (ManagerVars.Instance.getMoney() >= ManagerVars.Instance.GumPrice())
                {
                    SoundManager.Instance.playSound(SoundType.BUY);
                    StartCoroutine(animAddMoney(ManagerVars.Instance.getMoney(), ManagerVars.Instance.getMoney() - ManagerVars.Instance.GumPrice(), labelMoney, 0));
                    ManagerVars.Instance.removeMoney(ManagerVars.Instance.GumPrice());
                    ManagerVars.Instance.addChewingGum();
                    PluginScript.Instance.track("ShopMenu/Gum");
                }
                else
                {
                    FishScroll.Popup(TextManager.translate["not_enough_money"]);
                }
                break;
        }
        // Runs after every case, including a failed purchase or an item type without a case.
        updateItemsShop();
    }

    /// <summary>
    /// Shows ∞ for an item with an infinite purchase and otherwise its count; prices are shown with
    /// a leading minus sign as costs.
    /// </summary>
    public void updateItemsShop()
    {
        labelShopBomb.text = ManagerVars.Instance.hasInfinitBomb() ? "∞" : "" + ManagerVars.Instance.getNbBomb();
        labelShopCandy.text = ManagerVars.Instance.hasInfinitCandy() ? "∞" : "" + ManagerVars.Instance.getNbCandy();
        labelShopDisco.text = ManagerVars.Instance.hasInfinitDisco() ? "∞" : "" + ManagerVars.Instance.getNbDisco();
        labelShopChewingGum.text = ManagerVars.Instance.hasInfinitChewing() ? "∞" : "" + ManagerVars.Instance.getNbChewingGum();
        labelGumPrice.text = "-" + ManagerVars.Instance.GumPrice().ToString();
        labelDiscoPrice.text = "-" + ManagerVars.Instance.DiscoPrice().ToString();
        labelCandyPrice.text = "-" + ManagerVars.Instance.CandyPrice().ToString();
        labelBombPrice.text = "-" + ManagerVars.Instance.BombPrice().ToString();
    }

    /// <summary>
    /// Blocks the menu colliders before opening the dialog, then syncs its buttons with the sign-in
    /// state.
    /// </summary>
    public void showDialogPlayGames()
    {
        foreach (Collider v in toDisable_Gameservices)
        {
            v.enabled = false;
        }
        dialogPlayGames.gameObject.SetActive(true);
        refreshDialogPlayGames();
    }

    /// <summary>
    /// Blocks the same colliders as the game-services dialog, so back can re-enable them when it
    /// closes this one.
    /// </summary>
    public void ShowAsk4Rate()
    {
        foreach (Collider v in toDisable_Gameservices)
        {
            v.enabled = false;
        }
        dialogAsk4Rate.SetActive(true);
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so the icon is updated only while it is active
    /// in the scene. The two buttons follow PluginScript's sign-in state, while the icon and the
    /// connect label follow GameServices.
    /// </summary>
    public void refreshDialogPlayGames()
    {
        if (GameObject.Find("IconGameServices"))
        {
            GameObject.Find("IconGameServices").GetComponent<UISprite>().spriteName = GameServices.isSignedIn() ? "GooglePlayGame_On" : "GooglePlayGame_Off";
        }

        btnAchievements.isEnabled = PluginScript.Instance.isSignedIn();
        btnLeaderboards.isEnabled = PluginScript.Instance.isSignedIn();
        btnConnect.GetComponentInChildren<UILabel>().text = TextManager.translate[GameServices.isSignedIn() ? "res_google_disconnect" : "res_google_connect"];
    }

    #region Settings
    /// <summary>
    /// Flips and tracks the stored sound setting; the settings sprite is enabled when sound is now
    /// off.
    /// </summary>
    public void toggleSound()
    {
        ManagerVars.Instance.sound.val = !ManagerVars.Instance.sound.val;
        PluginScript.Instance.track("Settings/Sound/" + (ManagerVars.Instance.sound.val ? "On" : "Off"));
        settingsSound.enabled = !ManagerVars.Instance.sound.val;
    }

    /// <summary>
    /// Starts the menu music when music is turned on and stops it when turned off, then updates the
    /// settings sprite the same way as toggleSound.
    /// </summary>
    public void toggleMusic()
    {
        ManagerVars.Instance.music.val = !ManagerVars.Instance.music.val;
        if (ManagerVars.Instance.music.val)
        {
            PluginScript.Instance.track("Settings/Music/On");
            SoundManager.Instance.playMusic(SoundType.MUSIC_MENU, 0.15f, 0);
        }
        else
        {
            PluginScript.Instance.track("Settings/Music/Off");
            SoundManager.Instance.stopMusic(1);
        }
        settingsMusic.enabled = !ManagerVars.Instance.music.val;
    }
    #endregion

    /// <summary>
    /// Switches each ShopButton between coin purchase and the infinite display, using hasInfinit,
    /// which also counts the all-items purchase.
    /// </summary>
    public void refreshShop()
    {
        btnBomb.setButton(ManagerVars.Instance.hasInfinitBomb());
        btnCandy.setButton(ManagerVars.Instance.hasInfinitCandy());
        btnChewing.setButton(ManagerVars.Instance.hasInfinitChewing());
        btnDisco.setButton(ManagerVars.Instance.hasInfinitDisco());
    }
}
