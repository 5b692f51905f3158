/*
 * Drives the game end to end through the Game helpers, using menu clicks, Wait to advance engine
 * time, and Input buttons and axes, then checks menus, labels, sounds, riders and bodies. The base
 * constructor gives each test a freshly loaded scene, seeds the random sequence and runs one
 * frame. Sounds() drains the manager's AudioSource, so each call returns only what has played
 * since the previous one, and a bare call discards older sounds. Play() clicks Play and waits out
 * the countdown, so any input that follows acts at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of the game, played as from the example's start.
/// </summary>
public class JobTests : Game
{
    /// <summary>
    /// Reads the colour a swatch shows through its Image.
    /// </summary>
    Color Swatch(GameObject swatch)
    {
        return swatch.GetComponent<Image>().color;
    }

    [Fact]
    public void StartOpensTheMainMenuWithMusic()
    {
        Assert.True(scene.canvas.mainMenu.activeInHierarchy);
        Assert.Equal("Play", Focus());
        // Only the menu music has played since the scene loaded.
        Assert.Equal(new[] { "menuMusic" }, Sounds());
        Assert.Equal("NUMBER OF PLAYERS : 1", Label(scene.canvas.mainMenu, "Players"));
        Assert.Equal(new[] { Color.red, Color.blue, Color.green }, new[] { Swatch(scene.canvas.swatch1), Swatch(scene.canvas.swatch2), Swatch(scene.canvas.swatch3) });
    }

    [Fact]
    public void PlayersCyclesOneToThree()
    {
        // Starting from 1, each click adds one, and 3 wraps back to 1.
        foreach (int count in new[] { 2, 3, 1 })
        {
            Assert.True(scene.Click("Players"));
            Assert.Equal("NUMBER OF PLAYERS : " + count, Label(scene.canvas.mainMenu, "Players"));
        }
    }

    [Fact]
    public void SwatchesCycleAndWrapAndRidersWearThem()
    {
        scene.Click("Options");
        // The swatches start red, blue and green; one click on Color1 gives blue, and two clicks
        // on Color3 bring green round to red.
        scene.Click("Color1");
        scene.Click("Color3");
        scene.Click("Color3");
        Assert.Equal(Color.blue, Swatch(scene.canvas.swatch1));
        Assert.Equal(Color.red, Swatch(scene.canvas.swatch3));
        scene.Click("Back");
        // With the player count left at 1, riders 2 and 3 still spawn, and each wears its own
        // swatch colour.
        scene.Click("Play");
        Assert.Equal(Color.blue, scene.Rider(1).GetComponent<Renderer>().material.color);
        Assert.Equal(Color.blue, scene.Rider(2).GetComponent<Renderer>().material.color);
        Assert.Equal(Color.red, scene.Rider(3).GetComponent<Renderer>().material.color);
    }

    [Fact]
    public void OptionsToggleControlsAndBackReturnsWithMusic()
    {
        // Discards the starting music so that the last assert sees only what Back plays.
        Sounds();
        Assert.True(scene.Click("Options"));
        Assert.False(scene.canvas.mainMenu.activeInHierarchy);
        Assert.Equal("PLAYER 3: Keyboard", Label(scene.canvas.optionsMenu, "Control3"));
        scene.Click("Control2");
        Assert.Equal("PLAYER 2: Controller", Label(scene.canvas.optionsMenu, "Control2"));
        scene.Click("Control2");
        Assert.Equal("PLAYER 2: Keyboard", Label(scene.canvas.optionsMenu, "Control2"));
        Assert.True(scene.Click("Back"));
        Assert.False(scene.canvas.optionsMenu.activeInHierarchy);
        Assert.True(scene.canvas.mainMenu.activeInHierarchy);
        // Going back stops the playing clip before the menu music starts again.
        Assert.Equal(new[] { "(stop)", "menuMusic" }, Sounds());
    }

    [Fact]
    public void PlaySpawnsRidersAndCountsDownToControl()
    {
        // One click makes two players, so only the last rider is computer-driven, as asserted
        // below.
        scene.Click("Players");
        Sounds();
        Assert.True(scene.Click("Play"));
        Assert.False(scene.canvas.mainMenu.activeInHierarchy);
        // GetComponent gives null when the component is absent, and null tests false through the
        // implicit bool.
        Assert.Equal("human human AI", string.Join(" ", Array.ConvertAll(new[] { 1, 2, 3 }, n => scene.Rider(n).GetComponent<AIController>() ? "AI" : "human")));
        Assert.Equal(scene.manager.SpawnPoints[2].position.ToString(), scene.Rider(3).transform.position.ToString());
        Assert.Equal(Color.green, scene.Rider(3).GetComponent<Renderer>().material.color);
        Assert.Single(GameObject.FindGameObjectsWithTag("Wall"));
        Text countdown = scene.canvas.countdown.GetComponentInChildren<Text>();
        // The countdown shows 3 right after the click and steps down once per second, and controls
        // stay locked throughout.
        foreach (string count in new[] { "3", "2", "1" })
        {
            Assert.Equal(count, countdown.text);
            Assert.False(Rider(1).IsControlEnabled());
            Wait(1.0f);
        }
        Assert.Equal("GO!", countdown.text);
        Assert.True(Rider(1).IsControlEnabled() && Rider(2).IsControlEnabled() && Rider(3).IsControlEnabled());
        // The menu music stops, then there is one countdown sound per number, then go.
        Assert.Equal(new[] { "(stop)", "countdown", "countdown", "countdown", "go" }, Sounds());
        Wait(0.5f);
        Assert.False(scene.canvas.countdown.activeInHierarchy);
    }

    [Fact]
    public void KeyboardThrustTurnsAndBoostsOnlyAfterGo()
    {
        // Clicking instead of calling Play keeps forward held through the countdown: just before
        // GO the body has not moved, and after GO it has.
        scene.Click("Play");
        Input.SetButton("OneForwardKeyboard", true);
        Wait(2.9f);
        Assert.Equal(0.0f, Body(1).velocity.magnitude);
        Wait(1.0f);
        Assert.True(Body(1).velocity.z > 3.0f);
        Input.SetButton("OneForwardKeyboard", false);
        Input.SetAxis("OneHorizontalKeyboard", 1.0f);
        Wait(0.5f);
        // Steering right turns the heading toward positive x.
        Assert.True((scene.Rider(1).transform.rotation * Vector3.forward).x > 0.1f);
        float speed = Body(1).velocity.magnitude;
        // A boost adds more than 15 to the speed within a single frame.
        Press("OneBoostKeyboard");
        Assert.True(Body(1).velocity.magnitude > speed + 15.0f);
    }

    [Fact]
    public void EngineVolumeAndPitchFollowSpeed()
    {
        Play();
        // A still rider's engine pitch sits at 0.1.
        Assert.Equal(0.1f, scene.Rider(1).GetComponent<AudioSource>().pitch);
        Input.SetButton("OneForwardKeyboard", true);
        Wait(0.5f);
        AudioSource engine = scene.Rider(1).GetComponent<AudioSource>();
        float speed = Body(1).velocity.magnitude;
        Assert.InRange(speed, 1.0f, 7.0f);
        // Without a boost, volume and pitch both equal speed / 9 to four decimals, and a speed
        // between 1 and 7 keeps them under 1.
        Assert.Equal(speed / 9, engine.volume, 4);
        Assert.Equal(speed / 9, engine.pitch, 4);
        Press("OneBoostKeyboard");
        Wait(Engine.FrameTime);
        // While boosting, the volume reads 0.8 and no longer follows speed.
        Assert.Equal(0.8f, engine.volume);
    }

    [Fact]
    public void ComputerRidersSteerForARiderOrAWaypoint()
    {
        Play();
        Wait(1.0f);
        // Rider 1 had no input, while both computer riders are moving and face another rider or a
        // waypoint within 3 degrees.
        Assert.Equal(0.0f, Body(1).velocity.magnitude);
        foreach (int number in new[] { 2, 3 })
        {
            GameObject ai = scene.Rider(number);
            Assert.True(Body(number).velocity.magnitude > 0.5f);
            Assert.True(Aims(ai, "Player") || Aims(ai, "Waypoint"));
        }
    }

    [Fact]
    public void BoostingTipPushesAnotherRiderAway()
    {
        Play();
        Press("OneBoostKeyboard");
        Vector3 before = Body(2).velocity;
        Collider tip = scene.Find("1.tip");
        Assert.True(scene.Touch(tip, scene.Find("2")));
        Vector3 away = (scene.Rider(2).transform.position - tip.transform.position).normalized;
        // Expects the push to add exactly 10 units of velocity along the unit vector from the tip
        // to rider 2.
        Assert.Equal((before + away * 10.0f).ToString(), Body(2).velocity.ToString());
    }

    [Fact]
    public void StruckBrickBonksOnceTurnsRedAndFalls()
    {
        Play();
        GameObject brick = scene.Bricks()[0];
        AudioSource source = brick.GetComponent<AudioSource>();
        // Two riders strike the same brick, yet its source records one sound.
        scene.Touch(scene.Find("2"), scene.Find("brick1"));
        scene.Touch(scene.Find("3"), scene.Find("brick1"));
        Assert.Single(source.TakePlayed());
        // Only the struck brick turns half-transparent red.
        Assert.Equal(new Color(1, 0, 0, 0.5f), brick.GetComponent<Renderer>().material.color);
        Assert.Equal(Color.white, scene.Bricks()[1].GetComponent<Renderer>().material.color);
        // By 0.45 s the brick is kinematic, and half a second later it has sunk below 0.4.
        Wait(0.45f);
        Assert.True(brick.GetComponent<Rigidbody>().isKinematic);
        Wait(0.5f);
        Assert.True(brick.transform.position.y < 0.4f);
    }

    [Fact]
    public void FallingRidersLeaveAndTheLastOneWins()
    {
        Play();
        Assert.True(scene.Fall(2));
        // A fallen rider is dead at once, below -1 after a second and gone by 1.8 s, while the
        // match goes on with two riders left.
        Assert.True(Rider(2).IsDead());
        Wait(1.0f);
        Assert.True(scene.Rider(2).transform.position.y < -1.0f);
        Assert.False(scene.canvas.victoryMenu.activeInHierarchy);
        Wait(0.8f);
        // Assert.Null checks the plain reference, so an object that was only destroyed, and merely
        // equals null through the operator, would fail; the rider must really be gone.
        Assert.Null(scene.Rider(2));
        Assert.True(scene.Fall(3));
        // The score lists each player's wins in order.
        Assert.Equal("PLAYER 1 WINS", Label(scene.canvas.victoryMenu, "Winner"));
        Assert.Equal("1 - 0 - 0", Label(scene.canvas.victoryMenu, "Score"));
        Assert.Equal("Rematch", Focus());
        // One frame after the win, the winner's controls are off.
        Wait(Engine.FrameTime);
        Assert.False(Rider(1).IsControlEnabled());
    }

    [Fact]
    public void StartPausesAndResumesARunningMatch()
    {
        Play();
        Press("Start");
        Assert.True(scene.canvas.pauseMenu.activeInHierarchy);
        Assert.Equal("Resume", Focus());
        // While paused, game time stands still, and the held forward button neither enables
        // control nor moves the body.
        float time = Time.time;
        Input.SetButton("OneForwardKeyboard", true);
        Wait(1.0f);
        Assert.Equal(time, Time.time);
        Assert.False(Rider(1).IsControlEnabled());
        Assert.Equal(0.0f, Body(1).velocity.magnitude);
        // Start resumes the match, and so does the Resume item, after which the button still held
        // from before drives the rider.
        Press("Start");
        Assert.False(scene.canvas.pauseMenu.activeInHierarchy);
        Assert.True(Rider(1).IsControlEnabled());
        Press("Start");
        Assert.True(scene.Click("Resume"));
        Wait(0.5f);
        Assert.True(Rider(1).IsControlEnabled());
        Assert.True(Body(1).velocity.magnitude > 1.0f);
    }

    [Fact]
    public void RematchAndRestartStartNewMatchesAndTheTallyGoesOn()
    {
        Play();
        Win();
        // A rematch restarts the countdown at 3 and keeps the tally, so a second win gives 2 - 0 -
        // 0.
        Assert.True(scene.Click("Rematch"));
        Assert.False(scene.canvas.victoryMenu.activeInHierarchy);
        Assert.Equal("3", scene.canvas.countdown.GetComponentInChildren<Text>().text);
        Wait(3.0f);
        Win();
        Assert.Equal("2 - 0 - 0", Label(scene.canvas.victoryMenu, "Score"));
        scene.Click("Rematch");
        Wait(3.0f);
        Input.SetButton("OneForwardKeyboard", true);
        Press("Start");
        // Restart from pause puts the riders back on their spawn points, keeps a single wall and
        // reruns the countdown, which holds the rider still even though forward is held.
        Assert.True(scene.Click("Restart"));
        Assert.False(scene.canvas.pauseMenu.activeInHierarchy);
        Assert.Equal(scene.manager.SpawnPoints[0].position.ToString(), scene.Rider(1).transform.position.ToString());
        Assert.Single(GameObject.FindGameObjectsWithTag("Wall"));
        Wait(1.0f);
        Assert.Equal("2", scene.canvas.countdown.GetComponentInChildren<Text>().text);
        Assert.Equal(0.0f, Body(1).velocity.magnitude);
    }

    [Fact]
    public void MainMenuClearsTheArenaAndResetsTheTally()
    {
        Play();
        Win();
        // Leaving for the main menu removes the riders and walls; doing so from pause also sets
        // the time scale back to 1.
        Assert.True(scene.Click("MainMenu"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Player"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Wall"));
        Assert.True(scene.canvas.mainMenu.activeInHierarchy);
        Assert.Equal("Play", Focus());
        Play();
        Press("Start");
        Assert.True(scene.Click("MainMenu"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Player"));
        Assert.Equal(1.0f, Time.timeScale);
        Play();
        Win();
        // The tally starts afresh after a return to the main menu.
        Assert.Equal("1 - 0 - 0", Label(scene.canvas.victoryMenu, "Score"));
    }

    [Fact]
    public void ExitQuitsTheGame()
    {
        bool quit = false;
        Action onQuit = () => quit = true;
        // The handler is removed before the assert because quitting is a static event that
        // outlives this test.
        Application.quitting += onQuit;
        Assert.True(scene.Click("Exit"));
        Application.quitting -= onQuit;
        Assert.True(quit);
    }
}
