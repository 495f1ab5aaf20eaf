// Does Unity's part: builds one level in code, as the scene would, and plays it at 60 frames a second.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;

// Build must run first: it empties the engine and resets the frame count before any frame is
// played.
Level.Build();
// Each argument holds keys joined by + and a frame count after a colon, such as
// LeftArrow+Space:20; with no arguments, the right arrow is held for 300 frames, which is five
// seconds.
foreach (var argument in args.Length > 0 ? args : new[] { "RightArrow:300" })
{
    var keys = argument.Split(':')[0].Split('+').Select(Enum.Parse<KeyCode>).ToArray();
    for (int i = 1, n = int.Parse(argument.Split(':')[1]); i <= n; i++)
    {
        Level.Frame(keys);
        // frames counts across all arguments, so a line is printed on every 30th frame overall
        // (twice a second) and once more at the end of each argument.
        if (Level.frames % 30 == 0 || i == n) Level.Print();
    }
}

public static class Level
{
    public static int frames;
    static GameObject hero, water, launched;

    static GameObject Place(string name, float x, float y, string tag = null) =>
        new(name) { tag = tag, transform = { position = new(x, y, 0) } };

    static GameObject Menu(string name)
    {
        var menu = new GameObject(name);
        menu.SetActive(false);
        return menu;
    }

    public static void Build()
    {
        Engine.Clear();
        frames = 0;
        // Layer numbers are indexes into these names: box is layer 1, the board's layer, and dead
        // is layer 2.
        LayerMask.names = new[] { "Default", "box", "dead" };
        var board = new GameObject("Board") { layer = 1 };
        var tilemap = board.AddComponent<Tilemap>();
        board.AddComponent<TilemapCollider2D>();
        // Thirty 1x1 floor cells cover x from -10 to 20 and y from 0 to 1, so the top of the floor
        // is at y 1.
        for (int x = -10; x < 20; x++) tilemap.SetTile(new(x, 0, 0), new TileBase());
        // The step fills x 4 to 5 and y 1 to 2, one unit above the floor.
        tilemap.SetTile(new(4, 1, 0), new TileBase()); // the step

        var sound = new GameObject("SoundManager");
        var manager = sound.AddComponent<SoundManager>();
        manager.audioSource1 = sound.AddComponent<AudioSource>();
        manager.audioSource2 = sound.AddComponent<AudioSource>();
        manager.audioSource3 = sound.AddComponent<AudioSource>();
        new GameObject("SceneManage").AddComponent<SceneManage>().pauseMenu = Menu("PauseMenu");
        var gameOver = new GameObject("GameOver").AddComponent<GameOver>();
        gameOver.gameOverMenu = Menu("GameOverMenu");
        gameOver.winMenu = Menu("WinMenu");

        // With the 0.6 by 0.8 box, the hero's feet sit at 1.4 - 0.4 = 1. That is exactly the floor
        // top, which the overlap test does not count as touching.
        hero = Place("Player", 0.5f, 1.4f);
        hero.AddComponent<Rigidbody2D>();
        hero.AddComponent<Animator>();
        hero.AddComponent<SpriteRenderer>();
        hero.AddComponent<BoxCollider2D>().size = new(0.6f, 0.8f);
        var p = hero.AddComponent<player>();
        p.PS = 3; p.JS = 6; p.LRS = 120; p.time = 0.3f; p.IETime = 0.5f;
        p.boxLayer = 1 << 1; p.rayDistance = 0.5f; p.downlayer = 0.6f; p.uplayer = 1;
        p.step = new AudioClip { name = "step" };
        p.jump = new AudioClip { name = "jump" };

        Place("Goal", 8, 1.5f, "WinTag").AddComponent<BoxCollider2D>().isTrigger = true;
        var fish = Place("Fish", -3, 1.5f, "Fish").AddComponent<CircleCollider2D>();
        (fish.radius, fish.isTrigger) = (0.4f, true);
        // The 40 by 10 water box covers y from -12.5 to -2.5. With gravity 0 the physics step does
        // not pull it down, and as a trigger it passes through the tiles.
        water = Place("Water", 5, -7.5f, "Water");
        water.AddComponent<Rigidbody2D>().gravityScale = 0;
        var surface = water.AddComponent<BoxCollider2D>();
        (surface.size, surface.isTrigger) = (new(40, 10), true);
        water.AddComponent<Water>().upSpeed = 0.5f;
        launched = Place("shiyan", 12, 1.5f);
        launched.AddComponent<Rigidbody2D>();
        launched.AddComponent<BoxCollider2D>();
        launched.AddComponent<shiyan>().PS = 5;
    }

    public static void Frame(params KeyCode[] keys)
    {
        // Each call advances the engine by 1/60 second. Then, on every 20th frame while Run is 1,
        // the step sound plays, which is three times a second.
        Engine.Frame(1 / 60f, keys);
        // The run animation's event.
        if (++frames % 20 == 0 && hero.GetComponent<Animator>().GetInteger("Run") == 1) hero.GetComponent<player>().PlayStep();
    }

    public static void Print()
    {
        var (p, anim) = (hero.transform.position, hero.GetComponent<Animator>());
        // Water is shown as y + 5, the top edge of its 10-high box, which is -2.5 at the start.
        Console.WriteLine($"frame {frames}: player ({p.x:0.00}, {p.y:0.00}) Run {anim.GetInteger("Run")} Jump {anim.GetBool("Jump")}" +
            $" isPaused {SceneManage.isPaused} isGameover {GameOver.isGameover} gameWin {GameOver.gameWin}" +
            $" water {water.transform.position.y + 5:0.00} shiyan {launched.transform.position.y:0.00}");
    }
}
