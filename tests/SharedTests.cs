// Shared pieces: saved state, sound, 3D sounds and their pool, UI pieces, the blackboard.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SharedTests
{
    /// <summary>
    /// The prefs path is set after the reset but before the menu starts, so saved state loads from
    /// that file. The sound manager is returned for the music and pool tests.
    /// </summary>
    static SoundManager Menu(string prefs = null)
    {
        Engine.Reset();
        if (prefs != null) Engine.PrefsFile = prefs;
        Host.Start("SceneMenu");
        Engine.Step();
        return SoundManager.Instance;
    }

    // True when an effect channel plays that clip.
    static bool Effect(string clip)
    {
        AudioSource[] all = SoundManager.Instance.listAudio;
        // Indexes 0 and 1 are the music channels, so only the channels from 2 on are searched.
        for (int i = 2; i < all.Length; i++)
            if (all[i].isPlaying && all[i].clip.name == clip) return true;
        return false;
    }

    [Fact]
    public void SavedStateLivesThroughSceneLoadsAndIntoASecondRun()
    {
        string file = Path.Combine(Path.GetTempPath(), "h9_game.prefs");
        // Deleting the file first makes the first run start from empty saved state.
        File.Delete(file);
        SoundManager sound = Menu(file);
        ManagerVars vars = ManagerVars.Instance;
        vars.addMoney(30);
        vars.addBomb(2);
        vars.setProgressKnockdown(0, 3);
        // This goes to Settings and taps Sound, turning sound off; the second run must read that
        // back as 0.
        Host.Tap("Settings");
        Engine.Run(2);
        Host.Tap("Sound");
        // SceneLoading hands over to ScenePlay within a second.
        Engine.LoadScene("SceneLoading");
        Engine.Run(1);
        Assert.Equal("ScenePlay", SceneManager.GetActiveScene().name);
        Engine.LoadScene("SceneMenu");
        Engine.Step();
        // After the scene loads there is still exactly one ManagerVars and one SoundManager, and
        // they are the first run's instances, so they live across loads and the menu makes no
        // duplicate.
        Assert.Same(vars, Assert.Single(UnityEngine.Object.FindObjectsOfType<ManagerVars>()));
        Assert.Same(sound, Assert.Single(UnityEngine.Object.FindObjectsOfType<SoundManager>()));

        // A second Menu on the same file stands for a new run. It must read back 30 money, 2
        // bombs, knockdown progress 3 and sound off.
        Menu(file);
        vars = ManagerVars.Instance;
        Assert.Equal("30", ManagerMenu.Instance.labelMoney.text);
        Assert.Equal(new[] { 2, 3, 0 }, new[] { vars.getNbBomb(), vars.progress_knockdown.val, vars.sound.val ? 1 : 0 });
        vars.money.val = 999;
        // After Synchronize the money reads 30 again, not the 999 written directly to the value.
        Cloud.I.Synchronize();
        Assert.Equal(30, vars.getMoney());
        // Resetting and deleting the file keeps this saved state out of other tests.
        Engine.Reset();
        File.Delete(file);
    }

    [Fact]
    public void PricesGrowWithTheCountAndProgressOnlyGrows()
    {
        Menu();
        ManagerVars v = ManagerVars.Instance;
        v.addBomb(10); v.addCandy(10); v.addDisco(10); v.addChewingGum(10);
        // Each price is read after adding 10 of that item.
        Assert.Equal(new[] { 279, 228, 171, 120 }, new[] { v.BombPrice(), v.CandyPrice(), v.DiscoPrice(), v.GumPrice() });
        v.bombs.val = 0;
        // Removing a bomb at 0 leaves 0. With infinite gum, removing one leaves the 10 in stock.
        // Both removals still count, so bonus_used reaches 2.
        v.removeBomb();
        v.infinite_gum.val = true;
        v.removeChewingGum();
        Assert.Equal(new[] { 0, 10, 2 }, new[] { v.getNbBomb(), v.getNbChewingGum(), v.bonus_used.val });
        v.addMoney(50);
        v.removeMoney(20);
        // trans follows the money: 50 added and 20 removed leave 30 in both.
        Assert.Equal(new[] { 30, 30 }, new[] { v.getMoney(), v.trans.val });

        v.setMode(EnumGameMode.KNOCKDOWN);
        v.setProgressKnockdown(0, 5);
        // Progress only grows: setting 3 after 5 keeps 5.
        v.setProgressKnockdown(0, 3);
        Assert.Equal(5, v.progress_knockdown.val);
        v.currentLevel = 5;
        // levelNext from level index 5 sets progress to 6.
        v.levelNext();
        Assert.Equal(6, v.progress_knockdown.val);
        v.currentLevel = 19;
        // Moving past level 19 wraps to pack 0, level 0, and progress stays at 6.
        v.levelNext(); // past the last level of the only pack
        Assert.Equal(new[] { 0, 0, 6 }, new[] { v.currentPack, v.currentLevel, v.progress_knockdown.val });
        v.progress_knockdown.val = 5003;
        // A knockdown value of 5003 reads as the cap of 20, and reading it also writes 20 back.
        Assert.Equal(new[] { 20, 20 }, new[] { v.getMaxLevelKnockdown(), v.progress_knockdown.val });
        v.progress_classic.val = 1004;
        // A classic value of 1004 gives the full 20 levels in pack 0. Pack 1 is the furthest pack,
        // with 4 levels open there.
        Assert.Equal(20, v.getMaxLevelClassic()); // pack 0, before the furthest pack
        v.currentPack = 1;
        Assert.Equal(new[] { 1, 4 }, new[] { v.getMaxPackClassic(), v.getMaxLevelClassic() });
    }

    [Fact]
    public void MusicFadesCrossfadesAndEffectChannels()
    {
        SoundManager s = Menu();
        AudioSource a = s.listAudio[0], b = s.listAudio[1];
        // A 1 s fade-in starts from volume 0, is near half at 0.5 s and is full by 1.1 s.
        s.playMusic(SoundType.MUSIC_INGAME, 1, 1);
        Assert.Equal(0f, a.volume);
        Engine.Run(0.5f);
        Assert.InRange(a.volume, 0.4f, 0.6f);
        Engine.Run(0.6f);
        Assert.Equal(1f, a.volume);
        for (int i = 0; i < 2; i++) // a fade-out, every time
        {
            s.stopMusic(1);
            Engine.Run(0.5f);
            Assert.True(a.isPlaying && a.volume > 0.4f && a.volume < 0.6f);
            Engine.Run(0.6f);
            Assert.False(a.isPlaying);
            s.playMusic(SoundType.MUSIC_INGAME);
        }
        // Pausing fades out and then stops. Resuming restarts from volume 0 and fades back in over
        // 1 s.
        s.pauseMusic(1);
        Engine.Run(0.5f);
        Assert.InRange(a.volume, 0.4f, 0.6f);
        Engine.Run(0.6f);
        Assert.False(a.isPlaying);
        s.resumeMusic(1);
        Assert.True(a.isPlaying && a.volume == 0);
        Engine.Run(1.1f);
        Assert.Equal(1f, a.volume);
        s.pauseMusic(1);
        Engine.Run(0.3f);
        // A resume made 0.3 s into the fade-out still ends at full volume.
        s.resumeMusic(); // before the fade-out ends
        Engine.Run(1);
        Assert.True(a.isPlaying && a.volume == 1);

        // The new track fades in on channel 1 while channel 0 fades out. The two are then swapped,
        // so listAudio[0] stays the playing music.
        s.playFade2Music(SoundType.MUSIC_MENU, 1);
        Engine.Run(0.5f);
        Assert.InRange(b.volume, 0.4f, 0.6f);
        Engine.Run(0.6f);
        Assert.True(s.listAudio[0] == b && s.listAudio[1] == a); // swapped
        Assert.True(b.isPlaying && b.volume == 1 && b.clip.name == "MUSIC_MENU" && !a.isPlaying);

        // With music turned off, playMusic starts nothing.
        ManagerVars.Instance.music.val = false;
        s.stopMusic();
        s.playMusic(SoundType.MUSIC_INGAME);
        Assert.False(b.isPlaying);

        // Effects fill the effect channels from index 2 in order, and the volume argument applies
        // to the channel.
        s.playSound(SoundType.BUY, 0.5f);
        s.playSound(SoundType.WOOD);
        Assert.Equal(new[] { "BUY", "WOOD" }, new[] { s.listAudio[2].clip.name, s.listAudio[3].clip.name });
        Assert.Equal(0.5f, s.listAudio[2].volume);
        for (int i = 0; i < 4; i++) s.playSound(SoundType.BUY);
        s.playSound(SoundType.BOOK); // every channel busy
        Assert.False(Effect("BOOK"));
    }

    [Fact]
    public void A3DSoundPlaysItsTimesThenGoesBackToThePoolAndCallsBack()
    {
        SoundManager s = Menu();
        // The clip plays twice at the given position, and toggleSound on the menu is the callback
        // for when it ends.
        Audio3DSound a = s.play3DSound(SoundType.BOOK, 2, new Vector3(1, 2, 3), ManagerMenu.Instance.gameObject, "toggleSound");
        Assert.True(a.gameObject.activeSelf && a.transform.position == new Vector3(1, 2, 3) && a.GetComponent<AudioSource>().clip.name == "BOOK");
        Engine.Run(1.5f);
        Assert.True(s.isPlaying3DSound(a)); // the second time
        Engine.Run(1);
        // After both plays the sound is inactive, off the playing list and back under the pool.
        // The callback ran and turned sound off, so the next 3D sound returns null.
        Assert.False(a.gameObject.activeSelf || s.list3DAudio.Contains(a));
        Assert.Equal("Default Spawner", a.transform.parent.name);
        Assert.Contains("track Settings/Sound/Off", PluginScript.Calls); // the callback
        Assert.Null(s.play3DSound(SoundType.WOOD)); // sound is off now

        ManagerVars.Instance.sound.val = true;
        // A count of 0 loops, so the sound is still playing after 3 s.
        Audio3DSound loop = s.play3DSound(SoundType.WOOD, 0);
        Engine.Run(3);
        Assert.True(s.isPlaying3DSound(loop));
        Assert.Same(loop, s.pause3DSound(loop));
        Engine.Run(2);
        Assert.True(!s.isPlaying3DSound(loop) && s.list3DAudio.Contains(loop)); // paused is not finished
        Assert.Same(loop, s.resume3DSound(loop));
        Assert.True(s.isPlaying3DSound(loop));
        s.stop3DSound(loop);
        // Once stopped, the sound is no longer found, so pause and resume both return null.
        Assert.False(s.isPlaying3DSound(loop) || s.pause3DSound(loop) != null || s.resume3DSound(loop) != null);
    }

    [Fact]
    public void ThePoolHandsOutGrowsTakesBackByNameAndRefusesTheUnknown()
    {
        GameObject pf = Menu().pf3DAudio;
        Transform pool = GameObject.Find("Default Spawner").transform;
        // The pool starts with 15 copies.
        Assert.Equal(15, pool.childCount);
        for (int i = 0; i < 16; i++)
        {
            GameObject g = Spawner.Instantiate(pf, new Vector3(i, 0, 0));
            Assert.True(g.activeSelf && g.transform.parent == null && g.transform.position.x == i && g.name == pf.name);
            // Each call takes one from the pool. At i = 14 the pool empties, and at i = 15 it
            // grows by 15 and hands one out, leaving 14.
            Assert.Equal(i < 15 ? 14 - i : 14, pool.childCount); // grown by 15 when empty
        }
        // Registering a known prefab again adds nothing.
        Spawner.InitPrefab(pf);
        Assert.Equal(14, pool.childCount);

        GameObject chalk = new GameObject("Chalk");
        Engine.MarkPrefab(chalk);
        // A new prefab with a pool of 1: Destroy returns the copy inactive under the pool, and the
        // next Instantiate hands out that same object.
        Spawner.InitPrefab(chalk, 1);
        GameObject c = Spawner.Instantiate(chalk);
        Spawner.Destroy(c);
        Assert.True(!c.activeSelf && c.transform.parent == pool);
        Assert.Same(c, Spawner.Instantiate(chalk));

        StringWriter log = new StringWriter();
        TextWriter old = Console.Out;
        // Console output is captured so the error lines can be counted, then restored.
        Console.SetOut(log);
        // An unknown prefab gives null, and an object renamed to an unknown name is not taken back
        // and stays active. Each case logs one error, two in all.
        GameObject none = Spawner.Instantiate(new GameObject("Eraser"));
        c.name = "Sponge";
        Spawner.Destroy(c);
        Console.SetOut(old);
        Assert.True(none == null && c.activeSelf);
        Assert.Equal(2, log.ToString().Split("Error: Prefab inexistant").Length - 1);
    }

    [Fact]
    public void BannerButtonsAndVersionShowTheirState()
    {
        Menu();
        GameObject play = Host.Find("Play");
        Assert.Equal(new Color(0.3f, 0.8f, 0.3f), play.GetComponent<UISprite>().color);
        // Pressing scales the button to 0.9, and releasing brings it back to 1.
        play.SendMessage("OnPress", true);
        Engine.Run(0.3f);
        Assert.Equal(0.9f, play.transform.localScale.x, 3);
        play.SendMessage("OnPress", false);
        Engine.Run(0.3f);
        Assert.Equal(1f, play.transform.localScale.x, 3);
        Assert.Equal(Application.version, Host.Find("Version").GetComponent<UILabel>().text);

        GameObject banner = ManagerMenu.Instance.banner_ad;
        // After Play the banner slides up from -420 to -330. Reversing it hides it back at -420,
        // and reactivating it plays the slide again.
        Host.Tap("Play");
        Engine.Run(2.5f);
        Assert.True(banner.activeSelf);
        Assert.InRange(banner.transform.localPosition.y, -419f, -331f); // sliding in
        Engine.Run(1);
        Assert.Equal(-330f, banner.transform.localPosition.y, 3);
        banner.GetComponent<BannerAdScript>().PlayReverse();
        Engine.Run(1.1f);
        Assert.True(!banner.activeSelf && banner.transform.localPosition.y == -420f);
        banner.SetActive(true);
        Engine.Run(1.1f);
        Assert.True(banner.activeSelf && banner.transform.localPosition.y == -330f);
    }

    [Fact]
    public void TheBlackboardFillsOverThirtySecondsThenTheGameIsOver()
    {
        Menu();
        ManagerVars.Instance.currentLevel = 0;
        Engine.LoadScene("ScenePlay");
        // A second of run time lets level 0 finish loading before the blackboard is looked up.
        Engine.Run(1);
        BlackboardText board = UnityEngine.Object.FindObjectOfType<BlackboardText>();
        Material m = board.GetComponent<Renderer>().material;
        Assert.Equal(0f, m.GetFloat("_CutoffX"));
        board.startWrite();
        Engine.Run(5); // time scale 2 in play: 10 s
        float fill = m.GetFloat("_CutoffX");
        // 10 of 30 s is a fill of about 0.33.
        Assert.InRange(fill, 0.3f, 0.37f);
        // While paused, the fill does not move.
        board.pauseWrite();
        Engine.Run(2);
        Assert.Equal(fill, m.GetFloat("_CutoffX"));
        board.startWrite();
        Engine.Run(5.2f);
        // At 20.4 s of game time (10 + 10.4) the ticking plays, and by 23.4 s it has stopped.
        Assert.True(Effect("TICTAC"));
        Engine.Run(1.5f);
        Assert.False(Effect("TICTAC")); // once
        Engine.Run(2.3f);
        // The bell rings at 28 s, before the game-over panel.
        Assert.True(Effect("DRING"));
        Assert.False(ManagerGame.Instance.panelGameOver.gameObject.activeSelf);
        // At 31 s the board is full, the game-over panel shows and no ball is left. resetWrite
        // then clears the fill to 0.
        Engine.Run(1.5f);
        Assert.InRange(m.GetFloat("_CutoffX"), 0.99f, 1f);
        Assert.True(ManagerGame.Instance.panelGameOver.gameObject.activeSelf && ManagerGame.Instance.currentBall == null);
        board.resetWrite();
        Assert.Equal(0f, m.GetFloat("_CutoffX"));
    }
}
