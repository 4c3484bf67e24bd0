// A level's start, throwing, the special balls, knockdown and winning, the rate dialog.
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// These shortcuts read the singletons at each call, so they always reach the instances alive
    /// after a reset or a scene load.
    /// </summary>
    static ManagerGame G { get { return ManagerGame.Instance; } }
    static ManagerVars V { get { return ManagerVars.Instance; } }

    // The menu, then (after `before`, e.g. stock) the level of the mode as SceneLoading opens it.
    static void Open(int level, EnumGameMode mode = EnumGameMode.KNOCKDOWN, bool fresh = true, System.Action before = null)
    {
        if (fresh) { Engine.Reset(); Host.Start("SceneMenu"); Engine.Step(); }
        // The fixed seed makes random choices in the level, such as which body parts a square
        // gets, repeat from run to run.
        Random.seed = 7;
        V.gameMode = mode;
        V.currentLevel = level;
        if (before != null) before();
        Engine.LoadScene("ScenePlay");
        Engine.Step();
    }

    /// <summary>
    /// The first two audio sources are the music channels (see SharedTests), so only the effect
    /// channels from index 2 onward are searched.
    /// </summary>
    static bool Playing(string clip) { return SoundManager.Instance.listAudio.Skip(2).Any(a => a.isPlaying && a.clip.name == clip); }

    /// <summary>
    /// The drag starts exactly on the ball's screen point and goes 300 px up, because a drag that
    /// starts elsewhere throws nothing.
    /// </summary>
    static void Throw()
    {
        Vector3 s = Camera.main.WorldToScreenPoint(G.currentBall.transform.position);
        Host.Drag(s.x, s.y, s.x, s.y + 300);
    }

    static void KnockAll()
    {
        // A square hitting "Sol" counts as knocked down, so doing this for every square wins the
        // level.
        foreach (canScriptCS c in Object.FindObjectsOfType<canScriptCS>()) Host.Hit(c.name, "Sol");
    }

    [Fact]
    public void LevelFilesGiveTheRoomThePyramidsAndTheDifficulty()
    {
        // Level 7 loads the library room and level 10 the laboratory; the default room must then
        // be gone, so only one room is in the scene at a time.
        Open(7);
        Assert.Equal("bibliotheque(Clone)", G.currentEnviro.name);
        Open(10, fresh: false);
        Assert.Equal("laboratoire(Clone)", G.currentEnviro.name);
        Assert.Null(GameObject.Find("salle(Clone)"));
        Open(8, fresh: false); // no library flag, types or tag in this file
        Assert.Equal("salle(Clone)", G.currentEnviro.name);
        Assert.All(Object.FindObjectsOfType<canScriptCS>(), c => Assert.Equal(EnumBoxType.SQUARE, c.type));

        Open(19, fresh: false);
        int hair = 0;
        for (int i = 0; i < 20; i++)
        {
            // In level 19, squares 5, 9 and 14 are pyramids. Each shows its Triangle, has one
            // child under its second child and none under its first. Every other square carries
            // two parts under its first child, and when the first part is hair, the second must be
            // Body2.
            Transform sq = GameObject.Find("Square " + i).transform;
            bool pyramid = i == 5 || i == 9 || i == 14;
            Assert.Equal(pyramid, sq.GetComponent<canScriptCS>().Triangle.activeSelf);
            Assert.Equal(pyramid ? 1 : 0, sq.GetChild(1).childCount);
            Assert.Equal(pyramid ? 0 : 2, sq.GetChild(0).childCount);
            if (!pyramid && sq.GetChild(0).GetChild(0).name == "hair(Clone)")
            {
                hair++;
                Assert.Equal("Body2(Clone)", sq.GetChild(0).GetChild(1).name);
            }
        }
        // With seed 7, at least one square must get hair, so the pairing check above is not left
        // empty.
        Assert.True(hair > 0);
        // difficulty 20 * 5 / 10 + 5 * 30.3 / 50 = 13: 16 balls, 130 s
        Assert.Equal("16", G.labelCounterBalls.text);
        // The window allows the timer to have counted down by one step since the load.
        Assert.InRange(G.timerKnockdown.GetTimer(), 129.9f, 130f);
        Open(6, fresh: false); // difficulty 5: 6 balls, the timer's 60 s floor
        Assert.Equal("6", G.labelCounterBalls.text);
        Assert.InRange(G.timerKnockdown.GetTimer(), 59.9f, 60f);
        // Channel 0 is the music channel, playing the in-game track.
        Assert.Equal("MUSIC_INGAME", SoundManager.Instance.listAudio[0].clip.name);
    }

    [Fact]
    public void TutorialLevelsTeachOneItemAndLevelSixGivesTheStarterStockOnce()
    {
        // Each item's index is the tutorial level that teaches it; level 0 teaches none.
        string[] taught = { "", "Gum", "Disco", "Candy", "Bomb" };
        for (int level = 0; level < 5; level++)
        {
            Open(level, fresh: level == 0);
            Assert.True(G.handTuto.activeSelf);
            foreach (UILabel l in new[] { G.labelBomb, G.labelCandy, G.labelDisco, G.labelChewingGum })
            {
                string item = l.transform.parent.name;
                // A button shows from level 1 on, and only for items taught so far. For example,
                // at level 3 Gum, Disco and Candy show, and Bomb (index 4) stays hidden.
                Assert.Equal(level > 0 && System.Array.IndexOf(taught, item) <= level, l.transform.parent.gameObject.activeSelf);
                // Only the item this level teaches reads ∞; the others read 0.
                Assert.Equal(item == taught[level] ? "∞" : "0", l.text);
            }
        }
        for (int twice = 0; twice < 2; twice++)
        {
            // Level index 5 is opened twice with the state carried over. The stock must read 1 2 3
            // 5 both times, so the starter stock is not given again.
            Open(5, fresh: false);
            Assert.False(G.handTuto.activeSelf);
            Assert.Equal("1 2 3 5", G.labelBomb.text + " " + G.labelCandy.text + " " + G.labelDisco.text + " " + G.labelChewingGum.text);
        }
    }

    [Fact]
    public void DragFromTheBallThrowsItAndANewBallComes()
    {
        Open(0);
        GameObject ball = G.currentBall;
        Throw();
        Assert.True(ball.GetComponent<Ball>().launched);
        Assert.True(Playing("INGAME_LAUNCH_1"));
        Assert.Equal("9", G.labelCounterBalls.text);
        Assert.False(G.handTuto.activeSelf);
        Host.Wait(0.9f); // 2 s of game time at the game's double speed
        // At 0.9 s the thrown ball is still the current one, and by 1.1 s a new one has replaced
        // it.
        Assert.Same(ball, G.currentBall);
        Host.Wait(0.2f);
        Assert.NotSame(ball, G.currentBall);
    }

    [Fact]
    public void ForceFollowsTheDragAndTouchesOffTheBallPausedOrLateDoNothing()
    {
        Open(7);
        LineRenderer line = GameObject.Find("LineRenderer").GetComponent<LineRenderer>();
        // drag; the aiming arc's first step; the velocity at release: an impulse of 5 to 25 on a mass of 1.3
        float[][] cases = {
            new[] { 100f, 300, 0.4941f, 0.4417f, -0.1562f, 12.669f, 11.326f, -4.006f },
            new[] { 0f, 30, 0.15f, 0.1341f, 0, 3.846f, 3.438f, 0 },
            new[] { 0f, 900, 0.75f, 0.6705f, 0, 19.231f, 17.192f, 0 } };
        // In each case the x component of the velocity is the impulse over the mass. A 30 px drag
        // gives the floor, 5 / 1.3 ≈ 3.846, and a 900 px drag gives the cap, 25 / 1.3 ≈ 19.231.
        foreach (float[] c in cases)
        {
            GameObject b = G.currentBall;
            Vector2 s = Camera.main.WorldToScreenPoint(b.transform.position), e = s + new Vector2(c[0], c[1]);
            // The gesture is sent by hand: the finger goes down on the ball, then the pointer
            // moves and a step runs so the 101-point aiming arc is drawn, then the finger lifts
            // and a swipe releases the throw.
            Engine.SetPointer(s.x, s.y);
            b.SendMessage("OnFingerDown", new FingerDownEvent { Position = s });
            Engine.SetPointer(e.x, e.y);
            Engine.Step();
            Assert.True(line.enabled);
            Assert.Equal(101, line.positionCount);
            Assert.True(Vector3.Distance(new Vector3(c[2], c[3], c[4]), line.GetPosition(1) - line.GetPosition(0)) < 0.001f);
            b.SendMessage("OnFingerUp", new FingerUpEvent { Position = e });
            b.SendMessage("OnSwipe", new SwipeGesture { StartPosition = s, Position = e, Move = e - s });
            Assert.True(Vector3.Distance(new Vector3(c[5], c[6], c[7]), b.GetComponent<Rigidbody>().velocity) < 0.01f);
            Assert.False(line.enabled);
            // This waits long enough for the next ball to be on the stand before the next case.
            Host.Wait(1.2f);
        }
        Ball held = G.currentBall.GetComponent<Ball>();
        Vector3 at = Camera.main.WorldToScreenPoint(held.transform.position);
        // The Bomb button is moved 10 units along the second camera's ray through the ball's
        // screen point, so it lies between the finger and the ball.
        Ray ui = Camera.allCameras[1].ScreenPointToRay(at);
        Transform bomb = Host.Find("Bomb", 1, true).transform;
        Vector3 keep = bomb.position;
        bomb.position = ui.origin + ui.direction * 10;
        Host.Drag(at.x, at.y, at.x, at.y + 300); // on an item button over the ball
        Assert.False(held.launched);
        bomb.position = keep;
        // Three throws must be ignored in turn: a drag starting off the ball, a throw made while
        // paused, and, after the knockdown timer runs out, a late throw that leaves the count at
        // 4.
        Host.Drag(200, 600, 200, 700); // off the ball
        Host.Tap("Pause");
        Throw();
        Host.Tap("PauseContinue");
        Host.Wait(0.5f);
        Assert.False(G.currentBall.GetComponent<Ball>().launched);
        while (!G.timerKnockdown.over) Engine.Step();
        Throw();
        Assert.Equal(4, G.ballCount);
    }

    [Fact]
    public void AnItemButtonArmsTheBallAndABombBlowsASquare()
    {
        // The bomb is stocked before the load so the level starts with one.
        Open(7, before: () => V.addBomb(1));
        Host.Tap("Bomb");
        GameObject ball = G.currentBall;
        Assert.Equal(EnumBallType.TYPE_BOMB, ball.GetComponent<Ball>().type);
        Assert.Equal("0", G.labelBomb.text);
        Throw();
        Host.Hit("BubbleBlast(Clone)", "Square 0");
        // A destroyed Unity object compares equal to null even though the reference is kept, so
        // this checks that the bomb was destroyed on impact.
        Assert.True(ball == null);
        Assert.True(G.particleBoom.activeSelf);
        Assert.True(Playing("INGAME_CHOC_BOMB"));
        Assert.True(GameObject.Find("Square 0").GetComponent<Rigidbody>().velocity.magnitude > 10);

        Host.Wait(1.2f);
        V.addBomb(1);
        Host.Tap("Bomb");
        ball = G.currentBall;
        Throw();
        // The bomb missing here is the second one, stocked and armed again above after the first
        // was used.
        Host.Hit("BubbleBlast(Clone)", "Sol"); // a bomb that misses lands like any ball
        Host.Wait(0.6f);
        // After a miss, both the thrown ball and the one kept as oldBall are gone within 0.6 s.
        Assert.True(ball == null && G.oldBall == null);
    }

    [Fact]
    public void ItemsNeedStockAndTutorialLevelsThrowOnlyTheTaughtOne()
    {
        Open(7);
        // With no stock the tap arms nothing and bonus_used stays 0. The infinite flag alone lets
        // Candy arm and shows ∞.
        Host.Tap("Candy"); // none
        Assert.Equal(EnumBallType.TYPE_NORMAL, G.currentBall.GetComponent<Ball>().type);
        Assert.Equal(0, V.bonus_used.val);
        V.infinite_candy.val = true;
        Host.Tap("Candy");
        Assert.Equal(EnumBallType.TYPE_CANDY, G.currentBall.GetComponent<Ball>().type);
        Assert.Equal("∞", G.labelCandy.text);

        // other[level] is an item in stock that the level does not teach. The tap on it succeeds,
        // yet the throw after it leaves the count at 10. Only after arming the taught item does a
        // throw take a ball and bring the count to 9.
        string[] taught = { "", "Gum", "Disco", "Candy", "Bomb" }, other = { "", "", "Gum", "Disco", "Disco" };
        for (int level = 1; level <= 4; level++)
        {
            Open(level, fresh: false, before: () => { V.addChewingGum(1); V.addDisco(1); });
            if (level > 1) Assert.True(Host.Tap(other[level]));
            Throw(); // a plain ball in level 1
            Host.Wait(0.5f);
            Assert.Equal(10, G.ballCount);
            Host.Tap(taught[level]);
            Throw();
            Assert.Equal(9, G.ballCount);
        }
    }

    [Fact]
    public void EachBallKindActsOnTheSquareItHitsAndDecorSounds()
    {
        Open(7, before: () => { V.addChewingGum(1); V.addDisco(1); V.addCandy(2); });
        Host.Tap("Gum");
        GameObject ball = G.currentBall;
        Throw();
        Host.Hit("BubbleBlast(Clone)", "Square 0");
        // A gum ball sticks to the square it hits through a FixedJoint. The joint goes between 0.9
        // and 1.1 s, and the ball is gone by 1.7 s.
        Assert.Same(GameObject.Find("Square 0").GetComponent<Rigidbody>(), ball.GetComponent<FixedJoint>().connectedBody);
        Host.Wait(0.9f);
        Assert.NotNull(ball.GetComponent<FixedJoint>());
        Host.Wait(0.2f);
        Assert.Null(ball.GetComponent<FixedJoint>());
        Host.Wait(0.6f);
        Assert.True(ball == null);

        Host.Tap("Disco");
        Throw();
        Host.Hit("BubbleBlast(Clone)", "Square 1");
        Assert.Equal(1, V.squares_danced.val);
        Assert.True(Playing("INGAME_CHOC_DISCO"));
        Host.Wait(1.2f);

        // Two candies hit the same square, yet candies_eaten ends at 1. A second later that
        // square's scale is 2 on every axis.
        for (int candy = 0; candy < 2; candy++)
        {
            Host.Tap("Candy");
            Throw();
            Host.Hit("BubbleBlast(Clone)", "Square 2");
            Host.Wait(1.2f);
        }
        Assert.Equal(1, V.candies_eaten.val);
        Host.Wait(1f);
        Assert.Equal(new Vector3(2, 2, 2), GameObject.Find("Square 2").transform.localScale);

        // The hit uses whatever ball is current. Exactly one of the three normal hit clips must
        // play, picked among them.
        Host.Hit("BubbleBlast(Clone)", "Square 3");
        Assert.True(new[] { "", "_2", "_3" }.Count(n => Playing("INGAME_CHOC_NORMAL" + n)) == 1);
        // Each decor object is paired with the clip its hit plays, with a wait of 1.1 s before
        // each hit.
        foreach (string[] d in new[] { new[] { "Books", "BOOK" }, new[] { "Cupboard", "WOOD" }, new[] { "Bin", "GARBAGE" }, new[] { "Blackboard", "BLACKBOARD_CHOC" } })
        {
            Host.Wait(1.1f);
            Host.Hit("BubbleBlast(Clone)", d[0]);
            Assert.True(Playing(d[1]), d[1]);
        }
    }

    [Fact]
    public void KnockingTheLastSquareDownWinsAndNextGoesOn()
    {
        Engine.Reset();
        Host.Start("SceneMenu");
        Engine.Step();
        // This goes through the real menu path with taps, waiting for each screen transition.
        Host.Tap("Play");
        Host.Tap("Knockdown");
        Host.Wait(2);
        Host.Tap("Level");
        Host.Wait(3);
        // Level 0 has a single square, so knocking it down wins at once. The square is removed,
        // the poof and its sound play, the counters and achievements update, and 10 money is paid.
        Host.Hit("Square 0", "Sol");
        Assert.Null(GameObject.Find("Square 0"));
        Assert.True(G.particlePoof.activeSelf);
        Assert.True(Playing("INGAME_DISAPPEARING_SQUARE"));
        Assert.Equal("0", G.squareCount.text);
        Assert.Equal(1, V.squares_killed.val);
        Assert.True(G.panelGoodJob.gameObject.activeSelf);
        Assert.True(Playing("JINGLE_VICTORY"));
        Assert.Contains("submitAchievement achievement_first_level", PluginScript.Calls);
        Assert.DoesNotContain("submitAchievement achievement_clock", PluginScript.Calls);
        Assert.Equal(1, V.finishedLevel.val);
        Assert.Equal(10, V.money.val);
        Host.Wait(2);
        // The money label only shows the reward after the 2 s wait.
        Assert.Equal("10", G.labelMoney[0].text);
        Host.Tap("GoodJobNext");
        // Next goes to level 1 and raises knockdown progress to 1. Level 1 shows two squares.
        Assert.Equal(1, V.currentLevel);
        Assert.Equal(1, V.progress_knockdown.val);
        Assert.Equal("2", G.squareCount.text);
    }

    [Fact]
    public void WinsCountSquaresProgressPerModeRetryAndTheLastLevel()
    {
        // 98 killed plus level 1's two squares reach 100, and 998 plus two reach 1000. Each total
        // gives its achievement.
        Open(1, EnumGameMode.CLASSIC, before: () => V.squares_killed.val = 98);
        KnockAll();
        Assert.Contains("submitAchievement achievement_100_squares", PluginScript.Calls);
        // Retry keeps level 1 and puts its two squares back.
        Host.Tap("GoodJobRetry");
        Assert.Equal(1, V.currentLevel);
        Assert.Equal("2", G.squareCount.text);
        V.squares_killed.val = 998;
        KnockAll();
        Assert.Contains("submitAchievement achievement_1000_squares", PluginScript.Calls);
        Host.Tap("GoodJobNext");
        // Only the current mode's progress moves; knockdown stays at 0.
        Assert.Equal(2, V.progress_classic.val);
        Assert.Equal(0, V.progress_knockdown.val);

        // The timer is run down to 3 s or less before the win, which gives the clock achievement.
        // Winning the last level gives the pack achievement, and Next then shows the end panel
        // instead of a level past 19.
        Open(19, fresh: false);
        while (G.timerKnockdown.GetTimer() > 3) Engine.Step();
        KnockAll();
        Assert.Contains("submitAchievement achievement_clock", PluginScript.Calls);
        Assert.Contains("submitAchievement achievement_pack_1", PluginScript.Calls);
        Host.Tap("GoodJobNext");
        Assert.True(G.panelEndGame.gameObject.activeSelf);
        Assert.Equal(19, V.currentLevel);
    }

    [Fact]
    public void EveryTenthWinShowsTheRateDialogInstead()
    {
        // With the counter at 9, this tenth win shows the rate dialog instead of the win panel.
        // The counter goes back to 0, the reward is held back (money and finishedLevel stay 0),
        // and the listed components are disabled.
        Open(1, before: () => V.askInGame.val = 9);
        KnockAll();
        Assert.True(G.dialogAsk4Rate.gameObject.activeSelf);
        Assert.False(G.panelGoodJob.gameObject.activeSelf);
        Assert.Equal(0, V.askInGame.val);
        Assert.Equal(0, V.money.val);
        Assert.Equal(0, V.finishedLevel.val);
        Assert.All(G.ask4rateDisabled, c => Assert.False(c.enabled));
        // Closing the dialog pays the reward and shows the win panel. The Next and Pause taps
        // succeed again.
        Host.Tap("RateClose"); // closing goes on to the win, with the buttons back
        Engine.Step();
        Assert.True(G.panelGoodJob.gameObject.activeSelf);
        Assert.Equal(10, V.money.val);
        Assert.All(G.ask4rateDisabled, c => Assert.True(c.enabled));
        Assert.True(Host.Tap("GoodJobNext"));
        Assert.Equal(2, V.currentLevel);
        Assert.True(Host.Tap("Pause"));
        Assert.True(G.panelPause.gameObject.activeSelf);

        // With showAsk4Rate off, the counter stays at 9 and the win goes straight to the panel,
        // raising finishedLevel to 2.
        Open(1, fresh: false, before: () => { V.askInGame.val = 9; V.showAsk4Rate.val = false; });
        KnockAll();
        Assert.True(G.panelGoodJob.gameObject.activeSelf);
        Assert.Equal(9, V.askInGame.val);
        Assert.Equal(2, V.finishedLevel.val);
    }
}
