// The menu jobs from SceneMenu as a player drives them, then their rules and error paths.
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    // A fresh world with these saved ints ("key=value"), the menu built and its first frame run.
    static ManagerMenu Open(params string[] prefs)
    {
        // Prefs are written before the scene is built, so the menu reads them as it starts. Each
        // entry must be key=value with an integer value, or Split or int.Parse throws.
        Engine.Reset();
        foreach (string p in prefs) PlayerPrefs.SetInt(p.Split('=')[0], int.Parse(p.Split('=')[1]));
        Host.Start("SceneMenu");
        Engine.Step();
        return ManagerMenu.Instance;
    }

    static bool Playing(SoundType t)
    {
        // Skips the first two sources of the list, the first being the music (see
        // MenuStartsOnHome). A source counts when it is playing a clip whose name equals the
        // enum's name.
        return SoundManager.Instance.listAudio.Skip(2).Any(a => a.isPlaying && a.clip.name == t.ToString());
    }

    [Fact]
    public void MenuStartsOnHome()
    {
        ManagerMenu m = Open("money=120");
        // Host.Look lists the active panels. The menu opens on the home panel alone, with the logo
        // fully shown and the back button, banner and rating dialog hidden.
        Assert.Contains("panels: PanelHome\n", Host.Look());
        Assert.Equal(1, m.logo.GetComponent<UITexture>().alpha);
        Assert.False(m.btnBack.activeSelf || m.banner_ad.activeSelf || m.dialogAsk4Rate.activeSelf);
        AudioSource music = SoundManager.Instance.listAudio[0];
        Assert.True(music.isPlaying && music.clip.name == "MUSIC_MENU" && music.volume == 0.15f);
        Assert.Equal("120", m.labelMoney.text);
        Assert.Equal(20, m.gridLevels.transform.childCount);
        // With no items, the counts read 0 and the prices show as negative coin amounts, from 50
        // for a bomb down to 20 for gum.
        Assert.Equal(new[] { "0", "0", "0", "0", "-50", "-40", "-30", "-20" }, new[] { m.labelShopBomb, m.labelShopCandy,
            m.labelShopDisco, m.labelShopChewingGum, m.labelBombPrice, m.labelCandyPrice, m.labelDiscoPrice, m.labelGumPrice }.Select(l => l.text));
        // With no login preference saved, the menu calls signIn, yet it shows the signed-out
        // state: a Sign in label, disabled achievement and leaderboard buttons, and the Off icon.
        Assert.Contains("signIn", PluginScript.Calls);
        Assert.False(ManagerVars.Instance.firstLoginPref.val);
        Assert.Equal("Sign in", m.btnConnect.GetComponentInChildren<UILabel>().text);
        Assert.False(m.btnAchievements.isEnabled || m.btnLeaderboards.isEnabled);
        Assert.Equal("GooglePlayGame_Off", GameObject.Find("IconGameServices").GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void SavedStateAndTheTenthVisitsRatingPrompt()
    {
        // askHome=9 makes this the tenth visit, so the rating prompt shows, the
        // toDisable_Gameservices components are disabled under it, and the count goes back to 0.
        // firstLoginPref=0 keeps the menu from calling signIn.
        ManagerMenu m = Open("askHome=9", "firstLoginPref=0");
        Assert.True(m.dialogAsk4Rate.activeSelf);
        Assert.All(m.toDisable_Gameservices, c => Assert.False(c.enabled));
        Assert.Equal(0, ManagerVars.Instance.askHome.val);
        Assert.DoesNotContain("signIn", PluginScript.Calls);
        // the session's next menu is not counted, nor is any once the prompt is off
        Engine.LoadScene("SceneMenu");
        Engine.Step();
        Assert.Equal(0, ManagerVars.Instance.askHome.val);
        // With showAsk4Rate off, the count is not raised: 9 stays 9 and no prompt shows.
        Open("askHome=9", "showAsk4Rate=0");
        Assert.Equal(9, ManagerVars.Instance.askHome.val);
        Assert.False(ManagerMenu.Instance.dialogAsk4Rate.activeSelf);
    }

    [Fact]
    public void NavigationThroughThePanels()
    {
        Open();
        Host.Tap("Play");
        // Each Wait of 2.1 s lets the panel change play out before the panels are read.
        Host.Wait(2.1f);
        Assert.Contains("panels: CoinDisplay, PanelMode\n", Host.Look());
        Host.Tap("Knockdown");
        Host.Wait(2.1f);
        Assert.Equal(EnumGameMode.KNOCKDOWN, ManagerVars.Instance.gameMode);
        Assert.Contains("panels: PanelLevels\n", Host.Look());
        // Escape steps back from the levels with a click sound; after the second Escape the quit
        // panel is up.
        Host.Key("Escape");
        Assert.True(Playing(SoundType.MENU_CLICK));
        Host.Key("Escape");
        Host.Wait(2.1f);
        Assert.Contains("panels: PanelQuit\n", Host.Look());
        // QuitNo returns to home; Quit and then QuitYes ask the engine to quit.
        Host.Tap("QuitNo");
        Host.Wait(2.1f);
        Assert.Contains("panels: PanelHome\n", Host.Look());
        Host.Tap("Quit");
        Host.Tap("QuitYes");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void BackClosesDialogsFirst()
    {
        ManagerMenu m = Open("askHome=9");
        // Escape closes the rating dialog first and enables the toDisable_Gameservices components
        // again.
        Host.Key("Escape");
        Assert.False(m.dialogAsk4Rate.activeSelf);
        Assert.All(m.toDisable_Gameservices, c => Assert.True(c.enabled));
        Host.Tap("Play");
        Host.Tap("ModeShop");
        // Back from the shop opened in the mode panel returns to that panel; Back from the home
        // shop returns to home.
        Host.Tap("Back");
        Host.Wait(2.1f);
        Assert.Contains("PanelMode\n", Host.Look());
        Host.Tap("Back");
        Host.Tap("Shop");
        Host.Tap("Back");
        Host.Wait(2.1f);
        Assert.Contains("panels: PanelHome\n", Host.Look());
        Host.Tap("Settings");
        Host.Tap("About");
        // Escape in About goes back to Settings and a second Escape goes home. With the Play Games
        // dialog open, Escape only closes the dialog.
        Host.Key("Escape");
        Host.Wait(2.1f);
        Assert.Contains("panels: PanelSettings\n", Host.Look());
        Host.Key("Escape");
        Host.Tap("PlayGames");
        Host.Key("Escape");
        Assert.False(m.dialogPlayGames.activeSelf);
        Assert.All(m.toDisable_Gameservices, c => Assert.True(c.enabled));
        Host.Wait(2.1f);
        Assert.Contains("panels: PanelHome\n", Host.Look());
    }

    [Fact]
    public void LevelsOpenAtProgressAndLoadOnTap()
    {
        ManagerMenu m = Open("progress_knockdown=2");
        Host.Tap("Play");
        Host.Tap("Knockdown");
        // progress_knockdown=2 opens pack 1 with slots 0 to 2 open, slot 2 marked current and
        // slots 3 onwards locked; neither arrow shows.
        Assert.Equal("Pack 1", m.levelsLabelCurrentPack.text);
        Level[] levels = m.gridLevels.GetComponentsInChildren<Level>();
        Assert.Equal(new[] { 3, 4, 5 }, Enumerable.Range(0, 6).Where(i => levels[i].locked.activeSelf).Take(3));
        Assert.Equal(new[] { 2 }, Enumerable.Range(0, 20).Where(i => levels[i].current.activeSelf));
        Assert.False(m.levelsArrowLeft.activeSelf || m.levelsArrowRight.activeSelf);
        // Tap numbers are 1-based, so level 5 is slot 4; it is locked, and only a sound plays.
        Host.Tap("Level", 5);
        Assert.True(Playing(SoundType.LEVEL_LOCKED));
        PluginScript.Calls.Clear();
        // Level 3 is slot 2, the current one. The ads are hidden, ScenePlay loads, and the start
        // is tracked as pack and level in four digits each, 0001-0003.
        Host.Tap("Level", 3);
        Host.Wait(0.5f);
        Assert.Equal(new[] { "hidePub 0", "hidePub 1" }, PluginScript.Calls.Take(2));
        Assert.Equal("ScenePlay", SceneManager.GetActiveScene().name);
        Assert.Contains("track StartLevel/0001-0003", PluginScript.Calls);
    }

    [Fact]
    public void EarlierPacksOpenLaterPacksLocked()
    {
        ManagerMenu m = Open("progress_classic=1005");
        // PACKS_COUNT is set after the menu starts but before the levels panel opens, which gives
        // three packs.
        ManagerVars.Instance.PACKS_COUNT = 3;
        Host.Tap("Play");
        Host.Tap("Classic");
        Level[] levels = m.gridLevels.GetComponentsInChildren<Level>();
        // progress_classic=1005 shows pack 2 with six slots open and slot 5 current. Earlier packs
        // are wholly open and later ones wholly locked, and there is no arrow past the first or
        // last pack.
        Assert.Equal("Pack 2", m.levelsLabelCurrentPack.text);
        Assert.Equal(6, levels.Count(l => !l.locked.activeSelf));
        Assert.True(levels[5].current.activeSelf && m.levelsArrowLeft.activeSelf && m.levelsArrowRight.activeSelf);
        Host.Tap("ArrowLeft");
        // Each arrow's slide is waited out for 0.6 s before the labels are read.
        Host.Wait(0.6f);
        Assert.Equal("Pack 1", m.levelsLabelCurrentPack.text);
        Assert.True(levels.All(l => !l.locked.activeSelf && !l.current.activeSelf) && !m.levelsArrowLeft.activeSelf);
        Host.Tap("ArrowRight");
        Host.Wait(0.6f);
        Host.Tap("ArrowRight");
        Host.Wait(0.6f);
        Assert.Equal("Pack 3", m.levelsLabelCurrentPack.text);
        Assert.True(levels.All(l => l.locked.activeSelf) && !m.levelsArrowRight.activeSelf);
    }

    [Fact]
    public void BuyTakesThePrice()
    {
        ManagerMenu m = Open("money=100");
        Host.Tap("Shop");
        Host.Tap("BuyBomb");
        // A bomb costs 50, taken at once from 100.
        Assert.Equal(50, ManagerVars.Instance.getMoney());
        Assert.Contains("track ShopMenu/Bomb", PluginScript.Calls);
        Assert.True(Playing(SoundType.BUY));
        Host.Wait(0.3f);
        // The money label counts down over about a second: after 0.3 s it is between the two
        // values, after 1.3 s it reads 50, and the next bomb costs 52.
        Assert.InRange(int.Parse(m.labelMoney.text), 51, 99);
        Host.Wait(1);
        Assert.Equal(new[] { "50", "1", "-52" }, new[] { m.labelMoney.text, m.labelShopBomb.text, m.labelBombPrice.text });
    }

    [Fact]
    public void RefusedWithoutCoinsPricesRiseAndInApp()
    {
        // The saved infinite flags show ∞ until the shop opens and clears them. That leaves the
        // ten bombs shown, with a price of 279.
        ManagerMenu m = Open("money=45", "bombs=10", "infinite_bomb=1", "infinite_gum=1");
        Assert.Equal("∞", m.labelShopBomb.text);
        Host.Tap("Shop");
        Assert.False(ManagerVars.Instance.infinite_bomb.val || ManagerVars.Instance.infinite_gum.val);
        Assert.Equal(new[] { "10", "-279" }, new[] { m.labelShopBomb.text, m.labelBombPrice.text });
        Host.Tap("BuyBomb");
        // The buy is refused: the FishText label says so, money and count are unchanged, and
        // nothing is tracked.
        Assert.Equal("Not enough coins!", Host.Find("FishText").GetComponent<UILabel>().text);
        Assert.Equal(new[] { "45", "10" }, new[] { m.labelMoney.text, m.labelShopBomb.text });
        Assert.DoesNotContain("track ShopMenu/Bomb", PluginScript.Calls);
        // the store stand-in leaves a tapped product unpaid; granted as the store's callback would
        Host.Tap("InAppGum");
        Assert.False(ManagerVars.Instance.infinite_gum.val);
        ManagerVars.Instance.setInAppBuyed("bbk_shop_chewing_buyes");
        // After the grant, the items must be updated and the shop refreshed before the labels show
        // it.
        m.updateItemsShop();
        m.refreshShop();
        Assert.Equal("∞", m.labelShopChewingGum.text);
        Assert.True(m.btnChewing.sprInfiniteBuy.activeSelf && !m.btnChewing.btnInApp.activeSelf && m.btnBomb.btnBuy.activeSelf);
        // the whole shop outlives the shop's clearing of the single flags
        ManagerVars.Instance.setInAppBuyed("bbk_shop_all_buyed");
        // Leaving and reopening the shop runs its clearing again.
        Host.Key("Escape");
        Host.Tap("Shop");
        Assert.True(new[] { m.labelShopBomb, m.labelShopCandy, m.labelShopDisco, m.labelShopChewingGum }.All(l => l.text == "∞"));
    }

    [Fact]
    public void OnlyAFinishedVideoGivesAnItem()
    {
        ManagerMenu m = Open();
        Host.Tap("Shop");
        Host.Tap("VideoCandy");
        // With no result set, the video counts as finished: one candy is given and its price rises
        // from 40 to 42.
        Assert.Equal(new[] { "1", "-42" }, new[] { m.labelShopCandy.text, m.labelCandyPrice.text });
        Assert.Equal("Bonus added!", Host.Find("FishText").GetComponent<UILabel>().text);
        Assert.Contains("track Video/Shop/Candy/Ok", PluginScript.Calls);
        // Skipped and Failed results give nothing, but each is tracked with its outcome.
        Advertisement.NextResult = ShowResult.Skipped;
        Host.Tap("VideoBomb");
        Advertisement.NextResult = ShowResult.Failed;
        Host.Tap("VideoGum");
        Assert.Equal(0, ManagerVars.Instance.getNbBomb() + ManagerVars.Instance.getNbChewingGum());
        Assert.Contains("track Video/Shop/Bomb/Skipped", PluginScript.Calls);
        Assert.Contains("track Video/Shop/Gum/Failed", PluginScript.Calls);
    }

    [Fact]
    public void SettingsToggleSoundAndMusic()
    {
        ManagerMenu m = Open("money=50");
        AudioSource music = SoundManager.Instance.listAudio[0];
        Host.Tap("Settings");
        // The sound and music sprites are enabled while the setting is off, so both start
        // disabled; tapping them writes 0 to both prefs.
        Assert.False(m.settingsSound.enabled || m.settingsMusic.enabled);
        Host.Tap("Sound");
        Host.Tap("Music");
        Assert.Equal(0, PlayerPrefs.GetInt("sound", 1) + PlayerPrefs.GetInt("music", 1));
        Assert.True(m.settingsSound.enabled && m.settingsMusic.enabled);
        // Music stops within 1.1 s of being turned off, yet it starts at once at volume 0.15 when
        // turned back on.
        Host.Wait(1.1f);
        Assert.False(music.isPlaying);
        Host.Tap("Music");
        Assert.True(music.isPlaying && music.volume == 0.15f && !m.settingsMusic.enabled);
        Host.Tap("About");
        Assert.StartsWith("Knock every block character", m.labelAbout.text);
        Host.Key("Escape");
        // Two Escapes lead from About back to home. Gum bought with the sound off plays nothing
        // from the third source on.
        Host.Key("Escape");
        Host.Tap("Shop");
        Host.Tap("BuyGum");
        Assert.Equal(1, ManagerVars.Instance.getNbChewingGum());
        Assert.All(SoundManager.Instance.listAudio.Skip(2), a => Assert.False(a.isPlaying));
    }

    [Fact]
    public void PlayGamesDialogSignedOut()
    {
        ManagerMenu m = Open("firstLoginPref=0");
        Host.Tap("PlayGames");
        Assert.True(m.dialogPlayGames.activeSelf);
        Assert.All(m.toDisable_Gameservices, c => Assert.False(c.enabled));
        Host.Tap("PlayGamesClose");
        Assert.All(m.toDisable_Gameservices, c => Assert.True(c.enabled));
        // a menu that was left keeps no hold on the sign-in events: the new one is refreshed
        Engine.LoadScene("SceneMenu");
        Engine.Step();
        m = ManagerMenu.Instance;
        Host.Tap("Settings");
        UILabel connect = m.btnConnect.GetComponentInChildren<UILabel>();
        // The label and button are given values the refresh must overwrite, so the checks show
        // that the new menu was refreshed.
        connect.text = "";
        m.btnAchievements.isEnabled = true;
        Host.Tap("Connect");
        Assert.Equal("Sign in", connect.text);
        Assert.False(m.btnAchievements.isEnabled);
    }

    [Fact]
    public void RateDialog()
    {
        ManagerMenu m = Open("askHome=9");
        Assert.StartsWith("Do you enjoy Classroom Knockdown? Please", m.dialogAsk4Rate.GetComponent<Ask4RateScript>().AskText.text);
        Assert.Contains("ShowAsk4RateHome", PluginScript.Calls);
        Host.Tap("RateYes");
        Assert.Contains("Ask4RateYes", PluginScript.Calls);
        Assert.True(m.dialogAsk4Rate.activeSelf && ManagerVars.Instance.showAsk4Rate.val);
        // After a yes, the dialog stays until Host.Away. It then closes and turns the prompt off,
        // and no close is tracked.
        Host.Away();
        Assert.False(m.dialogAsk4Rate.activeSelf || ManagerVars.Instance.showAsk4Rate.val);
        Assert.DoesNotContain("track Ask4Rate/Close", PluginScript.Calls);
        Assert.All(m.toDisable_Gameservices, c => Assert.True(c.enabled));

        m = Open("askHome=9");
        Host.Away();  // back without a yes: nothing changes
        Assert.True(m.dialogAsk4Rate.activeSelf);
        Host.Tap("RateClose");
        // Close hides the dialog but keeps showAsk4Rate true, tracks the close and plays the
        // click.
        Assert.False(m.dialogAsk4Rate.activeSelf || !ManagerVars.Instance.showAsk4Rate.val);
        Assert.Contains("track Ask4Rate/Close", PluginScript.Calls);
        Assert.True(Playing(SoundType.MENU_CLICK));
        Assert.All(m.toDisable_Gameservices, c => Assert.True(c.enabled));

        m = Open("askHome=9");
        // Never hides the dialog and turns the prompt off.
        Host.Tap("RateNever");
        Assert.False(m.dialogAsk4Rate.activeSelf || ManagerVars.Instance.showAsk4Rate.val);
        Assert.Contains("Ask4RateNo", PluginScript.Calls);
    }
}
