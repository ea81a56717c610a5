/*
 * Builds the game's whole object graph by hand in place of a loaded scene. Every object is created
 * inactive through Make and wired with components and field values; only those marked active are
 * switched on together at the end of the constructor. Buttons maps each clickable name to its
 * Button and to the action the console host calls for a click, and the public fields expose the
 * pieces the host reads. The camera and singletons come first, then the player, game manager,
 * score, pools and background, and last the waves, title and other screens.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using PrireLio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds what the engine's scene would hold, inactive, then activates it.
/// </summary>
public class Scene
{
    /// <summary>
    /// Keyed by object name, so a later button of the same name replaces the earlier entry; the
    /// host checks the Button for being active and interactable and calls the Action for a click.
    /// </summary>
    public readonly Dictionary<string, (Button Button, Action Click)> Buttons = new Dictionary<string, (Button, Action)>();
    public GameManager GameManager;
    public ScoreManager ScoreManager;
    public InputSystem InputSystem;
    public CameraJuicer CameraJuicer;
    public WaveDataProcessor WaveDataProcessor;
    public GameOverScreen GameOverScreen;
    public Camera Camera;
    public Material Chroma;
    public AudioHighPassFilter HighPass;
    public LineRenderer Trail;
    public LazyDisabler Flare;

    /// <summary>
    /// Objects made with active true, in creation order; the constructor switches them on only
    /// after all wiring, so no component is enabled while the fields set on it here are still
    /// empty.
    /// </summary>
    private readonly List<GameObject> _startActive = new List<GameObject>();

    public Scene()
    {
        World.Reset();

        // The camera and the singletons first, so none is made lazily before its own Awake.
        var cameraObject = Make("Main Camera");
        // z = -10 puts the camera ten units back from the z = 0 plane that the player, spawners
        // and icons use.
        cameraObject.transform.position = new Vector3(0, 0, -10);
        Camera = cameraObject.AddComponent<Camera>();
        var music = Make("Music");
        var musicSource = music.AddComponent<AudioSource>();
        var settings = Make("Settings").AddComponent<Settings>();
        settings.MusicSource = musicSource;
        var adManager = Make("AdManager").AddComponent<AdManager>();
        Make("MainThreadQueue").AddComponent<MainThreadQueue>();
        Make("SpecterTracker").AddComponent<SpecterTracker>();
        Make("TimeFader").AddComponent<TimeFader>();
        var sharing = Make("SharingManager");
        sharing.AddComponent<SharingManager>().Share = sharing.AddComponent<NativeShare>();
        var tapPool = Make("TapPool").AddComponent<TapPool>();
        var trail = Make("TrailManager");
        var trailManager = trail.AddComponent<TrailManager>();
        Trail = trail.AddComponent<LineRenderer>();
        // This same material is handed to TrailManager as _fadeMaterial further down.
        Trail.sharedMaterial = new Material();
        var continueScreen = Make("ContinueScreen").AddComponent<ContinueScreen>();
        var errorScreen = Make("ErrorScreen").AddComponent<ErrorScreen>();

        // One Material instance is given both to CameraPostProcessEffect and to ChromaJuicer.
        Chroma = new Material();
        var postProcess = cameraObject.AddComponent<CameraPostProcessEffect>();
        postProcess.PostProcessEffect = Chroma;
        postProcess.Camera = Camera;
        var chromaJuicer = cameraObject.AddComponent<ChromaJuicer>();
        chromaJuicer.Chroma = Chroma;
        chromaJuicer.MaxChroma = 1;
        var shake = cameraObject.AddComponent<CamShakeJuicer>();
        shake.CamTransform = cameraObject.transform;
        shake.XJitter = 0.5f;
        shake.YJitter = 0.5f;
        shake.RotationJitter = 2;
        CameraJuicer = cameraObject.AddComponent<CameraJuicer>();
        CameraJuicer.MaxJuice = 60;
        CameraJuicer.JuiceDegradationRate = 10;
        CameraJuicer.MinApplyThreshold = 5;
        // With the stub's linear AnimationCurve the pulse rises from 0 to 1 by time 0.5 and falls
        // back to 0 at 1; time 0.25 gives 0.5.
        CameraJuicer.JuicePulseCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        CameraJuicer.JuicePulseTime = 1;
        CameraJuicer.JuiceMultiplier = 1;

        HighPass = music.AddComponent<AudioHighPassFilter>();
        var audioJuicer = music.AddComponent<AudioJuicer>();
        audioJuicer.HighPass = HighPass;
        audioJuicer.MinHighPass = 10;
        audioJuicer.MaxHighPass = 5000;
        audioJuicer.LerpTimeScale = 5;
        CameraJuicer.JuiceRecipients = new BaseJuicer[] { chromaJuicer, audioJuicer, shake };

        // TrailManager's settings are private instance fields, so Set writes them by reflection.
        Set(trailManager, "_line", Trail);
        Set(trailManager, "_fadeTime", 0.3f);
        Set(trailManager, "_fadeMaterial", Trail.sharedMaterial);
        Set(trailManager, "_camera", Camera);
        Set(trailManager, "_minPointAddDistance", 0.5f);

        // The player: Enemy.Initialize finds it by this name.
        var player = Make("Subject8", null, false);
        player.transform.position = new Vector3(-28, -8, 0);
        var playerSprite = player.AddComponent<SpriteRenderer>();
        playerSprite.sortingOrder = 5;
        var playerCollider = player.AddComponent<BoxCollider2D>();
        // The 4 x 20 trigger centred at (-28, -8) covers x from -30 to -26 and y from -18 to 2.
        playerCollider.isTrigger = true;
        playerCollider.size = new Vector2(4, 20);
        var playerScript = player.AddComponent<Player>();
        var aspect = cameraObject.AddComponent<CameraAspect>();
        aspect.Self = Camera;
        aspect.ActiveGamePos = player.transform;
        aspect.PostProcessEffect = postProcess;
        // An empty array, so no bar objects are given to CameraAspect.
        aspect.IPhoneXBars = new GameObject[0];

        var managerObject = Make("GameManager");
        GameManager = managerObject.AddComponent<GameManager>();
        GameManager.GameCanEnd = true;
        GameManager.ActiveGame = player;
        GameManager.Subject8Basic = playerSprite;
        GameManager.ChromaJuicer = chromaJuicer;
        GameManager.AudioJuicer = audioJuicer;
        GameManager.CamShakeJuicer = shake;
        playerScript.GameManager = GameManager;
        InputSystem = managerObject.AddComponent<InputSystem>();
        InputSystem.DistanceThreshold = 3;
        InputSystem.TapMaxDistanceThreshold = 1;

        // ScoreText is made as a child of ScoreUI, so while ScoreUI is inactive the score text is
        // inactive in the hierarchy too.
        GameManager.ScoreUI = Make("ScoreUI");
        var scoreText = Make("ScoreText", GameManager.ScoreUI);
        ScoreManager = managerObject.AddComponent<ScoreManager>();
        ScoreManager.text = scoreText.AddComponent<Text>();
        ScoreManager.textGo = scoreText;
        GameManager.ScoreManager = ScoreManager;

        // The tap template stays inactive and is not switched on at the end. It is handed to
        // TapPool as TapGO, and its DoAfterFrames event, with Duration 0.3, calls ReturnToPool on
        // the template's own Tap.
        var tap = Make("Tap", null, false);
        tap.AddComponent<SpriteRenderer>();
        var tapTimer = tap.AddComponent<DoAfterFrames>();
        tapTimer.Duration = 0.3f;
        tapTimer.DoAfterFrame = new UnityEvent();
        tapTimer.DoAfterFrame.AddListener(tap.AddComponent<Tap>().ReturnToPool);
        tapPool.TapGO = tap;

        Flare = Make("Flare", null, false).AddComponent<LazyDisabler>();
        Flare.FrameCount = 6;
        Make("DeathListener").AddComponent<DeathListener>().Flare = Flare;

        var background = Make("Background");
        background.AddComponent<SpriteRenderer>().sharedMaterial = new Material();
        background.AddComponent<Background>();
        var scrolling = Make("ScrollingBackground").AddComponent<ScrollingBackground>();
        scrolling.Rate = 2;
        scrolling.EndX = 36;

        // These three read and set GameManager's fields and bind its methods, so they must run
        // after GameManager is created.
        BuildWaves();
        BuildTitle(musicSource);
        BuildScreens(continueScreen, errorScreen, adManager, musicSource);

        // A child switched on here stays inactive in the hierarchy while its parent is off, as
        // with the buttons inside HelpMenu and the panel under EndGameCanvas.
        foreach (var go in _startActive)
        {
            go.SetActive(true);
        }
        // The first frame, before the player sees the screen.
        World.Step(1 / 60f);
    }

    /// <summary>
    /// Every object starts inactive whatever active says; active only decides whether the
    /// constructor switches it on at the end, and the parent is attached before any component is
    /// added.
    /// </summary>
    private GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        if (active)
        {
            _startActive.Add(go);
        }
        return go;
    }

    /// <summary>
    /// Sets a [SerializeField] private field by name, as the engine's loader does.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        // With these flags GetField sees neither public fields nor fields private to a base class;
        // a name it cannot find gives null, and SetValue on null throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    private Text Label(string name, GameObject parent, string text = "", bool active = true)
    {
        var label = Make(name, parent, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private GameObject AddButton(string name, GameObject parent, Action click)
    {
        return Register(Make(name, parent), click);
    }

    /// <summary>
    /// Adds a Button to an existing object and files it under the object's name with the action a
    /// console click will run.
    /// </summary>
    private GameObject Register(GameObject go, Action click)
    {
        Buttons[go.name] = (go.AddComponent<Button>(), click);
        return go;
    }

    /// <summary>
    /// A button that passes its press through ClickOnceButton's UnityEvent.
    /// </summary>
    private GameObject AddClickOnce(string name, GameObject parent, UnityAction onClick)
    {
        var go = Make(name, parent);
        var clickOnce = go.AddComponent<ClickOnceButton>();
        clickOnce.Button = go.AddComponent<Button>();
        clickOnce.OnClickEvent = new UnityEvent();
        clickOnce.OnClickEvent.AddListener(onClick);
        // Keyed by the name argument, the same string given to Make, so it matches Register's key
        // by object name.
        Buttons[name] = (clickOnce.Button, clickOnce.OnClick);
        return go;
    }

    /// <summary>
    /// Screens default to inactive, alpha 0 and an OutExpo fade-in with EaseTime 0.3. The DOTween
    /// stub computes OutExpo as 1 - 2^(-10t), so halfway through, t = 0.5 gives 1 - 1/32 ≈ 0.97.
    /// </summary>
    private T MakeScreen<T>(string name, GameObject parent = null, bool active = false) where T : ShowableScreen
    {
        var go = Make(name, parent, active);
        var screen = go.AddComponent<T>();
        screen.Style = ShowableScreen.ShowStyle.FadeIn;
        screen.Canvas = go.AddComponent<CanvasGroup>();
        screen.Canvas.alpha = 0;
        screen.EaseTime = 0.3f;
        screen.EaseType = Ease.OutExpo;
        return screen;
    }

    private void BuildWaves()
    {
        WaveDataProcessor = Make("WaveDataProcessor").AddComponent<WaveDataProcessor>();
        GameManager.WaveProcessor = WaveDataProcessor;
        // The velocity and size arguments become SpawnMover.Velocity and the prefab's collider
        // size; for example, specters get 1.1 and a 3 x 4 box.
        WaveDataProcessor.MinionSpawner = MakeSpawner<Minion>("Minion", 0.8f, new Vector2(3, 3));
        WaveDataProcessor.BosozokuSpawner = MakeSpawner<Bosozoku>("Bosozoku", 0.6f, new Vector2(4, 3));
        WaveDataProcessor.SpecterSpawner = MakeSpawner<SpecterScript>("Specter", 1.1f, new Vector2(3, 4));
        // Block one has Repetitions 1 and a single wave. Block two is marked LoopForever with two
        // waves whose per-second rates for minions, bosozoku and specters rise from 0.5, 0.3, 0.3
        // to 0.7, 0.4, 0.4.
        WaveDataProcessor.WaveList = new WaveList
        {
            WaveBlocks = new[]
            {
                new WaveBlock
                {
                    Repetitions = 1,
                    Waves = new[]
                    {
                        MakeWave(10, 0.4f, 0.25f, 0.2f),
                    },
                },
                new WaveBlock
                {
                    LoopForever = true,
                    Waves = new[]
                    {
                        MakeWave(10, 0.5f, 0.3f, 0.3f),
                        MakeWave(10, 0.7f, 0.4f, 0.4f),
                    },
                },
            },
        };
    }

    /// <summary>
    /// Waves differ only in duration and rates; speeds stay 4 to 6 for minions and specters and 3
    /// to 5 for bosozoku.
    /// </summary>
    private static Wave MakeWave(float duration, float minions, float bosozoku, float specters)
    {
        return new Wave
        {
            Duration = duration,
            MinionsPerSecond = minions,
            MinionMinSpeed = 4,
            MinionMaxSpeed = 6,
            BosozokuPerSecond = bosozoku,
            BosozokuMinSpeed = 3,
            BosozokuMaxSpeed = 5,
            SpecterPerSecond = specters,
            SpecterMinSpeed = 4,
            SpecterMaxSpeed = 6,
        };
    }

    /// <summary>
    /// Neither the prefab nor the spawner object goes into _startActive, so the constructor does
    /// not switch any spawner on.
    /// </summary>
    private Spawner MakeSpawner<T>(string kind, float velocity, Vector2 size) where T : Enemy
    {
        var prefab = Make(kind, null, false);
        prefab.AddComponent<BoxCollider2D>().size = size;
        prefab.AddComponent<SpriteRenderer>().sharedMaterial = new Material();
        var palette = prefab.AddComponent<PaletteSwapConfigurator>();
        palette.ColorSettings = new[]
        {
            new PaletteSwapConfigurator.ColorSetting { StartColor = new Color(1, 0, 0, 1), EndColorBegin = new Color(0, 0, 1, 1), EndColorEnd = new Color(0, 1, 0, 1) },
        };
        palette.Tolerance = 0.1f;
        var enemy = prefab.AddComponent<T>();
        enemy.enemyAudio = prefab.AddComponent<AudioSource>();
        // The audio stub plays a source for its clip's length, so a source given this clip reports
        // isPlaying for 0.5 s of unscaled time after Play.
        enemy.deathClips = new[] { new AudioClip { length = 0.5f } };
        enemy.JuiceToAddOnDeath = 4;
        enemy.JuiceReloadTime = 0.5f;

        var spawnerObject = Make(kind + "Spawner", null, false);
        // At (40, -8) each spawner shares the player's y and sits 68 units to the player's right.
        spawnerObject.transform.position = new Vector3(40, -8, 0);
        var mover = spawnerObject.AddComponent<SpawnMover>();
        mover.Velocity = velocity;
        mover.Range = 6;
        var spawner = spawnerObject.AddComponent<Spawner>();
        spawner.prefabToSpawn = prefab;
        // The pool lives on the spawner's object and is given the same prefab as prefabToSpawn.
        spawner.AssignedPool = spawnerObject.AddComponent<MonsterPool>();
        spawner.AssignedPool.PrefabGO = prefab;
        return spawner;
    }

    private void BuildTitle(AudioSource music)
    {
        var title = Make("TitleUI");
        GameManager.TitleUI = title;
        var startObject = Make("start", title);
        var start = startObject.AddComponent<StartButton>();
        start.GameManager = GameManager;
        // The start entry calls StartButton.OnStartClick; Register adds the Button to the same
        // object after StartButton.
        Register(startObject, start.OnStartClick);
        var bob = startObject.AddComponent<LoopingAnimation>();
        bob.Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        bob.Duration = 1;
        bob.MoveAmount = new Vector3(0, 0.5f, 0);

        var help = MakeScreen<HelpMenu>("HelpMenu", title);
        // The help toggle is parented to TitleUI rather than to HelpMenu, which starts inactive,
        // so it can be clicked while the menu is hidden; its Image goes to HelpMenu as
        // ExpandButton.
        help.ExpandButton = AddButton("help", title, help.ToggleShow).AddComponent<Image>();
        help.MusicSource = music;
        help.MuteSFX = Label("MuteSFX", help.gameObject);
        help.MuteMusic = Label("MuteMusic", help.gameObject);
        // These four sit under HelpMenu, so the host reports them not on screen until HelpMenu's
        // object is active.
        AddButton("mutesfx", help.gameObject, help.OnMuteSFXClick);
        AddButton("mutemusic", help.gameObject, help.OnMuteMusicClick);
        AddButton("helpinfo", help.gameObject, help.OnHelpClick);
        AddButton("credits", help.gameObject, help.OnCreditsClick);
        // Underlay, Help and Credits are siblings of HelpMenu under TitleUI, not its children;
        // each close button lives inside its own screen.
        help.Underlay = MakeScreen<ShowableScreen>("Underlay", title);
        help.Help = MakeScreen<ShowableScreen>("Help", title);
        Label("HelpText", help.Help.gameObject, "Tap minions. Swipe bosozoku up or down. Swipe specters sideways. Stay alive.");
        AddButton("closehelp", help.Help.gameObject, help.Help.Hide);
        help.Credits = MakeScreen<ShowableScreen>("Credits", title);
        Label("CreditsText", help.Credits.gameObject, "Made with a game engine; run here by a console host.");
        AddButton("closecredits", help.Credits.gameObject, help.Credits.Hide);

        // With no parent and active false, the tutorial screen starts off; its three icons are
        // each made inactive too.
        var tutorial = MakeScreen<TutorialScreen>("Tutorial");
        GameManager.TutorialScreen = tutorial;
        tutorial.Minion = Icon("TutorialMinion", tutorial, TutorialIcon.KillDirection.Tap);
        tutorial.Bosozoku = Icon("TutorialBosozoku", tutorial, TutorialIcon.KillDirection.Vertical);
        tutorial.Specter = Icon("TutorialSpecter", tutorial, TutorialIcon.KillDirection.Horizontal);
    }

    private TutorialIcon Icon(string name, TutorialScreen tutorial, TutorialIcon.KillDirection direction)
    {
        // Far from the player, whose trigger would end the run.
        var go = Make(name, tutorial.gameObject, false);
        // All three icons share (10, 5) with 4 x 4 boxes spanning x 8 to 12, well right of the
        // player's trigger at x -30 to -26.
        go.transform.position = new Vector3(10, 5, 0);
        go.AddComponent<BoxCollider2D>().size = new Vector2(4, 4);
        var icon = go.AddComponent<TutorialIcon>();
        icon.KillDir = direction;
        icon.FramesToWaitBeforeAdvance = 10;
        return icon;
    }

    private void BuildScreens(ContinueScreen continueScreen, ErrorScreen errorScreen, AdManager adManager, AudioSource music)
    {
        var continueObject = continueScreen.gameObject;
        Label("ContinueText", continueObject, "You died. Continue?");
        // The two continue choices go through ClickOnceButton; end is a plain registered button.
        continueScreen.FreeContinueButton = AddClickOnce("freecontinue", continueObject, continueScreen.OnFreeContinueClicked);
        continueScreen.AdWatchContinue = AddClickOnce("adcontinue", continueObject, continueScreen.OnClickContinue);
        AddButton("end", continueObject, continueScreen.OnClickEnd);

        errorScreen.ErrorText = Label("ErrorText", errorScreen.gameObject);
        // ErrorScreen is not built by MakeScreen, so its CanvasGroup is added here as Fader.
        errorScreen.Fader = errorScreen.gameObject.AddComponent<CanvasGroup>();
        AddButton("errorclose", errorScreen.gameObject, errorScreen.OnClickClose);

        adManager.Music = music;
        adManager.LivesToGrant = 1;
        adManager.AdMaxTime = 6;
        adManager.AdWaitInterval = 1;
        // The blocker is made inactive and left off by the constructor; it carries a Text and a
        // DotTextAnimator.
        adManager.AdBlockerImage = Make("AdBlocker", null, false);
        adManager.AdBlockerImage.AddComponent<Text>();
        adManager.AdBlockerImage.AddComponent<DotTextAnimator>();

        var chooseLife = MakeScreen<ShowableScreen>("ChooseLife");
        GameManager.ChooseLifeScreen = chooseLife;
        // The respawn click runs GameManager.DispelChooseLifeScreen through ClickOnceButton; the
        // choose-life screen starts inactive.
        AddClickOnce("respawn", chooseLife.gameObject, GameManager.DispelChooseLifeScreen);

        var explosion = Make("ExplosionSequence", null, false);
        var explosionTimer = explosion.AddComponent<DoAfterFrames>();
        explosionTimer.Duration = 1;
        explosionTimer.DoAfterFrame = new UnityEvent();
        // GameManager gets the sequence as ExplosionSequence, and its DoAfterFrames event, with
        // Duration 1, calls GameManager.FinishRespawn.
        explosionTimer.DoAfterFrame.AddListener(GameManager.FinishRespawn);
        GameManager.ExplosionSequence = explosion;

        GameOverScreen = MakeScreen<GameOverScreen>("EndGameCanvas");
        // The same screen reaches GameManager twice, as the EndGameCanvas object and as the
        // EndGameScreen component.
        GameManager.EndGameCanvas = GameOverScreen.gameObject;
        GameManager.EndGameScreen = GameOverScreen;
        var panel = Make("GameOverPanel", GameOverScreen.gameObject);
        GameOverScreen.Parent = panel;
        GameOverScreen.Time = Label("Time", panel);
        GameOverScreen.KillCount = Label("KillCount", panel);
        GameOverScreen.KillFact = Label("KillFact", panel);
        // Bands are listed by rising lower bound, 0, 10, 30 and 60; only the first has two
        // strings.
        GameOverScreen.KillCountStrings = new[]
        {
            Band(0, "a quiet afternoon", "a light stretch"),
            Band(10, "a busy shift at the office"),
            Band(30, "a small army turned away"),
            Band(60, "a whole city saved"),
        };
        var buttons = Make("GameOverButtons", panel);
        AddButton("playagain", buttons, GameOverScreen.OnPlayAgainClick);
        AddButton("close", buttons, GameOverScreen.OnCloseClick);
        AddButton("share", buttons, GameOverScreen.OnShare);
        // GameOverScreen is given the button row to hide and the inactive ShareTag to show; both
        // sit on the panel.
        GameOverScreen.ThingsToHide = new[] { buttons };
        var shareTag = Label("ShareTag", panel, "Beat my time!", false).gameObject;
        GameOverScreen.ThingsToShow = new[] { shareTag };
        var second = Make("SecondKillScreen", panel, false);
        GameOverScreen.SecondKillScreen = second;
        GameOverScreen.SecondTimeText = Label("SecondTime", second);
        GameOverScreen.SecondKillPreface = Label("SecondKillPreface", second);
        GameOverScreen.SecondKillCount = Label("SecondKillCount", second);
        GameOverScreen.ScreenshotOverlay = MakeScreen<ShowableScreen>("ScreenshotOverlay", panel);
    }

    /// <summary>
    /// params collects the strings into the band's array; a band given none gets an empty array.
    /// </summary>
    private static KillCountBreakpoint Band(int lowerBound, params string[] strings)
    {
        return new KillCountBreakpoint { LowerKillCountBound = lowerBound, KillStrings = strings };
    }
}
