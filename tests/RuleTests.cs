/*
 * Checks the timing and edge rules behind the job tests: boost length and cooldown, when the tip
 * pushes, when Start pauses, what a late fall changes, how computer riders drop a target or a
 * waypoint, and controller input.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests : Game
{
    [Fact]
    public void BoostWaitsOutItsCooldownAndBoostsForAThirdOfASecond()
    {
        Play();
        Press("OneBoostKeyboard");
        // A boost lasts past 0.25 s but not past 0.35 s; a press about 2.25 s later does nothing
        // while speed falls, and one 0.3 s after that boosts again.
        Assert.True(Body(1).velocity.magnitude > 15.0f);
        Wait(0.25f);
        Assert.True(Rider(1).IsBoosting());
        Wait(0.1f);
        Assert.False(Rider(1).IsBoosting());
        Wait(1.9f);
        float speed = Body(1).velocity.magnitude;
        Press("OneBoostKeyboard");
        Assert.True(Body(1).velocity.magnitude < speed);
        Wait(0.3f);
        Press("OneBoostKeyboard");
        Assert.True(Body(1).velocity.magnitude > 15.0f);
    }

    [Fact]
    public void TipPushesOnlyWhileBoostingAndNeverItsOwnRider()
    {
        Play();
        Collider tip = scene.Find("1.tip");
        Vector3 before = Body(2).velocity;
        Assert.True(scene.Touch(tip, scene.Find("2")));
        // Without a boost, the tip leaves rider 2's velocity unchanged.
        Assert.Equal(before.ToString(), Body(2).velocity.ToString());
        Press("OneBoostKeyboard");
        // The tip is expected to report no contact with its own rider.
        Assert.False(scene.Touch(tip, scene.Find("1")));
        before = Body(1).velocity;
        // Calling the trigger handler directly bypasses Touch, showing that the handler itself
        // ignores its own rider.
        tip.gameObject.SendMessage("OnTriggerEnter", scene.Find("1"));
        Assert.Equal(before.ToString(), Body(1).velocity.ToString());
    }

    [Fact]
    public void StartIsIgnoredInMenusCountdownAndAfterAWin()
    {
        // Start opens no pause menu on the main menu, during the countdown or once a match is won,
        // and the time scale stays at 1.
        Press("Start");
        Assert.False(scene.canvas.pauseMenu.activeInHierarchy);
        scene.Click("Play");
        Press("Start");
        Assert.False(scene.canvas.pauseMenu.activeInHierarchy);
        Wait(3.0f);
        Win();
        Press("Start");
        Assert.False(scene.canvas.pauseMenu.activeInHierarchy);
        Assert.True(scene.canvas.victoryMenu.activeInHierarchy);
        Assert.Equal(1.0f, Time.timeScale);
    }

    [Fact]
    public void AFallAfterTheMatchEndedChangesNothing()
    {
        Play();
        Win();
        // Rider 1 falling after the win changes neither the winner nor the score.
        Assert.True(scene.Fall(1));
        Assert.Equal("PLAYER 1 WINS", Label(scene.canvas.victoryMenu, "Winner"));
        Assert.Equal("1 - 0 - 0", Label(scene.canvas.victoryMenu, "Score"));
    }

    [Fact]
    public void ComputerRiderGivesUpAFallenTarget()
    {
        Play();
        GameObject ai = scene.Rider(3);
        GameObject target = scene.Rider(2);
        // Chasing it, and not merely heading for a waypoint behind it.
        WaitUntil(() => Faces(ai, target.transform.position) && !Aims(ai, "Waypoint"), 30.0f);
        // From 0.1 s after the fall, rider 3 stays turned away from the fallen rider for 30
        // frames.
        scene.Fall(2);
        Wait(0.1f);
        for (int frame = 0; frame < 30; frame++)
        {
            Assert.False(Faces(ai, target.transform.position));
            Wait(Engine.FrameTime);
        }
    }

    [Fact]
    public void ComputerRiderGivesUpAWaypointItCannotReach()
    {
        Play();
        GameObject ai = scene.Rider(3);
        // Held in place, as if blocked, so it never comes near a waypoint.
        Body(3).isKinematic = true;
        // Deadlines are game times: 30 s here, and ten seconds from the current time below.
        WaitUntil(() => !Aims(ai, "Player") && Aims(ai, "Waypoint"), 30.0f);
        // A state lasts at most 2 s, so within 10 s it has chased a rider.
        WaitUntil(() => Aims(ai, "Player") && !Aims(ai, "Waypoint"), Time.time + 10.0f);
    }

    [Fact]
    public void ControllerModeReadsTheAxesAndNotTheKeyboard()
    {
        scene.Click("Options");
        scene.Click("Control1");
        scene.Click("Back");
        Play();
        // In controller mode the keyboard forward and boost leave the body still, while the
        // forward axis and the controller boost act.
        Input.SetButton("OneForwardKeyboard", true);
        Press("OneBoostKeyboard");
        Wait(0.5f);
        Assert.Equal(0.0f, Body(1).velocity.magnitude);
        Input.SetAxis("OneForwardAxis", 1.0f);
        Wait(0.5f);
        float speed = Body(1).velocity.magnitude;
        Assert.True(speed > 1.0f);
        Press("OneBoostController");
        Assert.True(Body(1).velocity.magnitude > speed + 15.0f);
    }
}
