// The player's hands and eyes, shared by the console example and the tests: taps, drags, clicks,
// contacts, keys and a look at what the screen shows. Frames run only inside these calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Drives the running game from outside: it turns player actions into the messages and engine calls
/// the game's scripts listen for, and reports what is visible as text. Start must come first; it
/// clears scenes, lets Scenes.Register add the built ones and loads the first. Each action then
/// resolves its target through Find, delivers its input and steps the engine so the game reacts
/// before the call returns. Drag steps seven times, Away twice, and Wait hands the clock to
/// Engine.Run. Look only reads, walking the live objects to list panels, labels, buttons and
/// sounds, then either the play state or every seen body.
/// </summary>
public static class Host
{
    public static void Start(string firstScene)
    {
        Engine.ClearScenes();
        Scenes.Register();
        // firstScene has to be one of the names Scenes.Register adds; Program passes SceneMenu
        // unless given another.
        Engine.LoadScene(firstScene);
    }

    // The nth active scene object named `name` (case-insensitive), else the nth so named without "(Clone)".
    // With `tappable`, objects with a collider come first (NGUI taps colliders; SoundManager has a child "Music" too).
    public static GameObject Find(string name, int nth = 1, bool tappable = false)
    {
        // FindObjectsOfType skips inactive objects, so hidden panels and their children can't be
        // found, and its order decides which match counts as first, second and so on.
        List<GameObject> all = new List<GameObject>();
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>()) all.Add(t.gameObject);
        List<GameObject> found = all.FindAll(g => Same(g.name, name));
        // The "(Clone)" fallback runs only when no exact name matched, so "BubbleBlast" finds
        // "BubbleBlast(Clone)" only if no plain "BubbleBlast" is active.
        if (found.Count == 0) found = all.FindAll(g => Same(g.name.Replace("(Clone)", ""), name));
        // Narrowing happens only if at least one match has a collider; otherwise every match
        // stays, so a tap can still reach an object without one.
        if (tappable && found.Exists(g => g.GetComponent<Collider>() != null))
            found = found.FindAll(g => g.GetComponent<Collider>() != null);
        // nth counts from 1; zero, a negative number or one past the last match falls through to
        // the message and null.
        if (nth >= 1 && nth <= found.Count) return found[nth - 1];
        Console.WriteLine("(no active object \"" + name + "\"" + (nth > 1 ? " number " + nth : "") + ")");
        return null;
    }

    static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

    // NGUI's tap: OnPress(true), OnPress(false), OnClick, then a frame.
    public static bool Tap(string name, int nth = 1)
    {
        GameObject go = Find(name, nth, true);
        if (go == null) return false;
        // SendMessage calls the method on every script of this one object, not its children, and
        // DontRequireReceiver lets an object without that handler take the tap silently.
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        // One frame after the three messages lets Update-driven reactions run once before Tap
        // returns; longer effects need Wait.
        Engine.Step();
        return true;
    }

    // A finger from (x1, y1) to (x2, y2): FingerGestures' messages to the balls, the pointer following the finger.
    public static void Drag(float x1, float y1, float x2, float y2)
    {
        Vector2 from = new Vector2(x1, y1), to = new Vector2(x2, y2);
        // The pointer is at the start point before the press, so scripts reading it during
        // OnFingerDown see where the finger went down.
        Engine.SetPointer(x1, y1);
        // Every active Ball gets the press, whether or not it lies under the finger.
        foreach (Ball b in UnityEngine.Object.FindObjectsOfType<Ball>())
            b.gameObject.SendMessage("OnFingerDown", new FingerDownEvent { Position = from }, SendMessageOptions.DontRequireReceiver);
        const int frames = 6;
        // With i from 1 to 6 the pointer sits at 1/6, 2/6 and on to the full way: dragging (0, 0)
        // to (60, 30) visits (10, 5), (20, 10) up to (60, 30), one frame each, so the last moving
        // frame already sees the end point.
        for (int i = 1; i <= frames; i++)
        {
            Vector2 p = Vector2.Lerp(from, to, (float)i / frames);
            Engine.SetPointer(p.x, p.y);
            Engine.Step();
        }
        // Move is the whole displacement, end minus start; for the drag above it is (60, 30).
        SwipeGesture swipe = new SwipeGesture { StartPosition = from, Position = to, Move = to - from };
        foreach (Ball b in UnityEngine.Object.FindObjectsOfType<Ball>())
        {
            // Each ball gets the release before the swipe, and both arrive only after all six
            // moving frames.
            b.gameObject.SendMessage("OnFingerUp", new FingerUpEvent { Position = to }, SendMessageOptions.DontRequireReceiver);
            b.gameObject.SendMessage("OnSwipe", swipe, SendMessageOptions.DontRequireReceiver);
        }
        Engine.Step();
    }

    public static void Click(float x, float y)
    {
        // Engine.Click handles the screen point (x, y); the step lets the game answer within this
        // call.
        Engine.Click(x, y);
        Engine.Step();
    }

    // A contact between two active objects, at their midpoint.
    public static bool Hit(string a, string b)
    {
        // Both lookups are plain, so each side is the first active match, with no preference for
        // colliders.
        GameObject ga = Find(a), gb = Find(b);
        if (ga == null || gb == null) return false;
        // The contact point is the average of both positions: objects at (0, 0, 0) and (4, 2, 0)
        // meet at (2, 1, 0).
        Engine.Contact(ga, gb, (ga.transform.position + gb.transform.position) * 0.5f);
        Engine.Step();
        return true;
    }

    public static bool Key(string name)
    {
        KeyCode key;
        // With ignoreCase, "escape" and "Escape" both give KeyCode.Escape; Enum.TryParse also
        // accepts numeric text.
        if (!Enum.TryParse(name, true, out key))
        {
            Console.WriteLine("(no key \"" + name + "\")");
            return false;
        }
        Engine.PressKey(key);
        Engine.Step();
        return true;
    }

    // The app goes to the background and comes back.
    public static void Away()
    {
        // Each change of state gets its own frame, so whatever the pause handlers start runs once
        // before the resume arrives.
        Engine.ApplicationPause(true);
        Engine.Step();
        Engine.ApplicationPause(false);
        Engine.Step();
    }

    /// <summary>
    /// Unlike the other actions, which step a fixed number of frames, this runs game time for the
    /// given seconds.
    /// </summary>
    public static void Wait(float seconds) { Engine.Run(seconds); }

    // What a player sees: the scene, the shown panels, the labels, the ball's screen point, the mini-game's targets.
    public static string Look()
    {
        // The active scene's name always heads the text, so the result is never empty.
        StringBuilder sb = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
        List<string> panels = new List<string>();
        // A panel is listed when Shown, which only checks alpha up the parents; an inactive panel
        // isn't found at all.
        foreach (UIPanel p in UnityEngine.Object.FindObjectsOfType<UIPanel>())
            if (Shown(p.gameObject)) panels.Add(p.name);
        if (panels.Count > 0) sb.Append("panels: " + string.Join(", ", panels) + "\n");
        List<string> levels = new List<string>();
        // Labels under a Level object join the single levels line; other shown, non-empty labels
        // get a line each as name and text.
        foreach (UILabel l in UnityEngine.Object.FindObjectsOfType<UILabel>())
        {
            if (!Shown(l.gameObject) || string.IsNullOrEmpty(l.text)) continue;
            Transform parent = l.transform.parent;
            Level level = parent != null ? parent.GetComponent<Level>() : null;
            if (level != null)
                levels.Add(l.text + (level.locked.activeSelf ? " locked" : "") + (level.current.activeSelf ? " current" : ""));
            else
                sb.Append("  " + l.name + ": " + l.text + "\n");
        }
        if (levels.Count > 0) sb.Append("levels (tap Level N): " + string.Join(", ", levels) + "\n");
        List<string> buttons = new List<string>();
        // A button is an enabled collider on a shown object carrying NGUI's UIButton or the game's
        // Click; a collider switched off drops out of the list.
        foreach (Collider c in UnityEngine.Object.FindObjectsOfType<Collider>())
            if (c.enabled && Shown(c.gameObject) && (c.GetComponent<UIButton>() != null || c.GetComponent<Click>() != null))
                buttons.Add(c.name);
        if (buttons.Count > 0) sb.Append("buttons: " + string.Join(", ", buttons) + "\n");
        List<string> sounds = new List<string>();
        // Only sources playing a clip, as object name, clip name and volume with at most two
        // decimals; the invariant culture prints 0.5 as "0.5" under any locale.
        foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>())
            if (a.isPlaying && a.clip != null) sounds.Add(a.name + " " + a.clip.name + " " + a.volume.ToString("0.##", CultureInfo.InvariantCulture));
        if (sounds.Count > 0) sb.Append("sounds: " + string.Join(", ", sounds) + "\n");
        // The game branch needs ManagerGame's instance and a main camera; the other branch covers
        // scenes with a camera but no ManagerMenu, such as the mini-game scenes.
        if (ManagerGame.Instance != null && Camera.main != null)
        {
            GameObject ball = ManagerGame.Instance.currentBall;
            if (ball != null)
                sb.Append("ball " + ball.GetComponent<Ball>().type + " at screen " + Point(Camera.main.WorldToScreenPoint(ball.transform.position)) + "\n");
            UISprite bar = ManagerGame.Instance.timerKnockdown.foreground;
            // The fill prints as a whole percent, 0.456 giving 46, followed by Color's own text
            // form.
            sb.Append("timer bar " + Mathf.RoundToInt(bar.fillAmount * 100) + "% " + bar.color + ", time scale " + Time.timeScale.ToString("0.##", CultureInfo.InvariantCulture)
                + ", field of view " + Camera.main.fieldOfView.ToString("0.#", CultureInfo.InvariantCulture) + "\n");
            if (ManagerGame.Instance.bonus.gameObject.activeSelf) sb.Append("bonus " + ManagerGame.Instance.bonus.type + " (hit bonus BubbleBlast(Clone))\n");
            if (ManagerGame.Instance.currentEnviro != null) sb.Append("room " + ManagerGame.Instance.currentEnviro.name.Replace("(Clone)", "") + (ManagerGame.Instance.handTuto.activeSelf ? ", tutorial hand shown" : "") + "\n");
            // Each child of canettes is one square, marked pyramid when its Triangle shape is
            // active.
            foreach (Transform sq in GameObject.Find("canettes").transform)
                sb.Append("  " + sq.name + (sq.GetComponent<canScriptCS>().Triangle.activeSelf ? " (pyramid)" : "") + " at screen " + Point(Camera.main.WorldToScreenPoint(sq.position)) + "\n");
        }
        else if (ManagerMenu.Instance == null && Camera.main != null)
        {
            // Time scale prints only when it differs from 1.
            if (Time.timeScale != 1) sb.Append("time scale " + Time.timeScale.ToString(CultureInfo.InvariantCulture) + "\n");
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                Collider c = t.GetComponent<Collider>();
                Renderer r = t.GetComponent<Renderer>();
                // With a renderer, its enabled flag decides; without one, the object needs an
                // enabled collider, so empty holders are left out.
                if (r != null ? !r.enabled : c == null || !c.enabled) continue; // not seen
                Transform up = t.parent;
                // GetComponentInParent starts at the parent itself and climbs, so any collider
                // above skips this object: a Block's Square child is covered by the Block's own
                // line.
                if (up != null && up.GetComponentInParent<Collider>() != null) continue; // a part of a listed body
                Vector3 s = Camera.main.WorldToScreenPoint(t.position);
                // On screen needs z above 0, in front of the camera, and x and y inside the pixel
                // rectangle, edges included.
                bool on = s.z > 0 && s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
                sb.Append("  " + t.name + (on ? " at screen " + Point(s) : " off screen")
                    + (t.localScale.x != 1 ? " size " + t.localScale.x.ToString("0.##", CultureInfo.InvariantCulture) : "") + "\n");
            }
        }
        return sb.ToString();
    }

    // Active, and no UIPanel on the way up at alpha 0.
    static bool Shown(GameObject go)
    {
        // The walk includes the object and every ancestor, so one panel at alpha 0 anywhere above
        // hides the whole subtree, while any alpha above 0, even mid-fade, counts as shown;
        // activity itself isn't checked, as callers pass only found objects.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            UIPanel p = t.GetComponent<UIPanel>();
            if (p != null && p.alpha <= 0) return false;
        }
        return true;
    }

    static string Point(Vector3 p)
    {
        // Each axis is rounded to whole pixels and z is dropped: (412.6, 87.4, 10) gives "413 87".
        return Mathf.RoundToInt(p.x).ToString(CultureInfo.InvariantCulture) + " " + Mathf.RoundToInt(p.y).ToString(CultureInfo.InvariantCulture);
    }
}
