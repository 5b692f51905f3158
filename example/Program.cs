/*
 * Execute turns the words of a line into engine input or scene events and returns null on success
 * or a message to show otherwise. The first Engine.Run covers one frame (FrameTime / FrameTime
 * rounds to 1), so every script gets Awake and Start before the first print. Application.quitting
 * and the loop share the static quit flag: once it is set, the loop stops before reading another
 * line and nothing more is printed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part: loads the scene, runs the loop from typed commands, one a line, and prints
/// what the screen would show after each.
/// </summary>
public static class Program
{
    /// <summary>
    /// Set only by the quitting handler; the loop reads it both before the next line and before
    /// printing, so a quit during a command's frames ends the run at once.
    /// </summary>
    static bool quit;

    public static void Main()
    {
        Scene scene = Scene.Load();
        // Subscribed before any frame runs, so a quit raised by a script during the first frame is
        // caught too.
        Application.quitting += () => quit = true;
        Engine.Run(Engine.FrameTime);
        Print(scene);
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            // Runs of spaces count as one separator, and a blank line yields no words and is
            // skipped without a print.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            string refusal = Execute(scene, words);
            if (refusal != null)
            {
                Console.WriteLine(refusal);
            }
            if (!quit)
            {
                Print(scene);
            }
        }
        Console.WriteLine(quit ? "The game has quit." : "End of input.");
    }

    static string Execute(Scene scene, string[] words)
    {
        string command = words[0];
        float number = 0.0f;
        // Only the last word is tried as a number, so it stands for words[1] in wait and words[2]
        // in axis; "axis Horizontal -1" gives -1, while "wait x" fails the parse and falls through
        // to the help text. The invariant culture makes "0.5" parse the same on every locale.
        bool numeric = words.Length > 1 && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        // Negative waits are refused, and Run rounds to whole frames: "wait 0.01" is 0.6 frames
        // and runs 1, while "wait 0.005" is 0.3 frames and runs none.
        if (command == "wait" && words.Length == 2 && numeric && number >= 0.0f)
        {
            Engine.Run(number);
        }
        else if ((command == "press" || command == "release") && words.Length == 2)
        {
            // Input is only read while frames run, so a press or release changes nothing until a
            // later wait.
            Input.SetButton(words[1], command == "press");
        }
        else if (command == "axis" && words.Length == 3 && numeric)
        {
            Input.SetAxis(words[1], number);
        }
        else if (command == "click" && words.Length == 1)
        {
            return scene.Submit() ? null : "No button has the focus.";
        }
        else if (command == "click" && words.Length == 2)
        {
            return scene.Click(words[1]) ? null : "There is no " + words[1] + " button on screen.";
        }
        else if (command == "touch" && words.Length == 3)
        {
            Collider a = scene.Find(words[1]);
            Collider b = scene.Find(words[2]);
            // Find gives null for an unknown name; the message names words[1] when the first is
            // missing and words[2] only when the first was found.
            if (!a || !b)
            {
                return "There is no " + (a ? words[2] : words[1]) + " to touch.";
            }
            return scene.Touch(a, b) ? null : "Those two don't collide.";
        }
        else if (command == "fall" && words.Length == 2 && int.TryParse(words[1], out int rider))
        {
            return scene.Fall(rider) ? null : "Player " + rider + " is not on the platform.";
        }
        else
        {
            // Any unknown or malformed command changes nothing, and the scene is still printed
            // after the help text.
            return "Commands: wait S, press NAME, release NAME, axis NAME V, click [NAME], touch A B, fall N.";
        }
        // wait, press, release and axis always succeed and arrive here.
        return null;
    }

    static void Print(Scene scene)
    {
        // Time.time is the scaled clock, so frames run with a time scale of zero leave it
        // unchanged.
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "-- {0:F2} s --", Time.time));
        foreach (GameObject menu in scene.menus)
        {
            if (!menu.activeInHierarchy)
            {
                continue;
            }
            GameObject focus = scene.eventSystem.currentSelectedGameObject;
            // The same test Submit uses, so a focus is shown only when a bare "click" would act on
            // it.
            bool focused = scene.eventSystem.sendNavigationEvents && focus && focus.activeInHierarchy;
            Console.WriteLine("menu " + menu.name + (focused ? ", focus " + focus.name : ""));
            for (int i = 0; i < menu.transform.childCount; i++)
            {
                GameObject item = menu.transform.GetChild(i).gameObject;
                Text label = item.GetComponent<Text>();
                Image swatch = item.GetComponent<Image>();
                Console.WriteLine("  " + item.name + (label ? ": " + label.text : "") + (swatch ? ": " + swatch.color : ""));
            }
        }
        if (scene.canvas.countdown.activeInHierarchy)
        {
            Console.WriteLine("countdown: " + scene.canvas.countdown.GetComponentInChildren<Text>().text);
        }
        // Riders are looked up by number 1 to 3 to match the three spawn points; a missing number
        // is skipped rather than printed.
        for (int number = 1; number <= 3; number++)
        {
            GameObject rider = scene.Rider(number);
            if (!rider)
            {
                continue;
            }
            PlayerController controller = rider.GetComponent<PlayerController>();
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
                "player {0}: {1}, {2}, at {3}, speed {4:F2}, volume {5:F2}, control {6}{7}",
                number, rider.GetComponent<AIController>() ? "AI" : "human", rider.GetComponent<Renderer>().material.color,
                rider.transform.position, rider.GetComponent<Rigidbody>().velocity.magnitude, rider.GetComponent<AudioSource>().volume,
                controller.IsControlEnabled() ? "on" : "off", controller.IsDead() ? ", dead" : ""));
        }
        List<string> bricks = new List<string>();
        // The manager's sounds come first, then each brick's in brick order.
        List<string> sounds = new List<string>(scene.manager.GetComponent<AudioSource>().TakePlayed());
        GameObject[] wall = scene.Bricks();
        for (int i = 0; i < wall.Length; i++)
        {
            // Falling wins over struck: a brick whose body is no longer kinematic prints as
            // falling whatever its colour, and one still kinematic counts as struck once its
            // colour differs from white.
            bool struck = !wall[i].GetComponent<Renderer>().material.color.Equals(Color.white);
            bricks.Add((i + 1) + " " + (!wall[i].GetComponent<Rigidbody>().isKinematic ? "falling" : struck ? "struck" : "standing"));
            sounds.AddRange(wall[i].GetComponent<AudioSource>().TakePlayed());
        }
        if (bricks.Count > 0)
        {
            Console.WriteLine("bricks: " + string.Join(", ", bricks));
        }
        if (sounds.Count > 0)
        {
            Console.WriteLine("sounds: " + string.Join(", ", sounds));
        }
    }
}
