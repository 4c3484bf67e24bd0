// A level starts as the player finds it: its squares on the desks, ten balls, one ball on the stand.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PlayStartTest
{
    [Fact]
    public void FirstLevelStartsWithItsSquaresAndABallOnTheStand()
    {
        // The engine is reset and the menu booted first so the ManagerVars singleton exists before
        // its pack and level are set, and before ScenePlay reads them.
        Engine.Reset();
        Host.Start("SceneMenu");
        Engine.Step();
        ManagerVars.Instance.currentPack = 0;
        ManagerVars.Instance.currentLevel = 0;
        Engine.LoadScene("ScenePlay");
        Engine.Run(1);

        int count;
        // The first little-endian 32-bit integer of level 0's file is taken as its square count,
        // which the scene's "canettes" children and the on-screen counter must both match.
        using (BinaryReader r = new BinaryReader(File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Resources/Levels/new_levels/0.bytes"))))
            count = r.ReadInt32();
        Assert.Equal(count, GameObject.Find("canettes").transform.childCount);
        Assert.Equal(10, ManagerGame.Instance.ballCount);
        Assert.Equal("10", ManagerGame.Instance.labelCounterBalls.text);
        Assert.Equal(count.ToString(), ManagerGame.Instance.squareCount.text);
        GameObject ball = GameObject.Find("BubbleBlast(Clone)");
        Assert.NotNull(ball);
        // The ball the game holds (touchControl's) must sit on the stand, within 0.01 of the
        // spawned clone.
        Assert.True(Vector3.Distance(touchControl.Instance.ball.transform.position, ball.transform.position) < 0.01f);
    }
}
