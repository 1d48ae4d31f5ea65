/*
 * Drives the game from text commands by playing Unity's part. Start resets the engine, registers
 * builders for scenes 0 to 3, loads scene 0 and runs three seconds of frames; each later Act
 * performs one command and then runs three more seconds. A command is show, swipe, pick, or
 * otherwise a tap that calls a public script method by reflection, gated by the object's Button if
 * it has one. Frame adds the one piece of physics the game needs: any object with a Rigidbody2D is
 * reported as hitting the Celan object two seconds after it first appears. The scene builders
 * create each scene's objects and fill the scripts' public fields while EngineHost is building, so
 * Awake waits until the whole scene exists. Board, BoardLabels and Show read the puzzle back
 * through the PuzzleGet property of whichever script exposes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Unity's part: the four scenes' objects as the Unity scenes hold them, the frames, the player's taps and
// swipes, and the screen as text.
public static class Host
{
    /// <summary>
    /// First Time.time at which Frame saw each Rigidbody2D object; only Start clears it, so entries
    /// stay after their objects leave the scene.
    /// </summary>
    static Dictionary<GameObject, float> thrown = new Dictionary<GameObject, float>();

    public static void Start(string saveFolder)
    {
        Directory.CreateDirectory(saveFolder);
        // Reset drops every object, coroutine and scene registration, so it must come before
        // RegisterScene; the statics below are not covered by it and are cleared by hand so a
        // second Start begins fresh.
        EngineHost.Reset();
        AudioManager.instance = null;
        PhoneGallery.chosenPath = null;
        thrown.Clear();
        // Set before scene 0 loads, because the scene's scripts are awoken inside LoadScene and
        // may read the path then.
        Application.persistentDataPath = saveFolder;
        EngineHost.RegisterScene(0, StartScene);
        EngineHost.RegisterScene(1, EndlessScene);
        EngineHost.RegisterScene(2, PictureScene);
        EngineHost.RegisterScene(3, ChallengesScene);
        EngineHost.LoadScene(0);
        // Three seconds at the fixed 1/60 s step is 180 frames, letting the first scene's Start
        // methods and early coroutines run before any command.
        Run(3f);
    }

    // One action, then 3 seconds of game time.
    public static void Act(string action)
    {
        // Split on single spaces: swipe needs three more words (swipe 2 3 left) and throws if they
        // are missing or not numbers; pick keeps everything after its first five characters, so a
        // path may hold spaces, and a relative path is resolved against the current directory.
        string[] words = action.Split(' ');
        if (action == "show")
            Console.Write(Show());
        else if (words[0] == "swipe")
            Swipe(int.Parse(words[1]), int.Parse(words[2]), words[3]);
        else if (words[0] == "pick")
            PhoneGallery.chosenPath = Path.GetFullPath(action.Substring(5));
        else
            Tap(action);
        // Every command, show included, is followed by 180 frames, so showing twice in a row also
        // advances game time.
        Run(3f);
    }

    public static void Run(float seconds)
    {
        // Seconds divided by the step, rounded: 3 s gives 180 frames, 0.01 s gives round(0.6) = 1,
        // and less than half a step runs none.
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
            Frame();
    }

    static void Frame()
    {
        // The engine frame runs first, so a shot created in this frame's Update or coroutines is
        // already listed below.
        EngineHost.RunFrame();
        // Unity's physics: a thrown piece falls into the cleaner two seconds later.
        GameObject cleaner = GameObject.Find("Celan");
        foreach (GameObject shot in EngineHost.Objects.Where(o => o.GetComponent<Rigidbody2D>() != null))
        {
            // TryAdd keeps the first time seen, so the two seconds count from the first frame a
            // shot exists.
            thrown.TryAdd(shot, Time.time);
            // Example: a shot first seen at t = 1.0 hits from the first frame with t at or past
            // 3.0, and gets the collision again on every later frame while it stays in the scene.
            if (cleaner != null && Time.time - thrown[shot] >= 2f)
                EngineHost.SendCollision(cleaner, shot);
        }
    }

    // A tap on a button wired to Object.Method, with its int argument if any.
    static void Tap(string action)
    {
        // The object name is everything before the last dot, the method is the first word after it
        // and the other words become int arguments: A.B 4 5 calls B(4, 5) on the object named A.
        // With no dot the whole text is both object name and method name.
        int dot = action.LastIndexOf('.');
        string name = dot < 0 ? action : action.Substring(0, dot);
        string[] call = action.Substring(dot + 1).Split(' ');
        // int.Parse throws on a non-number, and Invoke throws when the count differs from the
        // method's parameters.
        object[] args = call.Skip(1).Select(a => (object)int.Parse(a)).ToArray();
        // An active object wins; otherwise any object still in the scene is taken even when
        // inactive, so methods under hidden menus can be reached.
        GameObject target = GameObject.Find(name) ?? EngineHost.Objects.FirstOrDefault(o => o.name == name);
        // Only public methods are found; the first script on the object that has one by that name
        // is used.
        MonoBehaviour component = target?.GetComponents<MonoBehaviour>().FirstOrDefault(c => c.GetType().GetMethod(call[0]) != null);
        if (component == null)
        {
            Console.WriteLine("no such button: " + action);
            return;
        }
        // A Button on the object or any child, active or not, gates the tap: if it is inactive or
        // not interactable the tap silently does nothing, while objects with no Button are called
        // directly.
        Button button = target.GetComponentInChildren<Button>();
        if (button == null || (button.interactable && button.gameObject.activeInHierarchy))
            component.GetType().GetMethod(call[0]).Invoke(component, args);
    }

    // The finger goes down on that piece (counted from 1) and moves 150 px that way.
    public static void Swipe(int row, int column, string direction)
    {
        // Row and column are 1-based indexes into the board lists, so swipe 1 1 is the first piece
        // of the first row; its world position becomes screen pixels through the main camera.
        Vector3 start = Camera.main.WorldToScreenPoint(Board(out _)[row - 1][column - 1].transform.position);
        // y grows upward; any other direction word leaves end equal to start. Example: a piece at
        // pixel (400, 300) swiped left ends at (250, 300).
        Vector3 end = new Vector3(start.x + (direction == "left" ? -150 : direction == "right" ? 150 : 0), start.y + (direction == "down" ? -150 : direction == "up" ? 150 : 0));
        // Press, drag and release each get their own frame, so Update sees the button held at the
        // start, then held at the end, then released there; these three frames come on top of the
        // 180 that Act runs afterwards.
        Input.SetMouse(start, true);
        Frame();
        Input.SetMouse(end, true);
        Frame();
        Input.SetMouse(end, false);
        Frame();
    }

    /// <summary>
    /// Looks at only the first script on each in-scene object and returns the list from the first
    /// one with a PuzzleGet property; when none has it, as in the start scene, the result is an
    /// empty list and controller is null.
    /// </summary>
    public static List<List<GameObject>> Board(out MonoBehaviour controller)
    {
        foreach (GameObject o in EngineHost.Objects)
        {
            controller = o.GetComponent<MonoBehaviour>();
            PropertyInfo puzzle = controller?.GetType().GetProperty("PuzzleGet");
            if (puzzle != null)
                return (List<List<GameObject>>)puzzle.GetValue(controller);
        }
        controller = null;
        return new List<List<GameObject>>();
    }

    // The rows of the board that are shown: each piece's number, or the number of the picture's piece
    // that it shows; * when green.
    public static List<string[]> BoardLabels()
    {
        // Inactive pieces are left out and a row with no active piece is dropped, so fewer rows
        // can be shown than the board has.
        List<List<GameObject>> board = Board(out MonoBehaviour controller);
        return board.Select(row => row.Where(p => p.activeInHierarchy).Select(p => PieceLabel(p, controller)).ToArray()).Where(row => row.Length > 0).ToList();
    }

    // The board, the active texts, the animations played off the board, then the sounds played since the last
    // show and whether the music is muted.
    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        foreach (string[] row in BoardLabels())
            screen.AppendLine(string.Join(" ", row));
        // Fetched again only to tell board pieces apart from the other animated objects below.
        List<List<GameObject>> board = Board(out _);
        foreach (GameObject o in EngineHost.Objects.Where(o => o.activeInHierarchy))
        {
            // Each active object with non-empty Text gives a name: text line, in scene order.
            Text text = o.GetComponent<Text>();
            if (text != null && text.text != "")
                screen.AppendLine(o.name + ": " + text.text);
        }
        // playedState keeps the last state played, so an animation is listed on every show until
        // another state replaces it.
        foreach (GameObject o in EngineHost.Objects.Where(o => o.activeInHierarchy && !board.Any(row => row.Contains(o))))
        {
            Animator animator = o.GetComponent<Animator>();
            if (animator != null && animator.playedState != null)
                screen.AppendLine(o.name + " > " + animator.playedState);
        }
        // Each played AudioSource is named by finding the AudioManager sound that owns it; the
        // list is then cleared, so each show reports only what played since the previous one.
        if (EngineHost.played.Count > 0)
            screen.AppendLine("sounds: " + string.Join(", ", EngineHost.played.Select(p => Array.Find(AudioManager.instance.sounds, s => s.source == p).name)));
        EngineHost.played.Clear();
        // The music state is the mute flag of the first looping sound, Bg in the start scene's
        // list, so Show needs AudioManager.instance to be set.
        screen.AppendLine("music: " + (Array.Find(AudioManager.instance.sounds, s => s.loop).source.mute ? "off" : "on"));
        return screen.ToString();
    }

    public static string PieceLabel(GameObject piece, MonoBehaviour controller)
    {
        TextMeshPro number = piece.GetComponentInChildren<TextMeshPro>();
        // Number pieces carry a TextMeshPro child; picture pieces are labelled by their sprite's
        // index in the picture controller's list plus one, so the first sprite shows as 1 and one
        // not in the list as 0, and the cast needs a PictureGameModeController.
        string label = number != null ? number.text : (((PictureGameModeController)controller).pictureSprites.IndexOf(piece.GetComponentInChildren<SpriteRenderer>().sprite) + 1).ToString();
        // Example: number piece 5 whose material is exactly green shows as 5*.
        return label + (piece.GetComponent<Renderer>().material.color == Color.green ? "*" : "");
    }

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        // The constructor puts the object in the scene at once; inside a scene builder its scripts
        // are not awoken until LoadScene has run the whole builder.
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent == null ? null : parent.transform);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "", bool active = true)
    {
        Text label = Obj(name, parent, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Animated(string name, GameObject parent)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Animator>();
        return go;
    }

    static Sprite Blank()
    {
        // Each call makes a new 1x1 sprite, so sprites from separate calls are distinct objects.
        return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
    }

    static void SetPrivate(object target, string field, object value)
    {
        // GetField sees only non-public fields declared on the target's own runtime type; a wrong
        // name gives null and so a NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static void MainCamera()
    {
        // At z = -10 because Physics.Raycast only hits colliders at or beyond the camera's z.
        Obj("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
    }

    static Sound Sound(string name, bool loop)
    {
        return new Sound { name = name, clip = new AudioClip(), volume = 1f, pitch = 1f, loop = loop };
    }

    // A puzzle piece: a cube with its collider and animations, and a number or a picture in front.
    static GameObject Piece(bool picture)
    {
        // The Renderer carries the colour PieceLabel checks for green and the Collider is what
        // Raycast hits; Prefab takes the piece and its child out of the scene so the controller
        // can clone it.
        GameObject piece = Obj("Piece");
        piece.AddComponent<Renderer>();
        piece.AddComponent<Collider>();
        piece.AddComponent<Animator>();
        if (picture)
            Obj("Picture", piece).AddComponent<SpriteRenderer>();
        else
            Obj("Number", piece).AddComponent<TextMeshPro>();
        return EngineHost.Prefab(piece);
    }

    static void StartScene()
    {
        MainCamera();
        AudioManager audio = Obj("AudioManager").AddComponent<AudioManager>();
        // Bg is the only looping sound, the one Show reports as the music.
        audio.sounds = new[] { Sound("MainClick", false), Sound("SecondClick", false), Sound("Bg", true), Sound("Negative", false) };
        audio.soundsOn = audio.musicOn = true;
        StartSceneManager start = Obj("GameManager").AddComponent<StartSceneManager>();
        start.scoreText = Label("Score", null);
        start.soundOffSprite = Label("SoundOff", null, "sound off").gameObject;
        start.musicOffSprite = Label("MusicOff", null, "music off").gameObject;
        Obj("SoundAndMusicOnOff").AddComponent<SoundAndMusicOnOff>().startSceneManager = start;

        GameObject achievement = Obj("Achievement");
        AchievmentComponent component = achievement.AddComponent<AchievmentComponent>();
        component.levelText = Label("Message", achievement);
        component.rewardText = Label("Reward", achievement);
        component.AchNumberText = Label("Number", achievement);
        component.image = Obj("Background", achievement).AddComponent<Image>();
        component.CheckedAchImg = Obj("Checked", achievement).AddComponent<Image>();
        // This is the achievement's first Button, so Tap reaches an achievement's methods only
        // once it is active and interactable.
        component.ClaimButton = Label("ClaimButton", achievement, "Claim", false).gameObject.AddComponent<Button>();
        component.ClaimButton.interactable = false;
        AchievementsManager achievements = Obj("AchievmentsManager").AddComponent<AchievementsManager>();
        // The achievement and all under it become a prefab; clones get their own labels and images
        // because Clone repoints these fields to the copied children.
        achievements.achievmentPref = EngineHost.Prefab(achievement);
        achievements.Content = Obj("Content").transform;
        achievements.ClaimedSpriteBackgoround = Blank();
        achievements.AchievmentUnlockedSprite = Blank();
        achievements.NumberOfUnclaimedAchievmentsHolder = Obj("UnclaimedBadge");
        achievements.numOfAch = Label("Unclaimed", achievements.NumberOfUnclaimedAchievmentsHolder);

        StartSceneBackgorundCreator background = Obj("BackgroundCreator").AddComponent<StartSceneBackgorundCreator>();
        background.Sprites = new[] { Blank(), Blank() };
        GameObject pictureShot = Obj("PictureShot");
        pictureShot.AddComponent<Image>();
        // Both shot prefabs carry a Rigidbody2D, which makes Frame time their clones and send them
        // to Celan.
        pictureShot.AddComponent<Rigidbody2D>();
        background.JustSpritePref = EngineHost.Prefab(pictureShot);
        GameObject numberShot = Obj("NumberShot");
        numberShot.AddComponent<Rigidbody2D>();
        Label("ShotNumber", numberShot, "7");
        background.TextSpritPref = EngineHost.Prefab(numberShot);
        background.LeftShooter = Obj("LeftShooter");
        background.RightShooter = Obj("RightShooter");
        background.TopShooter = Obj("TopShooter");
        background.timeForShooters = 1f;
        background.LeftForce = 300;
        // This name is what Frame looks up.
        Obj("Celan").AddComponent<Celan>();
    }

    static void EndlessScene()
    {
        MainCamera();
        GameObject gameController = Obj("EndlesGameController");
        EndlesGameController controller = gameController.AddComponent<EndlesGameController>();
        controller.cubeWithNumbersPref = Piece(false);
        controller.numberOfRows = controller.numberOfColumns = 3;
        // Controller and worker share one object, the worker holding the controller reference.
        gameController.AddComponent<EndlesGameWorker>().endlessController = controller;
        UIControll ui = Obj("UIControll").AddComponent<UIControll>();
        ui.endlesGameController = controller;
        ui.inGameButtons = Obj("InGameButtons");
        // The reset menu starts hidden; its Rows and Columns labels are children and hidden with
        // it.
        ui.resetMeni = Obj("ResetMenu", null, false);
        ui.numberOfRows = Label("Rows", ui.resetMeni);
        ui.numberOfColumns = Label("Columns", ui.resetMeni);
    }

    // The level list, the in-game buttons and the completion panel, shared by the picture and challenges scenes.
    static void LevelScene(dynamic levels, dynamic controller, GameObject gameManager)
    {
        MainCamera();
        GameObject button = Obj("LevelButton");
        button.AddComponent<Button>();
        ChallegnesLevelButton levelButton = button.AddComponent<ChallegnesLevelButton>();
        levelButton.levelText = Label("LevelText", button);
        levelButton.Lock = Label("Lock", button, "locked").gameObject;
        // Stars start hidden; SetStars shows the first n.
        levelButton.star1 = Label("Star1", button, "*", false).gameObject;
        levelButton.star2 = Label("Star2", button, "*", false).gameObject;
        levelButton.star3 = Label("Star3", button, "*", false).gameObject;
        GameObject levelsHolder = Obj("LevelsHolder");
        GameObject content = Obj("Content", levelsHolder);
        GameObject inGame = Obj("InGameHolder", null, false);
        GameObject completed = Obj("PuzzleCompleted", null, false);
        PuzzleCompleteHolderScript stars = completed.AddComponent<PuzzleCompleteHolderScript>();
        stars.star1 = Animated("Star1", completed);
        stars.star2 = Animated("Star2", completed);
        stars.star3 = Animated("Star3", completed);
        // dynamic lets one body fill same-named fields on either scene's manager and controller; a
        // field the runtime type lacks fails only when its line runs, with a
        // RuntimeBinderException.
        levels.gameManager = gameManager;
        // Chained assignments give the level manager and the controller the same object.
        levels.puzzleCompletedHolder = controller.PuzzleCompletedHolder = completed;
        levels.Content = content.transform;
        levels.contentWithLevels = content;
        levels.LevelsHolder = levelsHolder;
        levels.InGameHolder = controller.InGameUIHolder = inGame;
        levels.ScoreText = controller.ScoreText = Label("ScoreText", completed);
        levels.BestScoreText = controller.BestScoreText = Label("BestScoreText", completed);
        levels.ScoreText.gameObject.AddComponent<Animator>();
        levels.BestScoreText.gameObject.AddComponent<Animator>();
        levels.KindWord = controller.KindWord = Animated("KindWord", completed);
        controller.KindWord.AddComponent<Text>();
        controller.KindWords = new List<string> { "Great!", "Well done!", "Awesome!" };
        controller.adsButton = Obj("AdsButton", completed, false);
        Label("AdsText", controller.adsButton, "Double the score: watch an ad");
        controller.defaultPanelHolder = Obj("Panel").AddComponent<Animator>();
        controller.Sakriji = Obj("Sakriji", null, false);
        // Made a prefab only after its labels and stars are attached, so they leave the scene with
        // it and are copied with each clone.
        EngineHost.Prefab(button);
        // buttonPref on LevelManager, ChbuttonPref otherwise; GetField finds only public fields,
        // and a wrong name throws.
        levels.GetType().GetField(levels is LevelManager ? "buttonPref" : "ChbuttonPref").SetValue(levels, button);
    }

    static void PictureScene()
    {
        GameObject levelManager = new GameObject("LevelManager");
        PicturePuzzleGameSaver saver = levelManager.AddComponent<PicturePuzzleGameSaver>();
        LevelManager levels = levelManager.AddComponent<LevelManager>();
        // The manager's saver field is non-public, so it is set by reflection.
        SetPrivate(levels, "picturePuzzleGameSaver", saver);
        GameObject gameManager = new GameObject("PictureGameManager");
        PictureGameModeController controller = gameManager.AddComponent<PictureGameModeController>();
        gameManager.AddComponent<PictureGameModeWorker>().pictureController = controller;
        controller.cubeWithPicturePref = Piece(true);
        LevelScene(levels, controller, gameManager);
        // The difficulty labels are children of this hidden holder and start hidden with it.
        levels.DifficultyHolder = Obj("DifficultyHolder", null, false);
        Label("Easy", levels.DifficultyHolder, "Easy 3x3");
        Label("Medium", levels.DifficultyHolder, "Medium 4x4");
        Label("Hard", levels.DifficultyHolder, "Hard 5x5");
        controller.PerviewImageHolder = Obj("PerviewImage", levels.InGameHolder, false);
        controller.PerviewImageHolder.AddComponent<Image>();
        Label("PerviewText", controller.PerviewImageHolder, "the whole picture");
        controller.perviewButton = Obj("PerviewButton", levels.InGameHolder);
        Label("PerviewButtonText", controller.perviewButton, "Preview");
    }

    static void ChallengesScene()
    {
        GameObject levelManager = new GameObject("LevelManager");
        ChallengesGameSaver saver = levelManager.AddComponent<ChallengesGameSaver>();
        // Read from beside the program while the scene builds; a missing file throws and the scene
        // is not built.
        saver.LevelsData = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets/RushHour/Levels.txt")));
        ChallengesLevelManager levels = levelManager.AddComponent<ChallengesLevelManager>();
        SetPrivate(levels, "challengesGameSaver", saver);
        // Unlike the picture scene, the game manager starts inactive, so its scripts get no Awake,
        // Start or Update until something activates it.
        GameObject gameManager = Obj("ChallengesGameManager", null, false);
        ChallengesGameController controller = gameManager.AddComponent<ChallengesGameController>();
        gameManager.AddComponent<ChallengesGameWorker>().challengesController = controller;
        controller.cubeWithNumbersPref = Piece(false);
        LevelScene(levels, controller, gameManager);
        levels.NumberOfMovesText = Label("NumberOfMoves", levels.InGameHolder);
    }
}
