/*
 * Plays the example's level and checks the game's scripts by what they leave behind: positions,
 * velocities, animator values, static flags, active menus and the lines the stubs print. The
 * constructor sends Console output into a buffer, so sound, scene and quit messages can be
 * searched. A menu counts as shown when GameObject.Find returns it, since Find skips inactive
 * objects.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;
using static UnityEngine.KeyCode;

// Each test plays the example's level anew, one at a time: the engine is static.
public class GameTests
{
    readonly StringWriter output = new();
    readonly GameObject hero;
    Vector3 At => hero.transform.position;
    Animator Anim => hero.GetComponent<Animator>();

    public GameTests()
    {
        Console.SetOut(output);
        Level.Build();
        hero = GameObject.Find("Player");
    }

    void Run(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames; i++) Level.Frame(keys);
    }

    [Fact]
    public void WalkingMovesAtPSFlipsTheSpriteAndStopsRunningAfterTheDelay()
    {
        Run(10, LeftArrow);
        // After ten frames holding left, the velocity is -PS. The scale, zero at the start, has by
        // then been set positive.
        Assert.Equal(-3, hero.GetComponent<Rigidbody2D>().velocity.x);
        Assert.True(hero.transform.localScale.x > 0);
        // Run stays 1 for two frames after the key is released and is 0 by the fifth.
        Run(2);
        Assert.Equal(1, Anim.GetInteger("Run"));
        Run(3);
        Assert.Equal(0, Anim.GetInteger("Run"));
    }

    [Fact]
    public void AutoJumpClimbsTheStepAndGivesControlBack()
    {
        Run(70, RightArrow);
        Assert.Contains("plays jump", output.ToString());
        Assert.True(Anim.GetBool("Jump"));
        Run(45, RightArrow);
        // 2.4 is the hero's centre when it stands on the step top at y 2, given a half height of
        // 0.4.
        Assert.True(At.x > 5 && At.y > 2.4f); // over the step
        Assert.False(Anim.GetBool("Jump"));
        Assert.Equal(3, hero.GetComponent<Rigidbody2D>().velocity.x);
    }

    [Fact]
    public void StepsSoundOnTheGroundOnly()
    {
        // Step sounds are due at frames 20 and 40 while Run is 1. The buffer is cleared below so
        // that only PlayStep's own printing is checked.
        Run(40, RightArrow);
        Assert.Contains("plays step", output.ToString());
        var p = hero.GetComponent<player>();
        p.Dead();
        Run(10);
        output.GetStringBuilder().Clear();
        p.PlayStep();
        Assert.Empty(output.ToString());
    }

    [Fact]
    public void ReachingTheGoalWins()
    {
        Run(200, RightArrow);
        Assert.True(GameOver.gameWin);
        Assert.NotNull(GameObject.Find("WinMenu"));
    }

    [Theory, InlineData("water"), InlineData("fish"), InlineData("tile")]
    public void DeathByWaterFishOrTileEndsTheGame(string cause)
    {
        if (cause == "water") Run(600);
        if (cause == "fish")
        {
            var wider = GameObject.Find("Fish").AddComponent<BoxCollider2D>();
            (wider.size, wider.isTrigger) = (new(4, 4), true);
            // The extra 4 by 4 box spans x -5 to -1. After 40 frames at 3 a second the hero's
            // centre is at -1.5, inside that box but short of the fish's own box, whose right edge
            // at -2.6 the hero reaches after about 56 frames.
            Run(40, LeftArrow);
            Assert.False(GameOver.isGameover); // inside the wider trigger only
            Run(30, LeftArrow);
        }
        if (cause == "tile")
        {
            var board = GameObject.Find("Board").GetComponent<Tilemap>();
            // The hero's centre (0.5, 1.4) falls in cell (0, 1), so the new tile overlaps its
            // body.
            board.SetTile(board.WorldToCell(At), new TileBase());
            Run(2);
        }
        Assert.True(GameOver.isGameover);
        // Layer 2 is dead in the level's layer names.
        Assert.Equal(2, hero.layer);
        Assert.NotNull(GameObject.Find("GameOverMenu"));
    }

    [Theory, InlineData(60), InlineData(30)]
    public void WaterRisesUpSpeedASecondAtAnyFrameRate(int fps)
    {
        var water = GameObject.Find("Water");
        var start = water.transform.position.y;
        // Engine.Frame is called directly, leaving the level's frame counter alone. Either rate
        // adds up to one second, and the rise is compared to three decimals.
        for (int i = 0; i < fps; i++) Engine.Frame(1f / fps);
        Assert.Equal(water.GetComponent<Water>().upSpeed, water.transform.position.y - start, 3);
    }

    [Fact]
    public void EscapeOrTheResumeButtonEndsThePause()
    {
        Run(1, Escape);
        var frozen = At;
        Run(30, RightArrow);
        Assert.True(SceneManage.isPaused && At == frozen && GameObject.Find("PauseMenu") != null);
        // The frames before held only the right arrow, so this Escape registers as a new press.
        Run(1, Escape);
        Assert.False(SceneManage.isPaused);
        Run(1, Escape);
        GameObject.Find("SceneManage").GetComponent<SceneManage>().Resume();
        Run(10, RightArrow);
        Assert.False(SceneManage.isPaused || GameObject.Find("PauseMenu") != null || At == frozen);
    }

    [Fact]
    public void MenuButtonsLoadScenesAndQuit()
    {
        var menu = GameObject.Find("SceneManage").GetComponent<SceneManage>();
        SceneManage.SceneChange("Level2");
        menu.Main();
        menu.QuitGame();
        Assert.Equal("LoadScene Level2\nLoadScene 0\nApplication.Quit\n", output.ToString());
    }

    [Fact]
    public void BackgroundMusicStopsAndStarts()
    {
        Run(1);
        var sound = SoundManager.instance;
        sound.StopPlaying();
        Assert.False(sound.audioSource2.isPlaying);
        sound.StartPlay();
        Assert.True(sound.audioSource2.isPlaying);
    }

    [Fact]
    public void SpaceLaunchesShiyanOnceOnly()
    {
        var launched = GameObject.Find("shiyan");
        Run(1, Space);
        Assert.Equal(2, launched.layer);
        Assert.True(launched.GetComponent<Rigidbody2D>().velocity.y > 4);
        Run(120);
        // After two seconds the object rests on the floor, where each physics step zeroes its
        // vertical speed. A speed of 0 therefore shows that the second Space launched nothing.
        Run(1, Space);
        Assert.Equal(0, launched.GetComponent<Rigidbody2D>().velocity.y);
    }
}
