/*
 * Runs one level of a ball-throwing game: it loads the level's blocks and scenery from a binary
 * resource, sets the ball budget and knockdown timer from an estimated difficulty, and watches for
 * a win or a loss. Update polls the kill count against the block total, while createBall and
 * isGameOver decide after a throw whether another ball is popped or the level is lost. Losing goes
 * through LostOrAds, which may offer a rewarded video worth three more balls before the game-over
 * panel. The panels share one slide tween pattern and the isPaused flag, and item stock, money,
 * prices and persistent flags live in ManagerVars.Instance, which this class reads and writes
 * throughout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;


public class ManagerGame : MonoBehaviour
{
    /// <summary>
    /// Reset to zero in Start and in startGame. A win is only recognised when this is above zero
    /// and killCanCount equals it.
    /// </summary>
    public int totalCanCount;
    /// <summary>
    /// The setter clamps to totalCanCount and refreshes the remaining-block label. For example,
    /// with 12 blocks, assigning 15 stores 12 and the label shows 0; assigning 7 shows 5.
    /// </summary>
    public int killCanCount
    {
        get { return _killCanCount; }
        set
        {
            _killCanCount = Mathf.Min(totalCanCount, value);
            squareCount.text = (totalCanCount - _killCanCount).ToString();
        }
    }
    int _killCanCount;

    /// <summary>
    /// Each of these panels except the shop slides in and out through its TweenPosition in
    /// showPanel and hidePanel. The shop fades with a TweenAlpha.
    /// </summary>
    public UIPanel panelGoodJob;
    public UIPanel panelPause;
    public UIPanel panelGameOver;
    public UIPanel panelUnityAds;
    public UIPanel panelItems;
    public UIPanel dialogAsk4Rate;
    public UIPanel panelShop;
    public UIPanel panelEndGame;
    public UILabel labelCounterBalls;
    public UILabel squareCount;

    /// <summary>
    /// The labelShop* labels and price labels belong to the shop panel, and are refreshed by
    /// updateItemsShop. The plain labelBomb, labelDisco, labelCandy and labelChewingGum are the
    /// in-game item buttons refreshed by updateLabelsUI; their parents are shown or hidden per
    /// tutorial level.
    /// </summary>
    public UILabel labelShopBomb;
    public UILabel labelShopDisco;
    public UILabel labelShopCandy;
    public UILabel labelShopChewingGum;
    public UILabel labelBombPrice;
    public UILabel labelDiscoPrice;
    public UILabel labelCandyPrice;
    public UILabel labelGumPrice;
    public UILabel labelBomb;
    public UILabel labelDisco;
    public UILabel labelCandy;
    public UILabel labelChewingGum;

    /// <summary>
    /// Set by the pause, good job, game over and ads flows. While true, Update skips the bonus roll
    /// and the win check, and createBall pops no ball. Time is frozen only by pauseGame, not by
    /// this flag.
    /// </summary>
    public bool isPaused;

    /// <summary>
    /// Assigned in Awake, so Instance refers to the most recently awakened ManagerGame.
    /// </summary>
    static ManagerGame instance;

    public static ManagerGame Instance { get { return instance; } }

    /// <summary>
    /// ballCount is the remaining throws shown in labelCounterBalls. startBall keeps the level's
    /// starting budget so the extra-life bonus can restore it.
    /// </summary>
    public int ballCount;

    public int startBall;

    /// <summary>
    /// popBall moves the previous currentBall into oldBall before cloning a new one. showGameOver
    /// hides oldBall.
    /// </summary>
    public GameObject currentBall;
    public GameObject oldBall;

    public GameObject currentCanGroup;
    /// <summary>
    /// Disabled while the rating dialog is open, so taps don't reach the scene behind it. Escape
    /// closes the dialog and re-enables them.
    /// </summary>
    public Collider[] ask4rateDisabled;
    public GameObject Square;
    public GameObject salle;
    public GameObject currentEnviro;
    public GameObject bibliotheque;
    public GameObject laboratoire;
    /// <summary>
    /// Filled by loadLevel with every spawned block. EstimateDifficulty reads it for the farthest
    /// block distance.
    /// </summary>
    List<GameObject> squares;
    /// <summary>
    /// Index 0 is the money label on the good job panel and index 1 is the one in the shop; buy
    /// animates both.
    /// </summary>
    public UILabel[] labelMoney;

    public Bonus bonus;

    public UILabel message;

    public GameObject particleHit;
    public GameObject particleBoom;
    public GameObject particlePoof;

    public GameObject handTuto;
    public GameObject crossTuto;

    public UILabel labelLevelPause;

    public TimerKnockdown timerKnockdown;

    public GameObject AdsBannerShop;

    /// <summary>
    /// Submitted to PluginScript when a level is won with 3 seconds or less left on the knockdown
    /// timer.
    /// </summary>
    [achievment]
    public string achievement_clock;

    /// <summary>
    /// Set once a rewarded video has granted extra balls, so LostOrAds offers the video at most
    /// once per startGame.
    /// </summary>
    private bool video_used = false;

    private void Awake()
    {
        // The game runs at double speed; unpauseGame restores this same value of 2 rather than 1.
        Time.timeScale = 2.0f;
        instance = this;
    }

    void Start()
    {
        // The first startGame runs here, after every Awake, so ManagerVars, SoundManager and the
        // other singletons exist by then. initMode then shows or hides the item panel for the game
        // mode, and both ad slots are hidden.
        SoundManager.Instance.stopMusic(1);
        totalCanCount = 0;
        startGame();
        initMode();
        PluginScript.Instance.hidePub(0);
        PluginScript.Instance.hidePub(1);
    }

    public bool isBiblio = false;

    /// <summary>
    /// Pops a fresh ball before startGame. startGame itself only pops one when it finds no Ball in
    /// the scene.
    /// </summary>
    public void ClickGameOverRetry()
    {
        isPaused = false;
        hidePanel(panelGameOver);
        popBall();
        startGame();
    }

    public void ClickGoodJobRetry()
    {
        isPaused = false;
        hidePanel(panelGoodJob);
        startGame();
    }

    void Update ()
    {
        // Escape acts on the topmost open layer in this order: rating dialog, video offer, shop,
        // good job (advance), game over (retry), then pause toggling.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (dialogAsk4Rate.gameObject.activeSelf)
            {
                hidePanel(dialogAsk4Rate);
                foreach (var c in ask4rateDisabled)
                    c.enabled = true;
            }
            else if (panelUnityAds.gameObject.activeSelf)
            {
                // Pack and level are shown 1-based and zero-padded, so pack index 0 and level
                // index 4 produce "0001-0005".
                int pack = ManagerVars.Instance.currentPack + 1;
                int level = ManagerVars.Instance.currentLevel + 1;
                PluginScript.Instance.track("Video/Game/" + pack.ToString("0000")  + "-" + level.ToString("0000") + "/Yes");
                UnityAdsManager.I.CancelAds();
            }
            else if (panelShop.gameObject.activeSelf)
            {
                hideShop();
            }
            else if (panelGoodJob.gameObject.activeSelf)
            {
                ClickGoodjobNext();
            }
            else if (panelGameOver.gameObject.activeSelf)
            {
                ClickGameOverRetry();
            }
            else if (!isPaused)
            {
                ClickPause();
            }
            else
                ClickPauseContinue();
        }

        // factor_bonus counts up from zero after each startGame. Once it passes the random 2–5
        // second delay, every unpaused frame rolls 0–19, and in knockdown mode a roll of 5
        // displays the bonus. factor_bonus isn't reset here, so the roll keeps happening each
        // frame.
        if (!isPaused)
        {
            factor_bonus += Time.deltaTime;
            if (factor_bonus > next_bonus)
            {
                int p = UnityEngine.Random.Range(0, 20);
                if (p == 5 && ManagerVars.Instance.gameMode == EnumGameMode.KNOCKDOWN)
                {
                    bonus.display();
                }
            }

            // showGoodJob sets isPaused first thing, which stops this check from firing again on
            // the next frame.
            if (killCanCount == totalCanCount && totalCanCount > 0)
            {
                showGoodJob();
            }
        }
    }

    /// <summary>
    /// The item panel is only visible in knockdown mode. Any mode other than these two leaves it as
    /// it was.
    /// </summary>
    void initMode()
    {
        switch (ManagerVars.Instance.gameMode)
        {
            case EnumGameMode.CLASSIC:
                panelItems.gameObject.SetActive(false);
                break;
            case EnumGameMode.KNOCKDOWN:
                panelItems.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Performs the same win check as Update and the same 1-in-20 bonus roll, but without the timed
    /// delay, so a roll happens on every call.
    /// </summary>
    void Updates ()
	{
		if (isPaused)
            return;

        if (killCanCount == totalCanCount && totalCanCount > 0)
        {
            showGoodJob();
        }

        int rn = UnityEngine.Random.Range(0, 20);
        if (rn == 5 && ManagerVars.Instance.gameMode == EnumGameMode.KNOCKDOWN)
        {
            bonus.display();
        }
	}

    /// <summary>
    /// Returns a uniformly random value of any enum type.
    /// </summary>
    private static T GetRandomValue<T>()

    {
        Array values = Enum.GetValues(typeof(T));

        return (T)values.GetValue(UnityEngine.Random.Range(0, values.Length));
    }

    /// <summary>
    /// Restarts the current level. It resets per-level state, applies the tutorial setup, rebuilds
    /// the scenery and blocks, derives the ball count and timer from difficulty, and finally makes
    /// sure a ball is ready to throw.
    /// </summary>
    void startGame()
    {
        // Clearing the flag allows the rewarded video to be offered once again on this attempt.
        video_used = false;
        totalCanCount = 0;

        updateLabelsUI();

        isPaused = false;

        int pack = ManagerVars.Instance.currentPack + 1;
        int level = ManagerVars.Instance.currentLevel + 1;
        PluginScript.Instance.track("StartLevel/" + pack.ToString("0000") + "-" + level.ToString("0000"));

        NGUITools.SetActive(handTuto, false);
        NGUITools.SetActive(crossTuto, false);

        // In pack 0 the first five levels act as a tutorial. Each one reveals one more item
        // button, points the hand at it, and makes only that item infinite. Every other level
        // clears all four infinite flags.
        if (ManagerVars.Instance.currentPack == 0)
        {
            switch (ManagerVars.Instance.currentLevel)
            {
                case 0:
                    // Level 0 hides all item buttons and loops the hand from (40,-300) up to
                    // (40,-160), the same path as showTuto1.
                    showTuto(new Vector3(40, -300), new Vector3(40, -160), UITweener.Style.Loop);
                    labelDisco.transform.parent.gameObject.SetActive(false);
                    labelChewingGum.transform.parent.gameObject.SetActive(false);
                    labelBomb.transform.parent.gameObject.SetActive(false);
                    labelCandy.transform.parent.gameObject.SetActive(false);
                    break;
                case 1:
                    labelDisco.transform.parent.gameObject.SetActive(false);
                    labelChewingGum.transform.parent.gameObject.SetActive(true);
                    labelBomb.transform.parent.gameObject.SetActive(false);
                    labelCandy.transform.parent.gameObject.SetActive(false);
                    // The hand ping-pongs between a point 25 units right of and below the button
                    // and the button itself. A button at (100,-400) gives a start of (125,-425).
                    Vector3 posW = labelChewingGum.transform.parent.localPosition;
                    Vector3 posF = new Vector3(posW.x + 25, posW.y - 25);
                    showTuto(posF, posW, UITweener.Style.PingPong);
                    ManagerVars.Instance.infinite_bomb.val = false;
                    ManagerVars.Instance.infinite_candy.val = false;
                    ManagerVars.Instance.infinite_disco.val = false;
                    ManagerVars.Instance.infinite_gum.val = true;
                    break;
                case 2:
                    labelDisco.transform.parent.gameObject.SetActive(true);
                    labelChewingGum.transform.parent.gameObject.SetActive(true);
                    labelBomb.transform.parent.gameObject.SetActive(false);
                    labelCandy.transform.parent.gameObject.SetActive(false);
                    posW = labelDisco.transform.parent.localPosition;
                    posF = new Vector3(posW.x + 25, posW.y - 25);
                    showTuto(posF, posW, UITweener.Style.PingPong);
                    ManagerVars.Instance.infinite_bomb.val = false;
                    ManagerVars.Instance.infinite_candy.val = false;
                    ManagerVars.Instance.infinite_disco.val = true;
                    ManagerVars.Instance.infinite_gum.val = false;
                    break;
                case 3:
                    labelDisco.transform.parent.gameObject.SetActive(true);
                    labelChewingGum.transform.parent.gameObject.SetActive(true);
                    labelBomb.transform.parent.gameObject.SetActive(false);
                    labelCandy.transform.parent.gameObject.SetActive(true);
                    posW = labelCandy.transform.parent.localPosition;
                    posF = new Vector3(posW.x + 25, posW.y - 25);
                    showTuto(posF, posW, UITweener.Style.PingPong);
                    ManagerVars.Instance.infinite_bomb.val = false;
                    ManagerVars.Instance.infinite_candy.val = true;
                    ManagerVars.Instance.infinite_disco.val = false;
                    ManagerVars.Instance.infinite_gum.val = false;
                    break;
                case 4:
                    labelDisco.transform.parent.gameObject.SetActive(true);
                    labelChewingGum.transform.parent.gameObject.SetActive(true);
                    labelBomb.transform.parent.gameObject.SetActive(true);
                    labelCandy.transform.parent.gameObject.SetActive(true);
                    posW = labelBomb.transform.parent.localPosition;
                    posF = new Vector3(posW.x + 25, posW.y - 25);
                    showTuto(posF, posW, UITweener.Style.PingPong);
                    ManagerVars.Instance.infinite_bomb.val = true;
                    ManagerVars.Instance.infinite_candy.val = false;
                    ManagerVars.Instance.infinite_disco.val = false;
                    ManagerVars.Instance.infinite_gum.val = false;
                    break;
                case 5:
                    ManagerVars.Instance.infinite_bomb.val = false;
                    ManagerVars.Instance.infinite_candy.val = false;
                    ManagerVars.Instance.infinite_disco.val = false;
                    ManagerVars.Instance.infinite_gum.val = false;
                    // The gift is guarded by a persistent flag, so the 3 disco, 5 gum, 1 bomb and
                    // 2 candy are granted only the first time level 5 of pack 0 starts.
                    if (!ManagerVars.Instance.gaveBonus.val)
                    {
                        ManagerVars.Instance.gaveBonus.val = true;
                        ManagerVars.Instance.addDisco(3);
                        ManagerVars.Instance.addChewingGum(5);
                        ManagerVars.Instance.addBomb(1);
                        ManagerVars.Instance.addCandy(2);
                    }
                    break;
                default:
                    ManagerVars.Instance.infinite_bomb.val = false;
                    ManagerVars.Instance.infinite_candy.val = false;
                    ManagerVars.Instance.infinite_disco.val = false;
                    ManagerVars.Instance.infinite_gum.val = false;
                    break;
            }

            updateLabelsUI();
        }
        else
        {
            ManagerVars.Instance.infinite_bomb.val = false;
            ManagerVars.Instance.infinite_candy.val = false;
            ManagerVars.Instance.infinite_disco.val = false;
            ManagerVars.Instance.infinite_gum.val = false;
        }

        // DestroyImmediate removes the old scenery before loadLevel instantiates the new one, so
        // the two never exist together.
        if (currentEnviro != null)
        {
            DestroyImmediate(currentEnviro);
        }

		loadLevel(ManagerVars.Instance.currentPack, ManagerVars.Instance.currentLevel);
        currentEnviro.gameObject.SetActive(true);

        // The difficulty is scaled by 1.25 and floored. A difficulty of 9 gives floor(11.25) = 11
        // balls.
        int diff = EstimateDifficulty();
        ballCount = Mathf.FloorToInt(diff * 1.25f);

        // The first six levels of pack 0 ignore the estimate and get exactly 10 balls.
        if (ManagerVars.Instance.currentLevel < 6 && ManagerVars.Instance.currentPack == 0)
            ballCount = 10;

        updateLabelsUI();

        // The timer is ten seconds per difficulty point with a 60 second floor. Difficulty 4 gives
        // 60 s, and difficulty 9 gives 90 s.
        timerKnockdown.SetTimerLength(Mathf.Max((diff * 10.0f), 60.0f));
        timerKnockdown.startWrite();

        // Assigning this through the setter also refreshes the remaining-block label for the new
        // level.
        killCanCount = 0;

        startBall = ballCount;

        bonus.hide();

        // Picks a new random 2–5 second delay before Update starts rolling for a bonus.
        next_bonus = UnityEngine.Random.Range(2f, 5f);
        factor_bonus = 0f;

        squareTalk();

		SoundManager.Instance.playMusic (SoundType.MUSIC_INGAME, 1, 0f);

        // A ball is only popped when no Ball component exists in the scene, so a retry that
        // already popped one doesn't get a second.
        var balls = FindObjectsOfType<Ball>();
        if (balls.Length <= 0)
            popBall();
    }

    /// <summary>
    /// Combines the block count with the distance of the farthest block from the main camera, using
    /// integer division for the first part. For example, 12 blocks give 5*12/10 = 6, and a farthest
    /// block at 30 units adds floor(5*30/50) = 3, for a total of 9.
    /// </summary>
    int EstimateDifficulty()
    {
        int res = 5 * totalCanCount / 10;

        float dist = 0.0f;

        foreach (var s in squares)
        {
            // Throws if squares is still null, so this needs loadLevel to have run first.
            float d = Mathf.Abs(Vector3.Distance(s.transform.position, Camera.main.transform.position));
            if (dist < d)
                dist = d;
        }

        res += Mathf.FloorToInt(5.0f * dist / 50.0f);

        return res;
    }

    /// <summary>
    /// Each item label shows the infinity sign when that item is infinite, and otherwise its stock
    /// count. The ball label shows ballCount.
    /// </summary>
    public void updateLabelsUI()
    {
        labelBomb.text = ManagerVars.Instance.hasInfinitBomb() ? "∞" : string.Empty + ManagerVars.Instance.getNbBomb();
        labelCandy.text = ManagerVars.Instance.hasInfinitCandy() ? "∞" : string.Empty + ManagerVars.Instance.getNbCandy();
        labelChewingGum.text = ManagerVars.Instance.hasInfinitChewing() ? "∞" : string.Empty + ManagerVars.Instance.getNbChewingGum();
        labelDisco.text = ManagerVars.Instance.hasInfinitDisco() ? "∞" : string.Empty + ManagerVars.Instance.getNbDisco();
        labelCounterBalls.text = string.Empty + ballCount;
    }

    /// <summary>
    /// Builds a level from Resources/Levels/new_levels/&lt;index&gt;. It clears the old blocks,
    /// reads the binary layout, instantiates the matching scenery, then spawns and decorates one
    /// block per stored position, recording each in squares.
    /// </summary>
    private void loadLevel(int _pack, int _level)
    {
        if (squares != null)
        {
            squares.Clear();
        }
        else
        {
            squares = new List<GameObject>();
        }

        // The block container is looked up by name on every load, so the scene must contain an
        // object named "canettes".
        currentCanGroup = GameObject.Find("canettes");

        // Destroy is deferred to the end of the frame, so childCount stays fixed while this loop
        // runs. The old blocks also remain children for the rest of this frame.
        for (int i = 0; i < currentCanGroup.transform.childCount; i++)
        {
            Destroy(currentCanGroup.transform.GetChild(i).gameObject);
        }

        // The index flattens pack and level. Pack 2, level 4 maps to 2*LEVEL_PER_PACK + 4.
        int levelIndex = ((_pack * ManagerVars.Instance.LEVEL_PER_PACK) + _level);

        // Throws if no TextAsset exists under that name.
        TextAsset bindata = Resources.Load("Levels/new_levels/" + levelIndex) as TextAsset;
        Stream stream = new MemoryStream(bindata.bytes);
        BinaryReader reader = new BinaryReader(stream);
        reader.BaseStream.Seek(0, SeekOrigin.Begin);

        // The layout is read in order: an Int32 block count, then that many X/Y/Z float triples,
        // then scenery position and rotation as two more triples. Optional trailing sections
        // follow: a bool, one Int32 type code per block, and a tag string.
        int numCubes = reader.ReadInt32();

        List<Vector3> cubes = new List<Vector3>();

        List<EnumBoxType> types = new List<EnumBoxType>();

        for (int i = 0; i < numCubes; i++)
        {
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            float z = reader.ReadSingle();
            cubes.Add(new Vector3(x, y, z));
        }

        // The arguments are evaluated left to right, so the three reads fill x, y and z in file
        // order.
        Vector3 enviro_pos = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        Vector3 enviro_rot = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());

        // Files that end before this byte are classroom levels.
        try
        {
            this.isBiblio = reader.ReadBoolean();
        }
        catch (EndOfStreamException)
        {
            this.isBiblio = false;
        }

        // The classroom scenery is used unless the file flags the library. It is also used for
        // level indexes below 6 when not coming from the generator.
        if (!(this.isBiblio) || (levelIndex < 6 && !ManagerVars.Instance.FromGenerator))
        {
            currentEnviro = Instantiate(salle);
        }
        else
        {
            currentEnviro = Instantiate(bibliotheque);
        }

        
        // When true, every block is treated as SQUARE regardless of any type data.
        bool bypass = false;
        // Only SQUARE and TRIANGLE codes are kept, so types can end up shorter than numCubes.
        // Indexing types[i] below relies on every stored code being one of these two.
        if (reader.BaseStream.Position < reader.BaseStream.Length)
        {
            for (int i = 0; i < numCubes; i++)
            {
                int ctype = reader.ReadInt32();
               
                if (ctype == (int)EnumBoxType.SQUARE || ctype == (int)EnumBoxType.TRIANGLE)
                {
                    types.Add((EnumBoxType)ctype);
                }
            }

        }
        else 
        {
            bypass = true;
        }

        // The optional tag is read with BinaryReader.ReadString, which expects a length-prefixed
        // string. A "Laboratoire" tag replaces whichever scenery was just chosen, and any other
        // tag keeps it.
        if (reader.BaseStream.Position < reader.BaseStream.Length)
        {
            string level_tag = string.Empty;
            try
            {
                level_tag = reader.ReadString();
            }
            catch (EndOfStreamException)
            {}
            switch (level_tag)
            {
                case "Laboratoire":
                    DestroyImmediate(currentEnviro);
                    currentEnviro = Instantiate(laboratoire);
                    break;
            }
        }


        // The scenery is activated and then placed with the pose read from the file.
        currentEnviro.gameObject.SetActive(true);

        currentEnviro.transform.localPosition = enviro_pos;
        currentEnviro.transform.localEulerAngles = enviro_rot;

        // With no type data at all, every block falls back to SQUARE decoration.
        if (types.Count == 0)
            bypass = true;

        // Each block is parented under canettes before its local position is set, so the stored
        // coordinates are relative to that container.
        for (int i = 0; i < numCubes; i++)
        {
            GameObject newSqr = Instantiate(Square);
            newSqr.name = "Square " + i;
            newSqr.transform.parent = currentCanGroup.transform;
            // Init runs before the block is positioned, typed and decorated.
            newSqr.GetComponent<canScriptCS>().Init();
            newSqr.transform.localPosition = cubes[i];
            newSqr.transform.rotation = Quaternion.Euler(90, 90, 0);

            // The type must be set here because the decoration branch below depends on it.
            newSqr.GetComponent<canScriptCS>().type = bypass ? EnumBoxType.SQUARE : types[i];
            // SQUARE blocks get a random accessory under child 0 plus a body. A "hair" accessory
            // forces body index 2, so the main array needs at least three entries.
            if (bypass || types[i] == EnumBoxType.SQUARE)
            {
                GameObject misc = Instantiate(ManagerSquares.Instance.misc[UnityEngine.Random.Range(0, ManagerSquares.Instance.misc.Length)]);
                misc.transform.parent = newSqr.transform.GetChild(0).transform;
                misc.transform.localPosition = Vector3.zero;
                misc.transform.localScale = new Vector3(1,1,1);
                misc.transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));
                // Shadows are turned off on every decoration mesh, here and in the other branches.
                misc.GetComponentInChildren<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

                GameObject main = null;
                if (misc.name.Contains("hair"))
                {
                    main = Instantiate(ManagerSquares.Instance.main[2]);
                }
                else
                {
                    main = Instantiate(ManagerSquares.Instance.main[UnityEngine.Random.Range(0, ManagerSquares.Instance.main.Length)]);
                }
                main.transform.parent = newSqr.transform.GetChild(0).transform;
                main.transform.localPosition = Vector3.zero;
                main.transform.localScale = new Vector3(1, 1, 1);
                main.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                main.GetComponentInChildren<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }
            else
            {
                // TRIANGLE blocks are decorated under child 1 instead, with a fixed offset that
                // lines the triangle up with that child.
                GameObject tri = Instantiate(ManagerSquares.Instance.triangle[UnityEngine.Random.Range(0, ManagerSquares.Instance.triangle.Length)]);
                tri.transform.parent = newSqr.transform.GetChild(1).transform;
                tri.transform.localPosition = new Vector3(0.48f, -0.155f, 0);
                tri.transform.localScale = Vector3.one;
                tri.transform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
                tri.GetComponentInChildren<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }
            
            // squares is the list that EstimateDifficulty measures against the camera.
            squares.Add(newSqr);
        }
        reader.Close();
        stream.Close();
	}

    /// <summary>
    /// Activates the panel and slides it from x = -600 to 0 over 0.3 s. Unless withAds is false, ad
    /// slot 1 is shown once the slide finishes.
    /// </summary>
    public void showPanel(UIPanel panel, bool withAds = true)
    {
        panel.gameObject.SetActive(true);

        var tween = panel.GetComponent<TweenPosition>();
        tween.from.x = -600;
        tween.to.x = 0;
        tween.duration = 0.3f;
        tween.ResetToBeginning();
        // Clearing the callbacks drops the deactivate handler left by a previous hidePanel.
        // Without this, the panel would switch itself off as soon as it finished sliding in.
        tween.onFinished.Clear();

        if (withAds)
            tween.AddOnFinished(() => { PluginScript.Instance.showPub(1, 0, 0); });
        
        tween.PlayForward();
    }

    /// <summary>
    /// Hides ad slot 1 right away, slides the panel from 0 back to -600, and deactivates it when
    /// the tween ends. Setting from.x to 0 is also what showGameOver's guard checks on the ads
    /// panel.
    /// </summary>
    void hidePanel(UIPanel panel)
    {
        PluginScript.Instance.hidePub(1);

        var tween = panel.GetComponent<TweenPosition>();
        tween.to.x = -600;
        tween.from.x = 0;
        tween.duration = 0.3f;

        tween.ResetToBeginning();
        tween.onFinished.Clear();
        tween.AddOnFinished(() => { panel.gameObject.SetActive(false); });
        tween.PlayForward();
    }

    /// <summary>
    /// Opens the shop with a forward alpha fade. It shows ad slot 0 and the shop banner in place of
    /// slot 1.
    /// </summary>
    public void showShop()
    {
        // Clearing the infinite flags means the shop and item labels show real stock counts from
        // this point on.
        ManagerVars.Instance.infinite_bomb.val = false;
        ManagerVars.Instance.infinite_candy.val = false;
        ManagerVars.Instance.infinite_disco.val = false;
        ManagerVars.Instance.infinite_gum.val = false;

        int pack = ManagerVars.Instance.currentPack + 1;
        int level = ManagerVars.Instance.currentLevel + 1;
        // When the good job panel is open, the tracked event is just "GoodJob". Otherwise it is a
        // GameOver/Shop event carrying the padded pack and level.
        PluginScript.Instance.track(panelGoodJob.gameObject.activeSelf ? "GoodJob" : "GameOver/Shop/" + pack.ToString("0000") + "-" + level.ToString("0000"));

        PluginScript.Instance.hidePub(1);
        labelMoney[1].text = string.Empty + ManagerVars.Instance.getMoney();
        updateItemsShop();

        panelShop.gameObject.SetActive(true);
        panelShop.GetComponent<TweenAlpha>().onFinished.Clear();
        panelShop.GetComponent<TweenAlpha>().PlayForward();

        PluginScript.Instance.showPub(0, 0, 0);

        AdsBannerShop.SetActive(true);
    }

    /// <summary>
    /// Reverses the shop fade. When the fade ends, the panel is deactivated and ad slot 1 comes
    /// back.
    /// </summary>
    public void hideShop()
    {
        PluginScript.Instance.hidePub(0);

        var anim = panelShop.GetComponent<TweenAlpha>();
        anim.AddOnFinished(() => { panelShop.gameObject.SetActive(false);  PluginScript.Instance.showPub(1, 0, 0); });
        anim.PlayReverse();

        AdsBannerShop.SetActive(false);
    }

    /// <summary>
    /// Handles a won level. It is also reached from LostOrAds when the level has no blocks.
    /// </summary>
    public void showGoodJob()
    {
        // Setting this first stops Update from calling showGoodJob again on later frames.
        isPaused = true;

        CameraEffect.StopEffect();

        int pack = ManagerVars.Instance.currentPack + 1;
        int level = ManagerVars.Instance.currentLevel + 1;

        PluginScript.Instance.track("GoodJob/" + pack.ToString("0000") + "-" + level.ToString("0000") + "/" + ballCount.ToString("00"));

        timerKnockdown.StopTicTac();

        // With rating prompts enabled and outside the generator, each win increments askInGame. A
        // win that finds it at 9 or more shows the rating dialog instead, resets the counter,
        // disables the colliders and returns early. That early return skips the jingle,
        // achievements, reward and good job panel for that win.
        if (ManagerVars.Instance.showAsk4Rate.val && !ManagerVars.Instance.FromGenerator)
        {
            if (ManagerVars.Instance.askInGame.val >= 9)
            {
                showPanel(dialogAsk4Rate, false);
                ManagerVars.Instance.askInGame.val = 0;
                foreach (var c in ask4rateDisabled)
                    c.enabled = false;

                return;
            } else
            {
                ManagerVars.Instance.askInGame.val++;
                ManagerVars.Instance.alreadyAsked = true;
            }
        }

        SoundManager.Instance.playSound(SoundType.JINGLE_VICTORY, 0.3f);

        if (ManagerVars.Instance.currentPack == 0 && ManagerVars.Instance.currentLevel == 0 && !ManagerVars.Instance.FromGenerator)
            ManagerAchievements.Instance.unlockAchivements(0);

        if (ManagerVars.Instance.currentPack == 0 && ManagerVars.Instance.currentLevel == 19 && !ManagerVars.Instance.FromGenerator)
            ManagerAchievements.Instance.unlockAchivements(5);

        SoundManager.Instance.stopMusic(0);

        killAllBalls();

        labelMoney[0].text = string.Empty + ManagerVars.Instance.getMoney();
        // The label counts up from the old balance to old + 10 after a 1 s delay. The coins
        // themselves are added immediately on the next line.
        StartCoroutine(animAddMoney(ManagerVars.Instance.getMoney(), ManagerVars.Instance.getMoney() + 10, labelMoney[0], 1f));
        ManagerVars.Instance.addMoney(10);

        message.transform.parent.gameObject.SetActive(false);

        // The panel only opens while the rating dialog is inactive, and in that case it opens with
        // ads.
        if (!dialogAsk4Rate.isActiveAndEnabled)
            showPanel(panelGoodJob, !dialogAsk4Rate.isActiveAndEnabled);

        // The clock achievement is granted for finishing with 3 seconds or less remaining.
        if (timerKnockdown.GetTimer() <= 3.0f)
            PluginScript.Instance.submitAchievement(achievement_clock);

        // Only real levels, not generator levels, count toward finishedLevel.
        if (!ManagerVars.Instance.FromGenerator)
            ManagerVars.Instance.finishedLevel.val++;
    }

    /// <summary>
    /// Offers the rewarded video: it pauses play and the music and slides in the ads panel without
    /// a banner. It does nothing once the end-game panel is up.
    /// </summary>
    public void showUnityAds()
    {
        if (panelEndGame.gameObject.activeSelf)
            return;

        isPaused = true;
        SoundManager.Instance.pauseMusic(0);

        showPanel(panelUnityAds, false);
    }

    /// <summary>
    /// Declining the video hides the ads panel first. hidePanel sets the tween's from.x to 0, which
    /// lets showGameOver's guard pass.
    /// </summary>
    public void closeUnityAds()
    {
        hidePanel(panelUnityAds);
        showGameOver();
    }

    /// <summary>
    /// Accepting the video resumes play with three extra balls and a new ball ready. It also
    /// restarts the knockdown timer and music.
    /// </summary>
    public void ContinueUnityAds()
    {
        CameraEffect.StopEffect();

        isPaused = false;
        hidePanel(panelUnityAds);
        ballCount += 3;
        popBall();

        timerKnockdown.SetTimer();
        timerKnockdown.resumeWrite();

        SoundManager.Instance.resumeMusic(0);

        updateLabelsUI();

        // Blocks a second video offer until the next startGame.
        video_used = true;
    }

    /// <summary>
    /// Ends the level as lost: it pauses, plays the defeat jingle, removes thrown balls and slides
    /// in the game-over panel with ads.
    /// </summary>
    public void showGameOver()
    {
        if (panelUnityAds.gameObject.activeSelf)
        {
            // While the ads panel's tween is enabled with a non-zero start x, which is how
            // showPanel sets it up, the call is ignored. This keeps game over from stacking on top
            // of an ads panel that is being shown.
            TweenPosition t = panelUnityAds.GetComponent<TweenPosition>();
            if (t.isActiveAndEnabled && t.from.x != 0)
                return;
        }
        // A second call while the game-over panel is already open does nothing.
        if (panelGameOver.gameObject.activeSelf)
            return;

        isPaused = true;

        SoundManager.Instance.playSound(SoundType.JINGLE_DEFEAT, 0.3f);

        killAllBalls();
        
        message.transform.parent.gameObject.SetActive(false);
        // The ball popped before the current one is hidden.
        if (oldBall != null)
            oldBall.gameObject.SetActive(false);

        showPanel(panelGameOver);

        SoundManager.Instance.stopMusic(0);
    }

    /// <summary>
    /// Ignored when already paused or while a camera effect is playing. Otherwise it opens the
    /// pause panel with the level number and freezes time.
    /// </summary>
    public void ClickPause()
    {
        if (isPaused || CameraEffect.Playing)
            return;

        showPanel(panelPause);
        // The "%1s" placeholder in the translated text becomes "pack - level", 1-based, for
        // example "1 - 5".
        labelLevelPause.text = TextManager.translate["res_level"].Replace("%1s", (ManagerVars.Instance.currentPack + 1) + " - " + (ManagerVars.Instance.currentLevel + 1));
        pauseGame();
        isPaused = true;
    }

    /// <summary>
    /// A timeScale of zero freezes physics, WaitForSeconds and the deltaTime-based code in this
    /// class, including the bonus delay and animAddMoney.
    /// </summary>
    private void pauseGame()
    {
        Time.timeScale = 0;
    }

    private void unpauseGame()
    {
        Time.timeScale = 2;
    }

    /// <summary>
    /// Moves on from a won level. From the generator it reloads the Generator scene. After the last
    /// level of the last pack it shows the end-game panel. Otherwise it advances ManagerVars to the
    /// next level and restarts.
    /// </summary>
    public void ClickGoodjobNext()
    {
        if (ManagerVars.Instance.FromGenerator)
        {
            SceneManager.LoadScene("Generator");
            return;
        }

        if (ManagerVars.Instance.currentLevel == ManagerVars.Instance.LEVEL_PER_PACK - 1 && ManagerVars.Instance.currentPack == ManagerVars.Instance.PACKS_COUNT - 1)
        {
            showPanel(panelEndGame, false);
            hidePanel(panelGoodJob);
            return;
        }

        // Restores the running speed of 2 in case the game was paused before advancing.
        unpauseGame();

        isPaused = false;

        ManagerVars.Instance.levelNext();

        hidePanel(panelGoodJob);

        startGame();
    }



    /// <summary>
    /// Unfreezes time and closes the pause panel. The knockdown timer only resumes in knockdown
    /// mode.
    /// </summary>
    public void ClickPauseContinue()
    {
        isPaused = false;

        unpauseGame();
        if (ManagerVars.Instance.gameMode == EnumGameMode.KNOCKDOWN)
            timerKnockdown.resumeWrite();
        hidePanel(panelPause);
    }

    /// <summary>
    /// Thrown balls are removed before the level reloads, which keeps them out of the new layout.
    /// </summary>
    public void ClickPauseRetry()
    {
        killAllBalls();

        isPaused = false;

        unpauseGame();

        hidePanel(panelPause);

        startGame();
    }

    /// <summary>
    /// Each block is told to look at the blackboard with a random argument of 1 or 2, since the
    /// integer Range excludes its upper bound.
    /// </summary>
    private void StartSoleil()
    {
        int c = currentCanGroup.transform.childCount;
        for (int i = 0; i < c; i++)
        {
            currentCanGroup.transform.GetChild(i).GetComponent<canScriptCS>().lookToBlackboard(UnityEngine.Random.Range(1, 3));
        }

    }

    /// <summary>
    /// Goes through the blocks in child order. Each one that is looking at the blackboard and not
    /// yet hit has a 1-in-10 chance to show an exclamation, and the loop stops after the first one
    /// shown.
    /// </summary>
    public void tryLookToClass()
    {
        int c = currentCanGroup.transform.childCount;
        for (int i = 0; i < c; i++)
        {
            if (currentCanGroup.transform.GetChild(i).GetComponentInChildren<canScriptCS>().isLookingToBlackboard && !currentCanGroup.transform.GetChild(i).GetComponent<canScriptCS>().hasBeenHit)
            {
                if (UnityEngine.Random.Range(0, 10) == 5)
                {
                    currentCanGroup.transform.GetChild(i).GetComponentInChildren<canScriptCS>().showExclamation();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns true as soon as one block is not looking at the blackboard. It returns false when
    /// all of them are, or when the container has no children.
    /// </summary>
    public bool isLookingToClass()
    {
        int c = currentCanGroup.transform.childCount;
        for (int i = 0; i < c; i++)
        {
            if (!currentCanGroup.transform.GetChild(i).GetComponent<canScriptCS>().isLookingToBlackboard)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts the delayed step that either pops the next ball or checks for a loss.
    /// </summary>
    public void createNewBall()
    {
        StartCoroutine(createBall());
    }

    /// <summary>
    /// Waits for the delay, then moves the label from the start value to the target over about one
    /// second of scaled time, flooring each step. Going from 40 to 50, a frame at _d = 0.35 shows
    /// floor(43.5) = 43. Lerp clamps, so the last frame shows exactly 50. At a timeScale of 2 this
    /// takes about half a real second, and while paused it stalls.
    /// </summary>
    IEnumerator animAddMoney(int currentMoney, int targetMoney, UILabel label, float delay)
    {
        float _d = 0;
        float _current = currentMoney;

        yield return new WaitForSeconds(delay);

        while (_d < 1.0f)
        {
            _d += Time.deltaTime / 1.0f;
            _current = Mathf.FloorToInt(Mathf.Lerp(currentMoney, targetMoney, _d));
            label.text = _current.ToString();

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// After 2 scaled seconds, an empty ball budget starts the loss check. Otherwise a new ball is
    /// popped, unless the game is paused by then.
    /// </summary>
    IEnumerator createBall()
    {
        yield return new WaitForSeconds(2.0f);

        if (ballCount == 0)
        {
            StartCoroutine(isGameOver());
        }
        else if (!isPaused)
        {
            popBall();
        }
    }

    /// <summary>
    /// Decides a loss once things settle. It waits 2 s, then waits frame by frame while any block
    /// snapshot reports moving (at most 10000 frames), then waits 0.2 s more.
    /// </summary>
    IEnumerator isGameOver()
    {
        yield return new WaitForSeconds(2.0f);
        // This local list of canScriptCS hides the squares field and only covers blocks that exist
        // at this moment.
        var squares = new List<canScriptCS>(FindObjectsOfType<canScriptCS>());
        for (int nbtry = 0; squares.FindAll(_c => _c.moving).Count > 0 && nbtry < 10000; ++nbtry)
            yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.2f);

        // It is only a loss if blocks remain, the level has blocks, no good job panel is open, and
        // the timer hasn't already ended the level.
        if (killCanCount != totalCanCount && totalCanCount > 0 && !panelGoodJob.gameObject.activeSelf && !timerKnockdown.over)
        {
            int pack = ManagerVars.Instance.currentPack + 1;
            int level = ManagerVars.Instance.currentLevel + 1;
            PluginScript.Instance.track("GameOver/Balls/" + pack.ToString("0000") + "-" + level.ToString("0000"));

            LostOrAds();
        }
    }

    /// <summary>
    /// Stops the timer and camera effect, then chooses between the video offer and game over. An
    /// open good job, end-game or ads panel makes the call do nothing.
    /// </summary>
    public void LostOrAds()
    {
        timerKnockdown.StopTicTac();
        CameraEffect.StopEffect();

        if (panelGoodJob.gameObject.activeSelf)
            return;
        if (panelEndGame.gameObject.activeSelf)
            return;
        if (panelUnityAds.gameObject.activeSelf)
            return;

        // A level with no blocks counts as won, not lost.
        if (totalCanCount <= 0)
        {
            showGoodJob();
            return;
        }

        // Range(1, 3) yields 1 or 2. The video is offered on a 2, and only if it hasn't been used
        // this attempt, an ad is ready, and play isn't from the generator.
        int ad = UnityEngine.Random.Range(1, 3);
        if ( 
            (ad == 2)
            && !video_used
            && UnityAdsManager.I.isUnityAdsReady() 
            && !ManagerVars.Instance.FromGenerator
            )
        {
            showUnityAds();
        }
        else
        {
            showGameOver();
        }
    }

    /// <summary>
    /// Each bonus plays the hit sound, then shows its translated message by restarting the scale
    /// tween on the message's parent before applying its effect.
    /// </summary>
    public void playBonus(EnumBonusType type)
    {
        SoundManager.Instance.playSound(SoundType.INGAME_CHOC_BONUS);
        switch (type)
        {
            case EnumBonusType.TYPE_COIN:
                message.transform.parent.gameObject.SetActive(true);
                // The "%1s" placeholder becomes "+10 ", matching the 10 coins added by
                // addBonusCoins.
                message.text = TextManager.translate["res_bonus_coins"].Replace("%1s", "+10 ");
                message.GetComponentInParent<TweenScale>().ResetToBeginning();
                message.GetComponentInParent<TweenScale>().enabled = true;
                addBonusCoins();
                break;
            case EnumBonusType.TYPE_TIME:
                message.transform.parent.gameObject.SetActive(true);
                message.text = TextManager.translate["res_bonus_time"];
                message.GetComponentInParent<TweenScale>().ResetToBeginning();
                message.GetComponentInParent<TweenScale>().enabled = true;
                // The time bonus resets the knockdown timer and stops any running camera effect.
                timerKnockdown.resetTimer();
                CameraEffect.StopEffect();
                break;
            case EnumBonusType.TYPE_EXTRA:
                message.transform.parent.gameObject.SetActive(true);
                message.text = TextManager.translate["res_extra_life"];
                message.GetComponentInParent<TweenScale>().ResetToBeginning();
                message.GetComponentInParent<TweenScale>().enabled = true;
                // The extra life restores the level's starting budget rather than adding to it.
                // With 11 starting balls and 2 left, the count goes back to 11.
                ballCount = startBall;
                labelCounterBalls.text = ballCount.ToString();
                break;
        }
    }

    /// <summary>
    /// Animates the ball label from the current count to count + 2 after 1 s, while the count
    /// itself rises by 2 immediately.
    /// </summary>
    void addLife()
    {
        StartCoroutine(animAddMoney(ballCount, ballCount + 2, labelCounterBalls, 1f));
        ballCount += 2;
    }

    /// <summary>
    /// Clones touchControl's ball2 at the position and rotation of touchControl's ball, then
    /// overrides its local rotation to (270, 0, 0). The previous currentBall is kept in oldBall.
    /// </summary>
    public void popBall()
    {
        bubbleWhisper();
        oldBall = currentBall;

        Instance.currentBall = Instantiate(touchControl.Instance.ball2, touchControl.Instance.ball.transform.position, touchControl.Instance.ball.transform.rotation);
        Instance.currentBall.transform.localRotation = Quaternion.Euler(new Vector3(270, 0, 0));
    }

    /// <summary>
    /// Range(0, 6) picks one of the six talking clips with equal odds, each at volume 0.15.
    /// </summary>
    public void squareTalk()
    {
        int rn = UnityEngine.Random.Range(0, 6);
        switch (rn)
        {
            case 0:
                SoundManager.Instance.playSound(SoundType.INGAME_SQUARE_TALKING_1, 0.15f);
                break;
            case 1:
                SoundManager.Instance.playSound(SoundType.INGAME_SQUARE_TALKING_2, 0.15f);
                break;
            case 2:
                SoundManager.Instance.playSound(SoundType.INGAME_SQUARE_TALKING_3, 0.15f);
                break;
            case 3:
                SoundManager.Instance.playSound(SoundType.INGAME_SQUARE_TALKING_4, 0.15f);
                break;
            case 4:
                SoundManager.Instance.playSound(SoundType.INGAME_SQUARE_TALKING_5, 0.15f);
                break;
            case 5:
                SoundManager.Instance.playSound(SoundType.INGAME_SQUARE_TALKING_6, 0.15f);
                break;
        }
    }

    public void bubbleWhisper()
    {
    }

    /// <summary>
    /// Only objects tagged "bubble" that carry a Ball already marked launched are destroyed, so a
    /// ball waiting to be thrown stays.
    /// </summary>
    private void killAllBalls()
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("bubble");
        foreach (var obj in objs)
        {
            if (obj.GetComponent<Ball>() != null && obj.GetComponent<Ball>().launched)
            {
                Destroy(obj);
            }
        }
    }

    /// <summary>
    /// Shows the tutorial hand and replays its position tween with the given endpoints and style.
    /// </summary>
    private void showTuto(Vector3 from, Vector3 to, UITweener.Style s)
    {
        NGUITools.SetActive(handTuto, true);
        TweenPosition t = handTuto.GetComponent<TweenPosition>();
        t.from = from;
        t.to = to;
        t.style = s;
        t.ResetToBeginning();
        t.PlayForward();
    }

    /// <summary>
    /// Runs the same vertical swipe as level 0 of the tutorial, leaving the tween's style as it
    /// was.
    /// </summary>
    private void showTuto1()
    {
        NGUITools.SetActive(handTuto, true);
        TweenPosition t = handTuto.GetComponent<TweenPosition>();
        t.from = new Vector3(40, -300, 0);
        t.to = new Vector3(40, -160, 0);
        t.ResetToBeginning();
        t.PlayForward();
    }

    /// <summary>
    /// Runs a horizontal swipe along y = 350, from x = -90 to 245.
    /// </summary>
    public void showTuto2()
    {
        NGUITools.SetActive(handTuto, true);
        TweenPosition t = handTuto.GetComponent<TweenPosition>();
        t.from = new Vector3(-90, 350, 0);
        t.to = new Vector3(245, 350, 0);
        t.ResetToBeginning();
        t.PlayForward();
    }

    /// <summary>
    /// Hides both tutorial hints. startGame also hides them before setting up a tutorial.
    /// </summary>
    public void hideTuto()
    {
        NGUITools.SetActive(handTuto, false);
        NGUITools.SetActive(crossTuto, false);
    }

    /// <summary>
    /// Adds 10 coins without animating a label. playBonus shows the matching "+10" message.
    /// </summary>
    public void addBonusCoins()
    {
        ManagerVars.Instance.addMoney(10);
    }

    public void postScore(string param)
    {

    }

    /// <summary>
    /// Going to the background opens the pause menu. ClickPause itself ignores this if already paused.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            ClickPause();
        }
    }

    /// <summary>
    /// Buys one unit of an item when the balance covers its price. Both money labels count down
    /// from the old balance. The money is then removed, the item added and the purchase tracked. A
    /// short balance shows the not-enough-money popup, and the shop labels are refreshed either
    /// way.
    /// </summary>
    public void buy(EnumBallType item)
    {
        switch (item)
        {
            case EnumBallType.TYPE_BOMB:
                if (ManagerVars.Instance.getMoney() >= ManagerVars.Instance.BombPrice())
                {
                    SoundManager.Instance.playSound(SoundType.BUY);
                    // Both targets are computed from the balance before removeMoney runs, so with
                    // 120 coins and a price of 50 each label goes from 120 to 70 with no delay.
                    StartCoroutine(animAddMoney(ManagerVars.Instance.getMoney(), ManagerVars.Instance.getMoney() -  ManagerVars.Instance.BombPrice(), labelMoney[0], 0));
                    StartCoroutine(animAddMoney(ManagerVars.Instance.getMoney(), ManagerVars.Instance.getMoney() -  ManagerVars.Instance.BombPrice(), labelMoney[1], 0));
                    ManagerVars.Instance.removeMoney(ManagerVars.Instance.BombPrice());
                    ManagerVars.Instance.addBomb();

                    PluginScript.Instance.track("ShopGame/Bomb");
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
                    StartCoroutine(animAddMoney(ManagerVars.Instance.getMoney(), ManagerVars.Instance.getMoney() - ManagerVars.Instance.CandyPrice(), labelMoney[0], 0));
                    StartCoroutine(animAddMoney(ManagerVars.Instance.getMoney(), ManagerVars.Instance.getMoney() - ManagerVars.Instance.CandyPrice(), labelMoney[1], 0));
                    ManagerVars.Instance.removeMoney(ManagerVars.Instance.CandyPrice());
                    ManagerVars.Instance.addCandy();

                    PluginScript.Instance.track("ShopGame/Candy");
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
                    StartCoroutine(animAddMoney(ManagerVars.Instance.getMoney(), ManagerVars.Instance.getMoney() - ManagerVars.Instance.DiscoPrice(), labelMoney[0], 0));
                    StartCoroutine(animAddMoney(ManagerVars.Instance.getMoney(), ManagerVars.Instance.getMoney() - ManagerVars.Instance.DiscoPrice(), labelMoney[1], 0));
                    ManagerVars.Instance.removeMoney(ManagerVars.Instance.DiscoPrice());
                    ManagerVars.Instance.addDisco();

                    PluginScript.Instance.track("ShopGame/Disco");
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
                    StartCoroutine(animAddMoney(ManagerVars.Instance.getMoney(), ManagerVars.Instance.getMoney() - ManagerVars.Instance.GumPrice(), labelMoney[0], 0));
                    StartCoroutine(animAddMoney(ManagerVars.Instance.getMoney(), ManagerVars.Instance.getMoney() - ManagerVars.Instance.GumPrice(), labelMoney[1], 0));
                    ManagerVars.Instance.removeMoney(ManagerVars.Instance.GumPrice());
                    ManagerVars.Instance.addChewingGum();

                    PluginScript.Instance.track("ShopGame/Gum");
                }
                else
                {
                    FishScroll.Popup(TextManager.translate["not_enough_money"]);
                }
                break;
        }

        updateItemsShop();
    }

    /// <summary>
    /// Shop stock shows the infinity sign for an infinite item and its count otherwise. Prices are
    /// shown with a leading minus as the cost to be deducted.
    /// </summary>
    public void updateItemsShop()
    {
        labelShopBomb.text = ManagerVars.Instance.hasInfinitBomb() ? "∞" : string.Empty + ManagerVars.Instance.getNbBomb();
        labelShopCandy.text = ManagerVars.Instance.hasInfinitCandy() ? "∞" : string.Empty + ManagerVars.Instance.getNbCandy();
        labelShopDisco.text = ManagerVars.Instance.hasInfinitDisco() ? "∞" : string.Empty + ManagerVars.Instance.getNbDisco();
        labelShopChewingGum.text = ManagerVars.Instance.hasInfinitChewing() ? "∞" : string.Empty + ManagerVars.Instance.getNbChewingGum();

        labelGumPrice.text = "-" + ManagerVars.Instance.GumPrice().ToString();
        labelDiscoPrice.text = "-" + ManagerVars.Instance.DiscoPrice().ToString();
        labelCandyPrice.text = "-" + ManagerVars.Instance.CandyPrice().ToString();
        labelBombPrice.text = "-" + ManagerVars.Instance.BombPrice().ToString();
    }

    /// <summary>
    /// next_bonus is the random 2–5 second delay and factor_bonus the unpaused time counted since
    /// the last reset. Update compares the two.
    /// </summary>
    float next_bonus = 0f;
    float factor_bonus = 0f;

    /// <summary>
    /// Restarts the bonus delay with a new random 2–5 second wait, the same way startGame does.
    /// </summary>
    public void ResetBonus()
    {
        next_bonus = UnityEngine.Random.Range(2f, 5f);
        factor_bonus = 0f;
    }
}
