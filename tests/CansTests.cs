// The earlier "cans" mini-game: title, menu, level selection and the cans level, clicked as a player does.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CansTests
{
    /// <summary>
    /// Each test starts from a reset world. The platform is set after the reset and before the
    /// scene is built, so the scene's scripts see Android from their first frame, and one Step runs
    /// that frame.
    /// </summary>
    static void Load(string scene, bool android = false)
    {
        Engine.Reset();
        if (android) Application.platform = RuntimePlatform.Android;
        Host.Start(scene);
        Engine.Step();
    }

    // A click where the main camera shows the object's centre.
    static void ClickOn(string name)
    {
        // Projects the object's world centre through the main camera to screen pixels, so the
        // click lands wherever the camera shows the object rather than at fixed coordinates.
        Vector3 p = Camera.main.WorldToScreenPoint(GameObject.Find(name).transform.position);
        Host.Click(p.x, p.y);
    }

    static string Scene() { return SceneManager.GetActiveScene().name; }

    [Fact]
    public void TitleWaitsOrSkipsAndTheMenuAnswersItsClicks()
    {
        Load("title");
        // The title holds for more than 8.5 s and has moved on to the menu by 9.1 s; a click on
        // the title skips the wait at once.
        Engine.Run(8.5f);
        Assert.Equal("title", Scene());
        Engine.Run(0.6f);
        Assert.Equal("menu", Scene());
        Load("title");
        Host.Click(640, 360);
        Assert.Equal("menu", Scene());

        Engine.Run(0.1f); // the web request has failed; the review address is set off Android
        Transform cam = Camera.main.transform;
        Vector3 home = cam.position;
        // OpenURL is seen only as printed text, so the console is captured around the two clicks.
        // It is put back in finally, even if a click throws.
        TextWriter output = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            ClickOn("review");
            ClickOn("more");
        }
        finally { Console.SetOut(output); }
        // Carriage returns are stripped so the newline check also holds with Windows line endings.
        Assert.Contains("OpenURL https://play.google.com/store/apps/developer?id=LanneNor\n", printed.ToString().Replace("\r", ""));
        // Counts the opened addresses: a text holding the marker twice splits into three pieces,
        // so Length - 1 is 2, one per click.
        Assert.Equal(2, printed.ToString().Split("OpenURL https://").Length - 1);

        ClickOn("credits");
        // Credits move the camera to a fixed spot, and Back returns it to the position saved
        // before.
        Assert.Equal(new Vector3(30.5f, 1f, -10f), cam.position);
        ClickOn("backCredits");
        Assert.Equal(home, cam.position);
        ClickOn("play");
        Assert.Equal("levelSelection", Scene());

        Load("menu");
        Host.Key("Escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void LevelSelectionSkipsOffAndroidAndChoosesOnAndroid()
    {
        Load("levelSelection");
        // Off Android, the selection scene moves straight on to the cans level within its first
        // frame.
        Assert.Equal("cansGamePLay", Scene());

        Load("levelSelection", true);
        ClickOn("can"); // the tap that opened the scene (within 0.2 s) chooses nothing
        Assert.Equal("levelSelection", Scene());
        Engine.Run(0.3f);
        Host.Click(640, 700); // nothing there
        Assert.Equal("levelSelection", Scene());
        ClickOn("can");
        Assert.Equal("cansGamePLay", Scene());

        Load("levelSelection", true);
        Engine.Run(0.3f);
        ClickOn("target");
        Assert.Equal("targetsGamePLay", Scene());
    }

    [Fact]
    public void PauseResumeRestartAndHome()
    {
        Load("cansGamePLay");
        GameObject button = GameObject.Find("pause");
        ClickOn("pause");
        Assert.NotNull(GameObject.Find("PauseMenu(Clone)"));
        Assert.False(button.GetComponent<Renderer>().enabled);
        // The pause menu stops time between 0.5 and 0.6 s after it opens.
        Engine.Run(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Engine.Run(0.1f);
        Assert.Equal(0f, Time.timeScale);
        ClickOn("pause"); // paused already: no second menu
        // Assert.Single with a predicate passes only if exactly one transform in the world has
        // that name.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "PauseMenu(Clone)");

        ClickOn("resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(button.GetComponent<Renderer>().enabled);
        Assert.Null(GameObject.Find("PauseMenu(Clone)"));

        ClickOn("pause");
        ClickOn("resume"); // before the menu's 0.6 s freeze
        Engine.Run(1);
        Assert.Equal(1f, Time.timeScale);

        ClickOn("pause");
        Engine.Run(1);
        ClickOn("restart");
        Engine.Step();
        Assert.Equal("cansGamePLay", Scene());
        Assert.Equal(1f, Time.timeScale);
        // The old scene's button was destroyed. == on a Unity object reports a destroyed one as
        // null, even though the C# reference is still held.
        Assert.True(button == null);
        Assert.Null(GameObject.Find("PauseMenu(Clone)"));
        Assert.True(GameObject.Find("pause").GetComponent<Renderer>().enabled);

        ClickOn("pause");
        Engine.Run(1);
        ClickOn("home");
        Assert.Equal("menu", Scene());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ABallSetsOffTheExplosiveCanAndItsEffectsPlayOut()
    {
        Load("cansGamePLay");
        GameObject can = GameObject.Find("explosiveCan");
        explosiveCanScriptCS ex = can.GetComponent<explosiveCanScriptCS>();
        Assert.Same(ex.explosionMaterial, can.GetComponent<Renderer>().sharedMaterial);
        Host.Hit("Bullet", "explosiveCan"); // not a "Ball"
        Assert.Null(GameObject.Find("Force(Clone)"));

        Host.Hit("Ball", "explosiveCan");
        GameObject force = GameObject.Find("Force(Clone)"), boom = GameObject.Find("Explosion(Clone)");
        Assert.Equal(can.transform.position, force.transform.position);
        Assert.Equal(can.transform.position, boom.transform.position);
        Quaternion turn = boom.transform.rotation;
        Engine.Step();
        // One frame after the hit, the explosion has grown to 1.3 and turned.
        Assert.Equal(1.3f, boom.transform.localScale.x, 3);
        Assert.NotEqual(turn, boom.transform.rotation);
        Engine.Run(0.4f);
        Assert.Equal(can.transform.position, force.transform.position); // still for half a second
        Engine.Run(0.2f);
        Assert.True(boom == null); // past size 10
        float y = force.transform.position.y;
        Engine.Step();
        // Once the still half second is over, the force falls 0.2 in a step.
        Assert.Equal(y - 0.2f, force.transform.position.y, 3);

        while (Camera.main.WorldToScreenPoint(force.transform.position).y >= 0) Engine.Step();
        Engine.Run(1.9f);
        Assert.False(force == null);
        Engine.Run(0.2f);
        Assert.True(force == null);
    }

    [Fact]
    public void TheBallShrinksAlongXAndTheBulletFlies()
    {
        Load("cansGamePLay");
        Transform ball = GameObject.Find("Ball").transform, shot = GameObject.Find("Bullet").transform;
        float x = shot.position.x;
        Engine.Step();
        // The bullet moves 1 along x each step.
        Assert.Equal(x + 1, shot.position.x, 3);

        Engine.Run(0.5f);
        Assert.True(ball.position.x > 3);
        // The ball's x scale is 1 - x/8, so at x = 4 it is 0.5.
        Assert.Equal(1 - ball.position.x / 8, ball.localScale.x, 3);
        ball.position = new Vector3(25, 0, 8); // past x = 23 the scale stays
        float kept = ball.localScale.x;
        Engine.Step();
        Assert.Equal(kept, ball.localScale.x, 3);
        Host.Hit("Ball", "explosiveCan");
        Assert.True(ball.GetComponent<ballSizeDecreaseCS>().isCollided);
    }
}
