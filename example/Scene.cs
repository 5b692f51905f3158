/*
 * Load makes the manager object, with its game, canvas and sound managers and audio, the rider and
 * wall prefabs, three spawn points, the event system, the canvas menus, the battle area and four
 * waypoints, all before any frame runs, so Awake finds every field filled. Button clicks are kept
 * as a method name and value, sent to the manager object by SendMessage. Touch and Fall send
 * collision and trigger messages straight to the objects involved. Riders and bricks are looked up
 * by tag on every call, so they follow whatever the scripts spawn or destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// What the engine would load from the game's scene, built in code with the values an inspector
/// would give, and the clicks, contacts and falls that the engine would hand the scripts.
/// </summary>
public class Scene
{
    public GameManager manager;
    public CanvasManager canvas;
    public EventSystem eventSystem;
    public BattleArea battleArea;
    public GameObject[] menus;

    // What a click on each button calls, as its On Click list would.
    readonly Dictionary<GameObject, (string method, object value)> clicks = new Dictionary<GameObject, (string, object)>();

    /// <summary>
    /// Builds the scene anew. Its fields are set before the first frame runs Awake.
    /// </summary>
    public static Scene Load()
    {
        // Reset comes first so the objects built below start in an emptied scene, with the clock,
        // time scale and input back at their start.
        Engine.Reset();
        Scene scene = new Scene();
        GameObject managerObject = new GameObject("GameManager");
        scene.manager = managerObject.AddComponent<GameManager>();
        // All three managers share one object, so a SendMessage to it reaches whichever of them
        // has the method.
        scene.canvas = managerObject.AddComponent<CanvasManager>();
        SoundManager sound = managerObject.AddComponent<SoundManager>();
        managerObject.AddComponent<AudioSource>();
        sound.menuMusic = new AudioClip("menuMusic");
        sound.countdownSFX = new AudioClip("countdown");
        sound.goSFX = new AudioClip("go");

        GameManager manager = scene.manager;
        manager.playerColors = new[] { Color.red, Color.blue, Color.green, Color.yellow };
        manager.PlayerPrefab = RiderPrefab("Player");
        manager.AIPrefab = RiderPrefab("AI");
        // The AI prefab differs from the player prefab only by this AIController, which is what
        // Print checks to label a rider AI.
        manager.AIPrefab.AddComponent<AIController>();
        manager.wallPrefab = WallPrefab();
        manager.SpawnPoints = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // On a circle about the centre, each facing it.
            Quaternion facing = Quaternion.AngleAxis(120.0f * i, Vector3.up);
            Transform point = new GameObject("SpawnPoint" + (i + 1)).transform;
            // For i = 1 the point lands at about (-5.20, 0, 3.00), still 6 from the centre; its
            // forward, +z turned the same way, is about (0.87, 0, -0.50), toward the centre.
            point.position = facing * new Vector3(0.0f, 0.0f, -6.0f);
            point.rotation = facing;
            manager.SpawnPoints[i] = point;
        }

        GameObject eventSystemObject = new GameObject("EventSystem");
        scene.eventSystem = eventSystemObject.AddComponent<EventSystem>();
        // The canvas manager gets the event system's GameObject, while the scene keeps the
        // component itself for Print and Submit.
        scene.canvas.eventSystem = eventSystemObject;
        scene.BuildCanvas();

        GameObject area = new GameObject("BattleArea");
        scene.battleArea = area.AddComponent<BattleArea>();
        scene.battleArea.gameManObject = managerObject;
        // A trigger, so riders leaving it are reported through Fall as OnTriggerExit.
        area.AddComponent<Collider>().isTrigger = true;
        for (int i = 0; i < 4; i++)
        {
            GameObject waypoint = new GameObject("Waypoint" + (i + 1));
            waypoint.tag = "Waypoint";
            // The four corners of a 6 by 6 square: i = 0 gives (-3, 0, -3), 1 gives (-3, 0, 3), 2
            // gives (3, 0, -3) and 3 gives (3, 0, 3).
            waypoint.transform.position = new Vector3(i < 2 ? -3.0f : 3.0f, 0.0f, i % 2 == 0 ? -3.0f : 3.0f);
        }
        return scene;
    }

    /// <summary>
    /// Menus are built inactive, so nothing is on screen, and no button can be clicked, until a
    /// script activates one.
    /// </summary>
    void BuildCanvas()
    {
        GameObject canvasObject = new GameObject("Canvas");
        canvas.canvas = canvasObject.AddComponent<Canvas>();
        // The names after the menu's become its children, in that order, and Print lists them in
        // the same order.
        canvas.mainMenu = Menu(canvasObject, "MainMenu", "Players", "Options", "Play", "Exit");
        canvas.optionsMenu = Menu(canvasObject, "OptionsMenu", "Control1", "Control2", "Control3", "Color1", "Color2", "Color3", "Back");
        canvas.pauseMenu = Menu(canvasObject, "PauseMenu", "Paused", "Resume", "Restart", "MainMenu");
        canvas.victoryMenu = Menu(canvasObject, "VictoryMenu", "Winner", "Score", "Rematch", "MainMenu");
        // The countdown is left out of menus, so Print shows it on its own line instead of as a
        // menu.
        canvas.countdown = Menu(canvasObject, "Countdown", "Count");
        menus = new[] { canvas.mainMenu, canvas.optionsMenu, canvas.pauseMenu, canvas.victoryMenu };

        // The Players button gets a Text, so Print shows its label next to it.
        canvas.playerCountButton = Child(canvas.mainMenu, "Players");
        canvas.playerCountButton.AddComponent<Text>();
        canvas.playerOneControlText = Child(canvas.optionsMenu, "Control1").AddComponent<Text>();
        canvas.playerTwoControlText = Child(canvas.optionsMenu, "Control2").AddComponent<Text>();
        canvas.playerThreeControlText = Child(canvas.optionsMenu, "Control3").AddComponent<Text>();
        canvas.swatch1 = Child(canvas.optionsMenu, "Color1");
        canvas.swatch2 = Child(canvas.optionsMenu, "Color2");
        canvas.swatch3 = Child(canvas.optionsMenu, "Color3");
        canvas.swatch1.AddComponent<Image>();
        canvas.swatch2.AddComponent<Image>();
        canvas.swatch3.AddComponent<Image>();
        // The winner label is reached only through the hierarchy; no field holds it.
        Child(canvas.victoryMenu, "Winner").AddComponent<Text>();
        canvas.scoreButton = Child(canvas.victoryMenu, "Score");
        canvas.scoreButton.AddComponent<Text>();
        Child(canvas.countdown, "Count").AddComponent<Text>();

        OnClick(canvas.mainMenu, "Players", "TogglePlayerCount");
        // The last argument is the value sent with the message, like the parameter of an On Click
        // entry; bindings without one send null.
        OnClick(canvas.mainMenu, "Options", "ToggleOptionsMenu", true);
        OnClick(canvas.mainMenu, "Play", "MatchSetup");
        OnClick(canvas.mainMenu, "Exit", "ExitGame");
        OnClick(canvas.optionsMenu, "Control1", "TogglePlayerOneControl");
        OnClick(canvas.optionsMenu, "Control2", "TogglePlayerTwoControl");
        OnClick(canvas.optionsMenu, "Control3", "TogglePlayerThreeControl");
        OnClick(canvas.optionsMenu, "Color1", "ToggleColorOne");
        OnClick(canvas.optionsMenu, "Color2", "ToggleColorTwo");
        OnClick(canvas.optionsMenu, "Color3", "ToggleColorThree");
        OnClick(canvas.optionsMenu, "Back", "ToggleMainMenu", true);
        OnClick(canvas.pauseMenu, "Resume", "Pause", false);
        OnClick(canvas.pauseMenu, "Restart", "MatchSetup");
        OnClick(canvas.pauseMenu, "MainMenu", "InitMainMenuScene");
        OnClick(canvas.victoryMenu, "Rematch", "MatchSetup");
        OnClick(canvas.victoryMenu, "MainMenu", "InitMainMenuScene");
    }

    /// <summary>
    /// Each child is a bare GameObject parented under the menu; components are added to them
    /// afterwards by name.
    /// </summary>
    static GameObject Menu(GameObject canvasObject, string name, params string[] children)
    {
        GameObject menu = new GameObject(name);
        menu.transform.SetParent(canvasObject.transform);
        menu.SetActive(false);
        foreach (string child in children)
        {
            new GameObject(child).transform.SetParent(menu.transform);
        }
        return menu;
    }

    /// <summary>
    /// Searches direct children only and returns the first whose name matches, or null when none
    /// does.
    /// </summary>
    public static GameObject Child(GameObject parent, string name)
    {
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            if (parent.transform.GetChild(i).gameObject.name == name)
            {
                return parent.transform.GetChild(i).gameObject;
            }
        }
        return null;
    }

    void OnClick(GameObject menu, string button, string method, object value = null)
    {
        // The button must be a child created by Menu, since Child returns null for any other name
        // and the dictionary refuses a null key.
        clicks[Child(menu, button)] = (method, value);
    }

    /// <summary>
    /// A rider is the Player-tagged body plus a Tip child; MakePrefab then removes both from the
    /// running scene, so only instantiated copies run.
    /// </summary>
    static GameObject RiderPrefab(string name)
    {
        GameObject rider = new GameObject(name);
        rider.tag = "Player";
        rider.AddComponent<PlayerController>();
        Rigidbody body = rider.AddComponent<Rigidbody>();
        body.drag = 1.0f;
        body.angularDrag = 2.0f;
        // Without gravity a rider cannot drop out of the arena by itself; leaving it is reported
        // only through Fall.
        body.useGravity = false;
        rider.AddComponent<Collider>();
        rider.AddComponent<Renderer>();
        rider.AddComponent<AudioSource>();
        GameObject tip = new GameObject("Tip");
        tip.tag = "Tip";
        tip.transform.SetParent(rider.transform);
        tip.transform.position = new Vector3(0.0f, 0.0f, 1.0f);
        tip.AddComponent<JoustTip>();
        // The tip's trigger collider makes any Touch involving a tip send OnTriggerEnter rather
        // than OnCollisionEnter.
        tip.AddComponent<Collider>().isTrigger = true;
        Engine.MakePrefab(rider);
        return rider;
    }

    static GameObject WallPrefab()
    {
        GameObject wall = new GameObject("Wall");
        wall.tag = "Wall";
        // One array of clips is shared by all five bricks.
        AudioClip[] bonks = { new AudioClip("bonk1"), new AudioClip("bonk2") };
        for (int i = 0; i < 5; i++)
        {
            GameObject brick = new GameObject("Brick" + (i + 1));
            brick.transform.SetParent(wall.transform);
            // i - 2 lays the bricks in a row at x = -2, -1, 0, 1 and 2.
            brick.transform.position = new Vector3(i - 2.0f, 0.5f, 0.0f);
            brick.AddComponent<Brick>().bonks = bonks;
            // Bricks start kinematic; Print reports a brick as falling once that is switched off.
            brick.AddComponent<Rigidbody>().isKinematic = true;
            brick.AddComponent<Collider>();
            brick.AddComponent<Renderer>();
            brick.AddComponent<AudioSource>();
        }
        Engine.MakePrefab(wall);
        return wall;
    }

    /// <summary>
    /// Clicks a button that is on screen, as its On Click list would; false for one that isn't.
    /// </summary>
    public bool Click(GameObject button)
    {
        // A null or unbound button, or one whose menu is inactive, gives false without sending
        // anything.
        if (!button || !button.activeInHierarchy || !clicks.TryGetValue(button, out (string method, object value) call))
        {
            return false;
        }
        manager.gameObject.SendMessage(call.method, call.value);
        return true;
    }

    public bool Click(string name)
    {
        // Names repeat across menus ("MainMenu" is a button of both the pause and victory menus),
        // so only active buttons match and inactive ones are passed over.
        foreach (GameObject button in clicks.Keys)
        {
            if (button.name == name && button.activeInHierarchy)
            {
                return Click(button);
            }
        }
        return false;
    }

    /// <summary>
    /// Submits the focused button, when navigation is on.
    /// </summary>
    public bool Submit()
    {
        // With navigation off this is false without looking at the selection; a null or inactive
        // selection is refused by Click.
        return eventSystem.sendNavigationEvents && Click(eventSystem.currentSelectedGameObject);
    }

    /// <summary>
    /// The newest rider with that number: one that fell in the last match may not be gone yet.
    /// </summary>
    public GameObject Rider(int number)
    {
        GameObject found = null;
        foreach (GameObject rider in GameObject.FindGameObjectsWithTag("Player"))
        {
            // Later matches replace earlier ones, and null is returned when no rider has the
            // number.
            if (rider.GetComponent<PlayerController>().playerNumber == number)
            {
                found = rider;
            }
        }
        return found;
    }

    public GameObject[] Bricks()
    {
        GameObject[] walls = GameObject.FindGameObjectsWithTag("Wall");
        // Only the first wall found is used; with no wall the array is empty, so Print shows no
        // bricks line and every brick name fails in Find.
        GameObject[] bricks = new GameObject[walls.Length == 0 ? 0 : walls[0].transform.childCount];
        for (int i = 0; i < bricks.Length; i++)
        {
            bricks[i] = walls[0].transform.GetChild(i).gameObject;
        }
        return bricks;
    }

    /// <summary>
    /// The collider a name stands for: a rider ("2"), a rider's tip ("2.tip") or a brick
    /// ("brick3"); null when there is none.
    /// </summary>
    public Collider Find(string name)
    {
        // "brick3" maps to index 2; "brick0" or a number past the count gives null, and "brickx"
        // fails the parse and falls through to the rider lookup, which fails as well.
        if (name.StartsWith("brick") && int.TryParse(name.Substring(5), out int brick))
        {
            GameObject[] bricks = Bricks();
            return brick >= 1 && brick <= bricks.Length ? bricks[brick - 1].GetComponent<Collider>() : null;
        }
        bool tip = name.EndsWith(".tip");
        // "2.tip" loses its last four characters to give "2"; a name that is not a number gives no
        // rider.
        GameObject rider = int.TryParse(tip ? name.Substring(0, name.Length - 4) : name, out int number) ? Rider(number) : null;
        if (!rider)
        {
            return null;
        }
        return tip ? Child(rider, "Tip").GetComponent<Collider>() : rider.GetComponent<Collider>();
    }

    /// <summary>
    /// Two colliders meet, as the engine reports it: triggers get OnTriggerEnter, solid pairs
    /// OnCollisionEnter, each with the other's collider. An ignored pair reports nothing.
    /// </summary>
    public bool Touch(Collider a, Collider b)
    {
        if (Physics.GetIgnoreCollision(a, b))
        {
            return false;
        }
        // One trigger on either side is enough to make it a trigger contact; for "touch 1.tip 2"
        // the tip and rider 2 each get OnTriggerEnter with the other's collider.
        if (a.isTrigger || b.isTrigger)
        {
            a.gameObject.SendMessage("OnTriggerEnter", b);
            b.gameObject.SendMessage("OnTriggerEnter", a);
        }
        else
        {
            // Each side gets its own Collision naming the other collider, as each would in a real
            // contact.
            a.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b });
            b.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = a });
        }
        return true;
    }

    /// <summary>
    /// A rider leaves the battle area. One that has already left is refused, as the engine
    /// reports an exit once.
    /// </summary>
    public bool Fall(int number)
    {
        GameObject rider = Rider(number);
        if (!rider || rider.GetComponent<PlayerController>().IsDead())
        {
            return false;
        }
        // The exit goes to the battle area's object with the rider's collider, the way a trigger
        // reports a leaving object.
        battleArea.gameObject.SendMessage("OnTriggerExit", rider.GetComponent<Collider>());
        return true;
    }
}
