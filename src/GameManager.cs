/*
 * Runs the match cycle. It opens the main menu after the first frame and spawns three combatants
 * per match, the chosen number of humans and AI for the rest, along with a fresh wall set. It then
 * counts down before giving them control and ends the match when one active player is left.
 * activePlayers is the shared list of combatants still in play; BattleArea removes entries through
 * RemoveActivePlayer, and the last one left is scored as winner. CanvasManager's current menu
 * decides what must be closed before a new match or a return to the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{

    private SoundManager sound;

    public GameObject PlayerPrefab;
    public GameObject AIPrefab;
    public GameObject wallPrefab;
    /// <summary>
    /// Needs at least three entries, since MatchSetup always fills spawn slots 0, 1 and 2.
    /// </summary>
    public Transform[] SpawnPoints;

    private bool matchSetupComplete = false;
    private bool matchStarted = false;
    private bool matchPaused = false;
    private bool matchEnded = false;

    public int numberOfPlayers = 1;


    Color playerOneColor;
    Color playerTwoColor;
    Color playerThreeColor;


    /// <summary>
    /// Each starts as Keyboard in Awake and is copied onto a human's PlayerController when
    /// MatchSetup spawns it.
    /// </summary>
    OptionsManager.ControllerType playerOneControlType;
    OptionsManager.ControllerType playerTwoControlType;
    OptionsManager.ControllerType playerThreeControlType;


    /// <summary>
    /// Match wins per player; InitScoreCount resets them when returning to the main menu, and they
    /// carry over between rematches started by MatchSetup.
    /// </summary>
    private int playerOneVictoryCount;
    private int playerTwoVictoryCount;
    private int playerThreeVictoryCount;



    public Color[] playerColors;
    /// <summary>
    /// Combatants still in the match; created in Start, so it is null before Start runs.
    /// </summary>
    public ArrayList activePlayers;

    private CanvasManager canvas;


    
    void Awake()
    {
        Cursor.visible = false;
        Resources.Load("MyAssets");
        playerOneControlType = OptionsManager.ControllerType.Keyboard;
        playerTwoControlType = OptionsManager.ControllerType.Keyboard;
        playerThreeControlType = OptionsManager.ControllerType.Keyboard;
    }

    public OptionsManager.ControllerType GetControlType(int playerNum)
    {
        switch (playerNum)
        {
            case 1:
                return playerOneControlType;
            case 2:
                return playerTwoControlType;
            case 3:
                return playerThreeControlType;
            default:
                return playerOneControlType;

        }

    }

    public void ToggleControlType(int playerNum)
    {
        // Each case flips between Keyboard and Controller; numbers other than 1 to 3 change
        // nothing.
        switch(playerNum)
        {
            case 1:
                if (playerOneControlType == OptionsManager.ControllerType.Controller)
                {
                    playerOneControlType = OptionsManager.ControllerType.Keyboard;
                }
                else
                {
                    playerOneControlType = OptionsManager.ControllerType.Controller;
                }

                    break;
            case 2:
                if (playerTwoControlType == OptionsManager.ControllerType.Controller)
                {
                    playerTwoControlType = OptionsManager.ControllerType.Keyboard;
                }
                else
                {
                    playerTwoControlType = OptionsManager.ControllerType.Controller;
                }
                break;
            case 3:
                if (playerThreeControlType == OptionsManager.ControllerType.Controller)
                {
                    playerThreeControlType = OptionsManager.ControllerType.Keyboard;
                }
                else
                {
                    playerThreeControlType = OptionsManager.ControllerType.Controller;
                }
                break;
        }
    }

    private IEnumerator WaitForMusic()
    {
        // Waits until the end of the first frame, after every Start of that frame has run, before
        // opening the main menu and its music.
        yield return new WaitForEndOfFrame();
        canvas.ToggleMainMenu(true);
    }




    void Start()
    { 
        canvas = GetComponent<CanvasManager>();
        sound = GetComponent<SoundManager>();
        activePlayers = new ArrayList();
        StartCoroutine(WaitForMusic());
    }

    void InitScoreCount()
    {
        playerOneVictoryCount = 0;
        playerTwoVictoryCount = 0;
        playerThreeVictoryCount = 0;
    }

    void AddScore(int playerID)
    {
        switch (playerID)
        {
            case 1:
               
                playerOneVictoryCount += 1;
                break;

            case 2:
         
                playerTwoVictoryCount += 1;
                break;
            case 3:
                playerThreeVictoryCount += 1;
                break;
        }
    }


    /// <summary>
    /// Counts down 3, 2, 1 one second apart, then shows GO, hands over control and sets
    /// matchStarted, and hides the text half a second later: 3.5 seconds in all. WaitForSeconds
    /// uses scaled time, so the countdown halts while Time.timeScale is 0.
    /// </summary>
    public IEnumerator StartMatch()
    {
        Debug.Log("3");
        canvas.ToggleCountdownText(true);
        sound.PlayCountdownSound();
        canvas.SetCountdownText("3");
        yield return new WaitForSeconds(1f);
        sound.PlayCountdownSound();
        Debug.Log("2");
        canvas.SetCountdownText("2");
        yield return new WaitForSeconds(1f);
        sound.PlayCountdownSound();
        Debug.Log("1");
        canvas.SetCountdownText("1");
        yield return new WaitForSeconds(1f);
        sound.PlayGoSound();
        Debug.Log("GO!");
        canvas.SetCountdownText("GO!");
        ToggleAllPlayerControl(true);
        matchStarted = true;
        yield return new WaitForSeconds(0.5f);
        canvas.ToggleCountdownText(false);
    }

    public void EndMatch()
    {
        // Called when exactly one entry remains, so index 0 is the winner and its playerNumber
        // picks the score to raise. Example: with wins 2, 0, 1 and player 3 winning, the text
        // becomes 2 - 0 - 2.
        int winner = (activePlayers[0] as GameObject).GetComponent<PlayerController>().playerNumber;
        AddScore(winner);
        canvas.SetScoreText(playerOneVictoryCount + " - " + playerTwoVictoryCount + " - " + playerThreeVictoryCount);
        canvas.ToggleVictoryMenu(true, winner);
        matchEnded = true;
        matchStarted = false;
        matchSetupComplete = false;
        ToggleAllPlayerControl(false);
        
    }


    void AddActivePlayer(GameObject player)
    {
        activePlayers.Add(player);
    }



    public void InitMainMenuScene()
    {
        // A paused match is unpaused first so Time.timeScale returns to 1 before the menu opens.
        if (canvas.GetCurrentActiveMenu() == CanvasManager.CurrentMenu.PauseMenu)
        {
            Pause(false);
        }

        if (canvas.GetCurrentActiveMenu() == CanvasManager.CurrentMenu.VictoryMenu)
        {
            canvas.ToggleVictoryMenu(false, -1);
        }

        GameObject[] currPlayers = GameObject.FindGameObjectsWithTag("Player");
        GameObject[] walls = GameObject.FindGameObjectsWithTag("Wall");


        foreach (GameObject p in currPlayers)
        {
            // DestroyImmediate removes objects at once rather than at the end of the frame, so
            // nothing tagged Player or Wall survives into the menu.
            DestroyImmediate(p);
        }

        foreach (GameObject w in walls)
        {
            DestroyImmediate(w);
        }

        matchEnded = false;
        matchStarted = false;
        matchSetupComplete = false;
        InitScoreCount();
        canvas.ToggleMainMenu(true);
        

    }

    public void RemoveActivePlayer(GameObject player)
    {
        // ArrayList.Remove drops the first matching entry and does nothing if there is none.
        // Example: with three players, two fall out; after the second removal Count is 1 and the
        // match ends.
        activePlayers.Remove(player);

        if (activePlayers.Count == 1)
        {
            EndMatch();
        }
    }

    public void MatchSetup()
    {
        matchStarted = false;

        if (canvas.GetCurrentActiveMenu() == CanvasManager.CurrentMenu.PauseMenu)
        { 
            Pause(false); 
        }
        if (canvas.GetCurrentActiveMenu() == CanvasManager.CurrentMenu.VictoryMenu)
        {
            canvas.ToggleVictoryMenu(false, -1);
        }

        // Combatants left from an earlier match are destroyed and the list is emptied before new
        // ones spawn.
        if (activePlayers.Count > 0)
        {
            foreach (GameObject p in activePlayers)
            {
                DestroyImmediate(p);
            }
            activePlayers.Clear();

            Debug.Log("Active Players Cleared. Count is " + activePlayers.Count);

        }

 
        int i = 0; 

        numberOfPlayers = canvas.GetPlayerCount();

        // Example: with a player count of 2, humans 1 and 2 spawn at slots 0 and 1, and the loop
        // below adds AI player 3 at slot 2.
        while (numberOfPlayers > i)
        {
            GameObject p = Instantiate(PlayerPrefab, SpawnPoints[i].position, SpawnPoints[i].rotation);
            PlayerController controller = p.GetComponent<PlayerController>();

            // The spawn slot picks the player's color and control type: slot 0 is player 1, slot 1
            // is player 2, slot 2 is player 3.
            if (i == 0)
            {
                controller.SetPlayerColor(this.GetComponent<CanvasManager>().GetPlayerColor(1));

                controller.controlType = playerOneControlType;
            }
            if (i == 1)
            {
                controller.SetPlayerColor(this.GetComponent<CanvasManager>().GetPlayerColor(2));
                controller.controlType = playerTwoControlType;
            }

            if (i == 2)
            {
                controller.SetPlayerColor(this.GetComponent<CanvasManager>().GetPlayerColor(3));
                controller.controlType = playerThreeControlType;
            }



            controller.SetPlayerNumber(i + 1);
            controller.EnableAI(false);
            activePlayers.Add(p);
            i++;
        }
 
        // Fills the remaining slots up to three with AI, each numbered and colored by its slot.
        while (i < 3)
        {
            GameObject ai = Instantiate(AIPrefab, SpawnPoints[i].position, SpawnPoints[i].rotation);
            ai.GetComponent<PlayerController>().SetPlayerColor(this.GetComponent<CanvasManager>().GetPlayerColor(i + 1));
            ai.GetComponent<PlayerController>().SetPlayerNumber(i + 1);
            ai.GetComponent<PlayerController>().EnableAI(true);
            activePlayers.Add(ai);
            i++;

        }
 
        GameObject[] currWalls = GameObject.FindGameObjectsWithTag("Wall");

        foreach (GameObject w in currWalls)
        {
            DestroyImmediate(w);
        }

        // Old walls are replaced by one new wall prefab at the origin.
        Instantiate(wallPrefab, Vector3.zero, Quaternion.identity);
        ToggleAllPlayerControl(false);
        canvas.ToggleMainMenu(false);
        matchSetupComplete = true;
        StartCoroutine(StartMatch());
    }

    private void ToggleAllPlayerControl(bool toggle)
    {
        foreach(GameObject p in activePlayers)
        {
            StartCoroutine(p.GetComponent<PlayerController>().ToggleControl(toggle));
        }
    }

    public void Pause(bool toggle)
    {
        Debug.Log("Match Started: " + matchStarted);

        if (toggle)
        {
            canvas.TogglePauseMenu(true);
            matchPaused = true;
            // A time scale of 0 stops physics steps, so movement driven from FixedUpdate, such as
            // the AI's, halts as well.
            Time.timeScale = 0.0f;

 

            // Control is toggled only once the match has started, so before GO the countdown keeps
            // it off.
            if (matchStarted)
            {
                foreach (GameObject p in activePlayers)
                {
                    StartCoroutine(p.GetComponent<PlayerController>().ToggleControl(false));
                }
            }

        }
        else
        {
            canvas.TogglePauseMenu(false);
            Time.timeScale = 1.0f;
            matchPaused = false;



            if (matchStarted)
            {
                foreach (GameObject p in activePlayers)
                {
                    StartCoroutine(p.GetComponent<PlayerController>().ToggleControl(true));
                }
            }
        }
    }


    public void ExitGame()
    {
        Application.Quit();
    }

    void Update()
    {
        // The Start button toggles the pause menu, but only while a match is running.
        if (Input.GetButtonDown("Start"))
        {
            if (matchStarted)
            {
                if (!matchPaused)
                {
                    Pause(true);
                }
                else
                {
                    Pause(false);
                }
            }
        }
    }
}
