using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps one scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the scene and runs its first frame, as the example starts the game.
/// </summary>
public abstract class Game
{
    protected readonly Scene scene = Scene.Load();

    protected Game()
    {
        // A fixed sequence, so that the computer riders' choices are the same on every run.
        UnityEngine.Random.InitState(1);
        Wait(Engine.FrameTime);
    }

    protected static void Wait(float seconds)
    {
        Engine.Run(seconds);
    }

    /// <summary>
    /// Runs the game a frame at a time until the condition holds, failing once the game time
    /// reaches the deadline.
    /// </summary>
    protected static void WaitUntil(Func<bool> condition, float deadline)
    {
        while (!condition())
        {
            Assert.True(Time.time < deadline);
            Wait(Engine.FrameTime);
        }
    }

    /// <summary>
    /// Clicks Play and runs the countdown out to GO.
    /// </summary>
    protected void Play()
    {
        Assert.True(scene.Click("Play"));
        Wait(3.0f);
    }

    protected void Win()
    {
        Assert.True(scene.Fall(2));
        Assert.True(scene.Fall(3));
    }

    protected static void Press(string button)
    {
        Input.SetButton(button, false);
        Input.SetButton(button, true);
        Wait(Engine.FrameTime);
    }

    protected static string Label(GameObject menu, string item)
    {
        return Scene.Child(menu, item).GetComponent<Text>().text;
    }

    protected string Focus()
    {
        return scene.eventSystem.currentSelectedGameObject.name;
    }

    protected string[] Sounds()
    {
        return scene.manager.GetComponent<AudioSource>().TakePlayed();
    }

    protected PlayerController Rider(int number)
    {
        return scene.Rider(number).GetComponent<PlayerController>();
    }

    protected Rigidbody Body(int number)
    {
        return scene.Rider(number).GetComponent<Rigidbody>();
    }

    protected static bool Faces(GameObject rider, Vector3 target)
    {
        Vector3 heading = rider.transform.rotation * Vector3.forward;
        Vector3 toTarget = target - rider.transform.position;
        toTarget.y = 0.0f;
        float cosine = (heading.x * toTarget.x + heading.z * toTarget.z) / toTarget.magnitude;
        return cosine > Math.Cos(3.0 * Math.PI / 180.0);
    }

    /// <summary>
    /// Whether the rider faces another object with that tag.
    /// </summary>
    protected static bool Aims(GameObject rider, string tag)
    {
        foreach (GameObject target in GameObject.FindGameObjectsWithTag(tag))
        {
            if (target != rider && Faces(rider, target.transform.position))
            {
                return true;
            }
        }
        return false;
    }
}
