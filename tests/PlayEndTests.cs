// The end of a level as a player meets it: losing, the video continue, the timer, bonuses, pause, the shop.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayEndTests
{
    /// <summary>
    /// Read on each use, so the manager of the current scene is reached after every reset or retry.
    /// </summary>
    static ManagerGame G { get { return ManagerGame.Instance; } }

    // From the menu into level n of a mode, as the player taps it.
    static void Level(int n, string mode = "Knockdown")
    {
        // Waits 2 s for the mode's levels panel to come in, then 0.5 s after the tap for ScenePlay
        // to load. Level numbers are 1-based.
        Engine.Reset();
        Host.Start("SceneMenu");
        Engine.Step();
        Host.Tap("Play");
        Host.Tap(mode);
        Host.Wait(2);
        Random.seed = 7; // the menu seeded from the clock
        Host.Tap("Level", n);
        Host.Wait(0.5f);
    }

    // Throws the ball on the stand, `balls` left before it.
    static void Throw(int balls = 1)
    {
        // Sets the balls left before the throw, then drags from the ball's screen point 300 pixels
        // upward.
        G.ballCount = balls;
        Vector3 p = Camera.main.WorldToScreenPoint(G.currentBall.transform.position);
        Host.Drag(p.x, p.y, p.x, p.y + 300);
    }

    static bool On(UIPanel p) { return p.gameObject.activeSelf; }

    static bool Playing(SoundType s)
    {
        // Unlike in the menu tests, every source counts here, the music included, and sources with
        // no clip are passed over.
        foreach (AudioSource a in SoundManager.Instance.listAudio)
            if (a != null && a.isPlaying && a.clip != null && a.clip.name == s.ToString()) return true;
        return false;
    }

    [Fact]
    public void LosingTheLastBallEndsInGameOverAndRetryReplays()
    {
        Level(1);
        Random.seed = 1;
        Throw();
        Host.Wait(3);
        if (On(G.panelUnityAds)) Host.Tap("VideoNo"); // the offer comes about half the time
        Host.Wait(0.5f);
        // The loss is tracked with its cause, Balls, and level 0001-0001. Game Over shows with its
        // jingle, the in-game music has stopped, and no ball is left.
        Assert.Contains("track GameOver/Balls/0001-0001", PluginScript.Calls);
        Assert.True(On(G.panelGameOver));
        Assert.True(Playing(SoundType.JINGLE_DEFEAT));
        Assert.False(Playing(SoundType.MUSIC_INGAME));
        Assert.Empty(Object.FindObjectsOfType<Ball>());

        // Retry refills the ten balls and restarts the music.
        Host.Tap("GameOverRetry");
        Host.Wait(1);
        Assert.False(On(G.panelGameOver));
        Assert.Equal("10", G.labelCounterBalls.text);
        Assert.True(Playing(SoundType.MUSIC_INGAME));
    }

    [Fact]
    public void TheVideoGivesThreeBallsAndHalfAMinuteOncePerLevel()
    {
        Level(1);
        Random.seed = 2;
        // Throws, retrying after each Game Over, at most ten times until the video offer shows;
        // the offer stops the in-game music.
        for (int i = 0; i < 10 && !On(G.panelUnityAds); i++)
        {
            if (On(G.panelGameOver)) { Host.Tap("GameOverRetry"); Host.Wait(1); }
            Throw();
            Host.Wait(3);
        }
        Assert.True(On(G.panelUnityAds));
        Assert.False(Playing(SoundType.MUSIC_INGAME));

        Host.Tap("VideoYes");
        Host.Wait(0.5f);
        Assert.Contains("track Video/Game/0001-0001/Ok", PluginScript.Calls);
        Assert.Equal("3", G.labelCounterBalls.text);
        Assert.False(G.currentBall.GetComponent<Ball>().launched);
        // 0.5 s of waiting at time scale 2 is about 1 game second, so the timer reads near 29.
        Assert.InRange(G.timerKnockdown.GetTimer(), 28.5f, 29.5f); // set to 30 s and running
        Assert.True(Playing(SoundType.MUSIC_INGAME));

        // The offer comes once a level: the next loss goes straight to Game Over.
        Throw();
        Host.Wait(3);
        Assert.False(On(G.panelUnityAds));
        Assert.True(On(G.panelGameOver));
    }

    [Fact]
    public void LostOrAdsOffersTheVideoOnRollWhenUnusedAndNothingElseShows()
    {
        Level(1);
        Random.seed = 1; // rolls 1: no offer
        G.LostOrAds();
        Assert.True(On(G.panelGameOver));
        Host.Tap("GameOverRetry");
        Host.Wait(1);

        Random.seed = 2; // rolls 2: the offer
        G.LostOrAds();
        Assert.True(On(G.panelUnityAds));
        G.LostOrAds(); // a second loss leaves the offer up
        Assert.False(On(G.panelGameOver));
        // A skipped video leaves the offer up and the ball count at 10.
        Advertisement.NextResult = ShowResult.Skipped;
        Host.Tap("VideoYes");
        Assert.Contains("track Video/Game/0001-0001/Skipped", PluginScript.Calls);
        Assert.True(On(G.panelUnityAds));
        Assert.Equal(10, G.ballCount);
        Host.Tap("VideoNo");
        Host.Wait(0.5f);
        Host.Tap("GameOverRetry");
        Host.Wait(1);
        // Knocking Square 0 onto Sol wins level 1.
        Host.Hit("Square 0", "Sol");
        Host.Wait(1);
        G.LostOrAds(); // a won level is not lost
        Assert.True(On(G.panelGoodJob));
        Assert.False(On(G.panelGameOver));
    }

    [Fact]
    public void TheTimerBarFillsStandsWhilePausedTicksAndRunsOut()
    {
        Level(1);
        UISprite bar = G.timerKnockdown.foreground;
        float fill = bar.fillAmount;
        Host.Wait(5); // 10 of the level's 60 s at time scale 2
        // The fill grows by 10/60, about 0.167, and its red channel equals the fill.
        Assert.InRange(bar.fillAmount - fill, 0.15f, 0.18f);
        Assert.Equal(bar.fillAmount, bar.color.r, 3); // green to red

        // Waits until 11 s are left, halving the game seconds for time scale 2, so there is no tic
        // yet. One more real second leaves 9 s and the tic plays.
        Host.Wait((G.timerKnockdown.GetTimer() - 11) / 2);
        Assert.False(Playing(SoundType.TIC));
        Host.Wait(1);
        Assert.True(Playing(SoundType.TIC));
        // Five more real seconds, 10 game seconds, run the clock out: the time loss is tracked,
        // DRING plays, and 2 s later the ticking has stopped.
        Host.Wait(5);
        Assert.Contains("track GameOver/Time/0001-0001", PluginScript.Calls);
        Assert.True(Playing(SoundType.DRING));
        Assert.True(On(G.panelGameOver) || On(G.panelUnityAds));
        Host.Wait(2);
        Assert.False(Playing(SoundType.TIC) || Playing(SoundType.TAC));
    }

    [Fact]
    public void ALateThrowZoomsInSlowMotionAndTheTimeOutWaitsForTheBall()
    {
        Level(1);
        // Throws with 4 game seconds left. 1.2 s later slow motion has set in at scale 0.5 with
        // the view zoomed to 30, and Pause is refused.
        Host.Wait((G.timerKnockdown.GetTimer() - 4) / 2);
        Throw(5);
        Host.Wait(1.2f);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(30f, Camera.main.fieldOfView);
        Host.Tap("Pause"); // no pause in slow motion
        Assert.False(On(G.panelPause));

        GameObject ball = G.oldBall; // its flight nears a square
        // Placed 4 units back along z from Square 0, the ball ends the slow motion, and scale 2
        // and a field of view of 60 return.
        ball.transform.position = GameObject.Find("Square 0").transform.position + new Vector3(0, 0, -4);
        Host.Wait(1);
        Assert.Equal(2f, Time.timeScale);
        Assert.Equal(60f, Camera.main.fieldOfView);

        Host.Wait(3);
        Assert.True(G.timerKnockdown.over);
        Assert.DoesNotContain("track GameOver/Time/0001-0001", PluginScript.Calls); // the ball still flies
        // A contact with Sol ends the flight, and only then is the time loss tracked, exactly
        // once.
        Engine.Contact(ball, GameObject.Find("Sol"), ball.transform.position);
        Host.Wait(1);
        Assert.Single(PluginScript.Calls.FindAll(c => c == "track GameOver/Time/0001-0001"));
        Assert.True(Playing(SoundType.DRING));

        if (On(G.panelUnityAds)) { Host.Tap("VideoNo"); Host.Wait(0.5f); }
        Host.Tap("GameOverRetry");
        // After a retry, the last ball is thrown with 3 s left and lands first. The loss counts as
        // the timer's, so two time losses and no ball loss are tracked in all, and the two panels
        // never show together.
        Host.Wait((G.timerKnockdown.GetTimer() - 3) / 2);
        Throw(); // the last ball lands before the time is out: the loss is the timer's only
        Host.Wait(0.2f);
        Host.Hit("BubbleBlast(Clone)", "Sol"); // before the slow motion is full
        Host.Wait(2);
        Assert.Equal(2f, Time.timeScale);
        Host.Wait(4);
        Assert.Equal(2, PluginScript.Calls.FindAll(c => c == "track GameOver/Time/0001-0001").Count);
        Assert.DoesNotContain("track GameOver/Balls/0001-0001", PluginScript.Calls);
        Assert.False(On(G.panelGameOver) && On(G.panelUnityAds));
    }

    [Fact]
    public void BonusesShowInKnockdownOnlyAndEachKindGivesItsReward()
    {
        // In Classic, neither the bonus nor the items panel shows after 5 s.
        Level(1, "Classic");
        Host.Wait(5);
        Assert.False(G.bonus.gameObject.activeSelf);
        Assert.False(On(G.panelItems));

        Level(1);
        // A 1000 s timer keeps the level from timing out while the test waits for bonuses.
        G.timerKnockdown.SetTimerLength(1000);
        HashSet<EnumBonusType> seen = new HashSet<EnumBonusType>();
        // Each round waits for the next bonus and hits it, until all three kinds have shown or 200
        // s have passed.
        for (float last = 0; seen.Count < 3 && last < 200; last = Time.timeSinceLevelLoad)
        {
            while (!G.bonus.gameObject.activeSelf && Time.timeSinceLevelLoad < last + 10) Engine.Step();
            Assert.InRange(Time.timeSinceLevelLoad - last, 2f, 6f); // 2 to 5 s, then 1 in 20 a frame
            EnumBonusType kind = G.bonus.type;
            int money = ManagerVars.Instance.getMoney();
            // Two balls left make the extra-life reward visible, since it sets the count back to
            // 10. Only a coin bonus adds 10 coins, and only a time bonus brings the timer back
            // near 1000.
            G.ballCount = 2;
            Host.Hit("bonus", "BubbleBlast(Clone)");
            Assert.Equal(kind == EnumBonusType.TYPE_COIN ? money + 10 : money, ManagerVars.Instance.getMoney());
            Assert.Equal(kind == EnumBonusType.TYPE_EXTRA ? 10 : 2, G.ballCount); // extra: back to the starting count
            if (kind == EnumBonusType.TYPE_TIME) Assert.InRange(G.timerKnockdown.GetTimer(), 999f, 1000f);
            else Assert.True(G.timerKnockdown.GetTimer() < 999f);
            string key = kind == EnumBonusType.TYPE_COIN ? "res_bonus_coins" : kind == EnumBonusType.TYPE_TIME ? "res_bonus_time" : "res_extra_life";
            // The message is the kind's translated text with %1s replaced by "+10 ".
            Assert.Equal(TextManager.translate[key].Replace("%1s", "+10 "), G.message.text);
            seen.Add(kind);
        }
        Assert.Equal(3, seen.Count);
        Assert.Contains("submitAchievement achievement_bonus", PluginScript.Calls);
    }

    [Fact]
    public void PauseStopsTimeContinueAndRetryResumeAndHomeOrShopLeave()
    {
        Level(1);
        Throw(10);
        // Waits until 9 s are left so the clock is ticking. Pause shows the level label, stops
        // time and holds the timer through 3 s.
        Host.Wait((G.timerKnockdown.GetTimer() - 9) / 2); // ticking
        Host.Tap("Pause");
        Assert.True(On(G.panelPause));
        Assert.Equal("Level 1 - 1", G.labelLevelPause.text);
        Assert.Equal(0f, Time.timeScale);
        float left = G.timerKnockdown.GetTimer();
        Host.Wait(3);
        Assert.Equal(left, G.timerKnockdown.GetTimer());
        Host.Tap("PauseContinue");
        // Continue brings back scale 2, so 1 real second takes about 2 game seconds off the timer.
        Host.Wait(1);
        Assert.Equal(2f, Time.timeScale);
        Assert.InRange(left - G.timerKnockdown.GetTimer(), 1.8f, 2.2f);

        Engine.ApplicationPause(true); // the app goes to the background
        Engine.Step();
        // One step after the app is paused the pause panel is up, and time stays stopped after
        // Host.Away.
        Assert.True(On(G.panelPause));
        Host.Away();
        Assert.Equal(0f, Time.timeScale);
        Host.Tap("PauseRetry");
        Host.Wait(1.5f);
        // Retry starts the level again: a second start is tracked and ten balls are given. 1.5 s
        // at scale 2 leaves about 57 of the 60 s, with no ticking.
        Assert.Equal(2, PluginScript.Calls.FindAll(c => c == "track StartLevel/0001-0001").Count);
        Assert.Equal("10", G.labelCounterBalls.text);
        Assert.InRange(G.timerKnockdown.GetTimer(), 56.5f, 57.5f);
        Assert.False(Playing(SoundType.TIC) || Playing(SoundType.TAC));

        Host.Tap("Pause");
        Host.Tap("Home");
        // Home loads the menu with time back at 1.
        Host.Wait(1);
        Assert.Equal("SceneMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);

        Level(1);
        // Seed 1 rolls no offer, so the Game Over shop button leads to the menu's shop.
        Random.seed = 1;
        G.LostOrAds();
        Host.Wait(0.5f);
        Host.Tap("ShopMenu");
        Host.Wait(2.5f); // the menu fades its shop in after 1 s
        Assert.Equal(1, ManagerMenu.Instance.panelShop.GetComponent<UIPanel>().alpha);
    }

    [Fact]
    public void EscapeClosesTheTopmostPanelElsePausesOrContinues()
    {
        Level(1);
        // With nothing open, Escape pauses and a second Escape continues at scale 2.
        Host.Key("Escape");
        Assert.True(On(G.panelPause));
        Host.Key("Escape");
        Assert.Equal(2f, Time.timeScale);

        Random.seed = 2;
        G.LostOrAds();
        Host.Key("Escape"); // the offer: refused
        Host.Wait(0.5f);
        Assert.False(On(G.panelUnityAds));
        Assert.True(On(G.panelGameOver));
        Host.Key("Escape"); // Game Over: Retry
        Host.Wait(0.5f);
        Assert.False(On(G.panelGameOver));

        Host.Hit("Square 0", "Sol");
        Host.Wait(1);
        Host.Tap("GoodJobShop");
        Host.Wait(0.5f);
        Host.Key("Escape"); // the shop over Good Job
        Host.Wait(0.5f);
        Assert.False(On(G.panelShop));
        Assert.True(On(G.panelGoodJob));
        Host.Key("Escape"); // Good Job: Next
        Host.Wait(0.5f);
        Assert.False(On(G.panelGoodJob));
        // Next moves on to the following level, and currentLevel reads 1.
        Assert.Equal(1, ManagerVars.Instance.currentLevel);

        ManagerVars.Instance.askInGame.val = 9; // the tenth win asks for a rating
        // Level 2 has two squares. Its win shows the rating dialog with the ask4rateDisabled
        // components disabled, and Escape closes the dialog and enables them again.
        Host.Hit("Square 0", "Sol");
        Host.Hit("Square 1", "Sol");
        Host.Wait(1);
        Assert.False(G.ask4rateDisabled[0].enabled);
        Host.Key("Escape");
        Host.Wait(0.5f);
        Assert.False(On(G.dialogAsk4Rate));
        Assert.All(G.ask4rateDisabled, c => Assert.True(c.enabled));
    }

    [Fact]
    public void TheInGameShopBuysWithCoinsAndClosesWithItsBanner()
    {
        Level(1);
        // With 90 coins added, the win brings the money to 100.
        ManagerVars.Instance.addMoney(90);
        Host.Hit("Square 0", "Sol"); // Good Job: 100 coins
        Host.Wait(2);
        Host.Tap("GoodJobShop");
        Host.Wait(0.5f);
        Assert.True(On(G.panelShop));
        // The shop opens over Good Job with its banner, and the second money label shows the same
        // count.
        Assert.True(G.AdsBannerShop.activeSelf);
        Assert.Equal("100", G.labelMoney[1].text);
        Assert.Equal("0", G.labelShopBomb.text);

        Host.Tap("BuyBomb");
        Host.Wait(0.2f);
        // Both money labels count down together to 50 over about a second, and a bomb then costs
        // 52.
        Assert.InRange(int.Parse(G.labelMoney[0].text), 51, 99); // counting down
        Assert.Equal(G.labelMoney[0].text, G.labelMoney[1].text);
        Host.Wait(1);
        Assert.Equal("50", G.labelMoney[0].text);
        Assert.Equal("50", G.labelMoney[1].text);
        Assert.Equal("1", G.labelShopBomb.text);
        Assert.Equal("-52", G.labelBombPrice.text);
        Assert.Contains("track ShopGame/Bomb", PluginScript.Calls);

        Host.Tap("BuyBomb"); // 50 < 52
        Assert.Equal(50, ManagerVars.Instance.getMoney());
        Assert.Equal(TextManager.translate["not_enough_money"], GameObject.Find("FishText").GetComponent<UILabel>().text);

        // Closing the shop hides its banner and returns to Good Job.
        Host.Tap("ShopClose");
        Host.Wait(0.5f);
        Assert.False(On(G.panelShop));
        Assert.False(G.AdsBannerShop.activeSelf);
        Assert.True(On(G.panelGoodJob));
    }
}
