/*
 * Builds the Menu and Play scenes in code. Register gives the engine a builder method for each
 * scene and prefab factories for the SoundManager and Services resources. Each builder first calls
 * Clear, then creates objects with Make, adds the game's components, fills their inspector fields,
 * and records in Dialogs and Texts what Program.View reports. Each Dialogs entry carries its own
 * open test, matching how the game hides that object: scale 0, inactive, or parked at x -780.
 * Layers set here are the ones the masks given to Racket, Ball, Stick and AddScoreItem test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes, "Menu" and "Play", as plain objects with the game's components
/// and their inspector values, in place of Unity's scene files. Art and sounds are blank and named.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Masks are built with 1 &lt;&lt; layer. For example, the sticky pad's ball mask is 1 &lt;&lt;
    /// 9 = 512, and the item's racket mask is 1 &lt;&lt; 8 = 256.
    /// </summary>
    public const int UiLayer = 5, RacketLayer = 8, BallLayer = 9, StickLayer = 10;

    /// <summary>What the player sees of the current scene: named dialogs and texts.</summary>
    public static readonly List<(string name, Func<bool> open)> Dialogs = new List<(string, Func<bool>)>();
    /// <summary>
    /// Texts that View may print. Labels made with shown false, such as those inside the toast and
    /// score popup prefabs, are left out.
    /// </summary>
    public static readonly List<Text> Texts = new List<Text>();

    public static void Register()
    {
        Engine.AddScene("Menu", Menu);
        Engine.AddScene("Play", Play);
        Engine.AddResource("SoundManager", Engine.Prefab(MakeSoundManager));
        Engine.AddResource("Services", Engine.Prefab(MakeServices));
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject g = new GameObject(name);
        // Passing false keeps the local values, so the x and y set next are relative to the
        // parent; a null parent makes a root object.
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static Text Label(string name, Transform parent, string text, bool shown = true)
    {
        Text t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        if (shown) Texts.Add(t);
        return t;
    }

    /// <summary>A dialog that the game opens by scaling it from 0 to 1.</summary>
    static GameObject Dialog(string name, Transform parent)
    {
        GameObject g = Make(name, parent);
        // Starts closed at scale 0. It counts as open while active with x scale above 0.5, the
        // same cut View's Shown uses.
        g.transform.localScale = Vector3.zero;
        Dialogs.Add((name, () => g.activeInHierarchy && g.transform.localScale.x > 0.5f));
        return g;
    }

    static GameObject Panel(string name, Transform parent, bool active)
    {
        GameObject g = Make(name, parent);
        g.SetActive(active);
        // A panel counts as open just while it is active in the hierarchy.
        Dialogs.Add((name, () => g.activeInHierarchy));
        return g;
    }

    static Image BlackBackground(Transform parent)
    {
        Image image = Panel("BlackBackground", parent, false).AddComponent<Image>();
        // Transparent black, and inactive because Panel was passed false.
        image.color = new Color(0, 0, 0, 0);
        return image;
    }

    static Sprite Sprite(string name) => new Sprite { name = name };

    static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    static GameObject MakeSoundManager()
    {
        GameObject g = Make("SoundManager");
        g.AddComponent<AudioSource>();
        SoundManager s = g.AddComponent<SoundManager>();
        // Each clip field gets a blank clip with a name and a length in seconds. The two themes
        // last 60, and the short effects last 0.1 to 1.
        s.clickSound = Clip("click", 0.1f);
        s.themeMusic = Clip("themeMenu", 60);
        s.themeMusicPlay = Clip("themePlay", 60);
        s.stickSound = Clip("stick", 0.2f);
        s.brickSound = Clip("brick", 0.2f);
        s.itemSound = Clip("item", 0.3f);
        s.itemBadSound = Clip("itemBad", 0.3f);
        s.loseBallSound = Clip("loseBall", 0.5f);
        s.levelFaildSound = Clip("levelFailed", 1);
        s.levelCompletedSound = Clip("levelCompleted", 1);
        s.racketHitSound = Clip("racketHit", 0.1f);
        return g;
    }

    static GameObject MakeServices()
    {
        Services s = Make("Services").AddComponent<Services>();
        s.ANDROID = Engine.Prefab(() => Make("Android").AddComponent<Android>().gameObject);
        s.toast = Engine.Prefab(() =>
        {
            ToastText toast = Make("Toast").AddComponent<ToastText>();
            // The toast's text is made with shown false, so toast messages stay out of View's
            // texts.
            toast.textContent = Label("Text", toast.transform, "", false);
            return toast.gameObject;
        });
        return s.gameObject;
    }

    static void Clear()
    {
        // Both lists are emptied at the start of each scene build, so View reports only the scene
        // just built.
        Dialogs.Clear();
        Texts.Clear();
    }

    static void Menu()
    {
        Clear();
        // The menu builds its own SoundManager and Services objects in addition to the registered
        // resource prefabs.
        MakeSoundManager();
        MakeServices();
        Make("LoadingScreen").AddComponent<LoadingScreen>();
        // Points the server time at this machine; no run reaches out of it.
        Make("EZ_Time").AddComponent<EZ_TimeInitialize>().url = Environment.GetEnvironmentVariable("EZ_TIME_URL") ?? "http://127.0.0.1:8089/get-time-zone?format=xml";
        // PluginJava is told which screen it is on; Play sets it to "Play".
        Make("PluginJava").AddComponent<PluginJava>().ScreenName = "Menu";

        Transform canvas = Make("Canvas").transform;
        MainMenu menu = Make("MainMenu", canvas).AddComponent<MainMenu>();
        menu.blackBackGround = BlackBackground(canvas).gameObject;
        menu.continueModeDialog = Dialog("ContinueDialog", canvas);
        menu.exitDialog = Dialog("ExitDialog", canvas);
        menu.highScoreDialog = Dialog("HighScoreDialog", canvas);
        // Ten high score rows, each a Score label under an object named 1 to 10. View prints them
        // as #1 to #10 from that parent name.
        for (int i = 1; i <= 10; i++)
        {
            Label("Score", Make("" + i, menu.highScoreDialog.transform).transform, "");
        }
        // The help dialog is placed at x -780 instead of being scaled. Its open test passes once x
        // is above -390, the same cut Shown uses, so at x 0 it counts as open.
        menu.helpDialog = Make("HelpDialog", canvas, -780);
        Dialogs.Add(("HelpDialog", () => menu.helpDialog.transform.localPosition.x > -390));
        menu.helpAnim = Make("HelpPages", menu.helpDialog.transform).AddComponent<Animator>();
        menu.nextBack = Label("NextBack", menu.helpDialog.transform, "Next");
        // One toggle per TypeOnOff value, named after it, with the on and off sprites whose names
        // View prints.
        foreach (TypeOnOff type in Enum.GetValues(typeof(TypeOnOff)))
        {
            GameObject g = Make(type.ToString(), canvas);
            OnOffButton button = g.AddComponent<OnOffButton>();
            button.type = type;
            button.OnOff = g.AddComponent<Image>();
            button.onStatus = Sprite("on");
            button.offStatus = Sprite("off");
        }
    }

    /// <summary>
    /// A named object with a box collider of the given size on the given layer, 0 unless stated.
    /// </summary>
    static GameObject Box(string name, Transform parent, float x, float y, float width, float height, int layer = 0)
    {
        GameObject g = Make(name, parent, x, y);
        g.layer = layer;
        g.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return g;
    }

    static void Play()
    {
        Clear();
        GameObject cam = Make("Main Camera", null, 0, 0);
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>();
        // Side walls at x ±2.75 and a top wall at y 4.6 enclose a field 5.5 wide. The bottom stays
        // open except while the Stock bar at y -4.7 is active.
        Box("LeftWall", null, -2.75f, 0, 0.2f, 12);
        Box("RightWall", null, 2.75f, 0, 0.2f, 12);
        Box("TopWall", null, 0, 4.6f, 6, 0.2f);
        // The pause button is a trigger on UiLayer at the top right, the layer held in
        // Racket.layerSet below.
        Box("Pause", null, 2.4f, 4.85f, 0.5f, 0.3f, UiLayer).GetComponent<Collider2D>().isTrigger = true;
        Make("PluginJava").AddComponent<PluginJava>().ScreenName = "Play";

        // The paddle, holding the ball, the sticky pad and the shooters.
        GameObject racketObject = Box("Racket", null, 0, -4, 1.2f, 0.3f, RacketLayer);
        racketObject.tag = "Racket";
        racketObject.AddComponent<Rigidbody2D>().isKinematic = true;
        Racket racket = racketObject.AddComponent<Racket>();
        // The limits at x ±2.65 sit just inside the walls. extend 0.6 is half of the paddle's 1.2
        // width.
        racket.leftLimit = Make("LeftLimit", null, -2.65f, -4).transform;
        racket.rightLimit = Make("RightLimit", null, 2.65f, -4).transform;
        racket.extend = 0.6f;
        racket.layerSet = 1 << UiLayer;

        // The ball starts as a child of the paddle, 0.3 above its centre, so it moves with the
        // paddle while held. Its Rigidbody2D is kinematic with no gravity.
        GameObject ballObject = Make("Ball", racketObject.transform, 0, 0.3f);
        ballObject.tag = "Ball";
        ballObject.layer = BallLayer;
        ballObject.transform.localScale = new Vector3(0.25f, 0.25f, 1);
        ballObject.AddComponent<SpriteRenderer>();
        // A bounciness of 1 returns the ball's full speed on each bounce.
        ballObject.AddComponent<CircleCollider2D>().sharedMaterial = new PhysicsMaterial2D { bounciness = 1 };
        Rigidbody2D ballBody = ballObject.AddComponent<Rigidbody2D>();
        ballBody.isKinematic = true;
        ballBody.gravityScale = 0;
        Ball ball = ballObject.AddComponent<Ball>();
        ball.stickLayer = 1 << StickLayer;
        ball.particle = Make("Particle", ballObject.transform).AddComponent<ParticleSystem>();
        ball.particlePower = Make("PowerParticle", ballObject.transform).AddComponent<ParticleSystem>();
        ball.hitParticle = Make("HitParticle", ballObject.transform).AddComponent<ParticleSystem>();
        // The trail and power particles start hidden; ReadDataLv4.ShowPower turns the power
        // particles on and off.
        ball.particle.gameObject.SetActive(false);
        ball.particlePower.gameObject.SetActive(false);

        // The sticky pad lies on top of the paddle and is as wide as it. It is a trigger that
        // stays inactive until ReadDataLv4.Sticks shows it, and EndItem case 13 hides it again.
        GameObject stickPad = Box("StickPad", racketObject.transform, 0, 0.16f, 1.2f, 0.02f, StickLayer);
        stickPad.GetComponent<Collider2D>().isTrigger = true;
        stickPad.AddComponent<Stick>().ballLayer = 1 << BallLayer;
        stickPad.SetActive(false);

        // The bullet prefab is made once and shared by both shooters.
        GameObject bullet = Engine.Prefab(() =>
        {
            GameObject g = Box("Bullet", null, 0, 0, 1, 1);
            g.transform.localScale = new Vector3(0.1f, 0.1f, 1);
            g.AddComponent<Rigidbody2D>().gravityScale = 0;
            g.AddComponent<BallShootLv4>();
            return g;
        });
        GameObject shoot = Make("Shoot", racketObject.transform);
        // Two shooters, at x -0.5 and 0.5 on the paddle, fire with force 600. Their Shoot group
        // starts inactive, and EndItem case 2 deactivates it again.
        foreach (float x in new[] { -0.5f, 0.5f })
        {
            ShootLv4 shooter = Make("Shooter", shoot.transform, x, 0.1f).AddComponent<ShootLv4>();
            shooter.ballShoot = bullet;
            shooter.forceFire = 600;
        }
        shoot.SetActive(false);

        // The level, its brick and item prefabs and the multiplier indicators.
        ReadDataLv4 level = Make("Level").AddComponent<ReadDataLv4>();
        // Each brick is 0.5 by 0.25. ReadDataLv4.genBrick positions the bricks from the level file
        // and names them by id.
        level.brick = Engine.Prefab(() =>
        {
            GameObject g = Box("Brick", null, 0, 0, 0.5f, 0.25f);
            g.AddComponent<Block>();
            return g;
        });
        level.item = Engine.Prefab(() =>
        {
            GameObject g = Make("Item");
            g.transform.localScale = new Vector3(0.3f, 0.3f, 1);
            g.AddComponent<SpriteRenderer>();
            g.AddComponent<Rigidbody2D>().gravityScale = 0.2f;
            AddScoreItem item = g.AddComponent<AddScoreItem>();
            // Each item is worth 500, which DropItem may negate to -500.
            item.score = 500;
            item.layerLine = 1 << RacketLayer;
            return g;
        });
        level.shoot = shoot;
        level.stickPad = stickPad;
        // The stock bar spans the field's bottom, 6 wide at y -4.7. It starts inactive, and
        // EndItem case 1 hides it again.
        level.stock = Box("Stock", null, 0, -4.7f, 6, 0.2f);
        level.stock.SetActive(false);
        Transform hud = Make("Hud").transform;
        // The label starts at 1, and genBrick overwrites it with the current level number.
        level.levelText = Label("LevelText", hud, "1");
        level.x2 = Make("x2", hud).AddComponent<Image>();
        level.x4 = Make("x4", hud).AddComponent<Image>();
        level.x6 = Make("x6", hud).AddComponent<Image>();
        level.x8 = Make("x8", hud).AddComponent<Image>();

        // This dialog is shared. GameMaster's hsText rows are built inside it, and the same object
        // becomes PausedMenu.highScoreDialog.
        GameObject pauseHighScores = Dialog("PauseHighScoreDialog", hud);
        GameMaster gm = Make("GameMaster").AddComponent<GameMaster>();
        gm.scoreTextGame = Label("Score", hud, "0");
        gm.bestScoreText = Label("Best", hud, "0");
        gm.liveText = Label("Life", hud, "Life: 5");
        gm.back = Panel("BackPanel", hud, true);
        gm.gameOver = Panel("GameOverPanel", hud, false);
        gm.rateDialog = Dialog("RateDialog", hud);
        gm.help = Panel("HelpPanel", hud, false);
        for (int i = 0; i < 10; i++)
        {
            // The rows are named #1 to #10 and fill hsText 0 to 9. Their parent's name is not a
            // number, so View prints them under these names.
            gm.hsText[i] = Label("#" + (i + 1), pauseHighScores.transform, "");
        }
        gm.scoreTextEffect = Engine.Prefab(() =>
        {
            AddScoreTextEffect effect = Make("ScorePopup").AddComponent<AddScoreTextEffect>();
            effect.score = Label("Text", effect.transform, "", false);
            return effect.gameObject;
        });
        GameObject countdown = Make("Anim321");
        countdown.AddComponent<SpriteRenderer>();
        // The countdown sprites run 3, 2, 1 in that order, and the countdown is listed as open
        // while its object is active.
        countdown.AddComponent<Anim321>().sprites = new[] { Sprite("3"), Sprite("2"), Sprite("1") };
        gm.anim321 = countdown;
        Dialogs.Add(("Countdown", () => countdown.activeInHierarchy));

        PausedMenu paused = Make("PausedMenu", hud).AddComponent<PausedMenu>();
        paused.backBackGround = BlackBackground(hud).gameObject;
        paused.pauseDialog = Dialog("PauseDialog", hud);
        paused.confirmDialog = Dialog("ConfirmDialog", hud);
        // The confirm dialog's Yes button carries the label Restart, which View lists while the
        // dialog is shown.
        Label("Text", Make("Yes", paused.confirmDialog.transform).transform, "Restart");
        paused.highScoreDialog = pauseHighScores;
    }
}
