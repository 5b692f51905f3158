/*
 * Drives the menu canvas: it shows and hides the main, options, pause and victory menus, the
 * countdown and the score text, and it holds the menu choices for player count and each player's
 * color index. menuState records which menu is open, and GameManager reads it to decide what to
 * close. Each toggle sets whether the EventSystem sends navigation events and picks the button
 * that gets focus, so navigation follows the menu being shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CanvasManager : MonoBehaviour
{
    public Canvas canvas;
    private SoundManager soundMan;


    public GameObject eventSystem;
    private EventSystem eventObj;

    private GameManager manager;

    public GameObject mainMenu;
    public GameObject optionsMenu;
    public GameObject pauseMenu;
    public GameObject victoryMenu;

    public GameObject countdown;

    /// <summary>
    /// Indices into GameManager.playerColors; they start at 0, 1 and 2 so the three players begin
    /// with different colors.
    /// </summary>
    int playerOneColorIndex;
    int playerTwoColorIndex = 1;
    int playerThreeColorIndex = 2;

    private int playerCount;

    public GameObject playerCountButton;
    Text playerCountText;


    public Text playerOneControlText;
    public Text playerTwoControlText;

    public Text playerThreeControlText;

    public GameObject scoreButton;
    Text scoreText;

    public GameObject swatch1;

    public GameObject swatch2;

    public GameObject swatch3;

    CurrentMenu menuState;

    public enum CurrentMenu
    {
        Disabled,
        MainMenu,
        OptionsMenu,
        PauseMenu,
        VictoryMenu

    }
    

    void Awake ()
    {

        soundMan = GetComponent<SoundManager>();

        playerCountText = playerCountButton.GetComponent<Text>();
        scoreText = scoreButton.GetComponent<Text>();

        menuState = CurrentMenu.Disabled;
        eventObj = GetComponent<CanvasManager>().eventSystem.GetComponent<EventSystem>();
        manager = GetComponent<GameManager>();
        // Starts at 0 so the TogglePlayerCount call below raises it to 1 and writes the label.
        playerCount = 0; 


        TogglePlayerCount();
        // GameManager.playerColors must hold at least three colors, since indices 0 to 2 are read
        // here.
        swatch1.GetComponent<Image>().color = manager.playerColors[playerOneColorIndex];
        swatch2.GetComponent<Image>().color = manager.playerColors[playerTwoColorIndex];
        swatch3.GetComponent<Image>().color = manager.playerColors[playerThreeColorIndex];
    }

 

	
    public void SetScoreText(string text)
    {
        
        scoreText.text = text;
    }

    public CurrentMenu GetCurrentActiveMenu()
    {
        return menuState;
    }

    public void ToggleCountdownText(bool toggle)
    {
        countdown.SetActive(toggle);
    }

    public void SetCountdownText(string cdText)
    {
        countdown.GetComponentInChildren<Text>().text = cdText;
    }

    public void ToggleMainMenu(bool toggle)
    {

        mainMenu.SetActive(toggle);
        eventObj.sendNavigationEvents = toggle;




        // Closing options calls ToggleOptionsMenu(false), which turns navigation events off, so
        // they are set back to toggle afterwards.
        if (GetCurrentActiveMenu() == CurrentMenu.OptionsMenu)
        {
            ToggleOptionsMenu(false);
            eventObj.sendNavigationEvents = toggle;
        }

        if (toggle)
        {
            // The second call decides the focus: child index 2 of the menu ends up selected, so
            // reordering the menu's children changes which button starts highlighted.
            eventObj.SetSelectedGameObject(mainMenu.transform.GetChild(3).gameObject);
            eventObj.SetSelectedGameObject(mainMenu.transform.GetChild(2).gameObject);
            menuState = CurrentMenu.MainMenu;
            soundMan.PlayMenuMusic();
        }
        else
        {
            soundMan.StopMenuMusic();
            menuState = CurrentMenu.Disabled;
        }
        
        


    }

    public void ToggleOptionsMenu(bool toggle)
    {

        optionsMenu.SetActive(toggle);
        eventObj.sendNavigationEvents = toggle;




        if (toggle)
        {

            // menuState is still MainMenu here, so ToggleMainMenu(false) hides that menu, stops
            // its music and sets Disabled without calling back into this method; its switch-off of
            // navigation is then undone.
            if (GetCurrentActiveMenu() == CurrentMenu.MainMenu)
            {
                ToggleMainMenu(false);
                eventObj.sendNavigationEvents = toggle;
            }

            eventObj.SetSelectedGameObject(optionsMenu.transform.GetChild(1).gameObject);
            eventObj.SetSelectedGameObject(optionsMenu.transform.GetChild(0).gameObject);
            playerOneControlText.text = "PLAYER 1: " + manager.GetControlType(1);
            playerTwoControlText.text = "PLAYER 2: " + manager.GetControlType(2);
            playerThreeControlText.text = "PLAYER 3: " + manager.GetControlType(3);

            menuState = CurrentMenu.OptionsMenu;
        }
        else
        {
            menuState = CurrentMenu.Disabled;
        }
     


    }

    public void ToggleVictoryMenu(bool toggle, int winner = -1)
    {
        victoryMenu.SetActive(toggle);

        eventObj.sendNavigationEvents = toggle;

        if (toggle)
        {
            eventObj.SetSelectedGameObject(victoryMenu.transform.GetChild(3).gameObject);
            eventObj.SetSelectedGameObject(victoryMenu.transform.GetChild(2).gameObject);
            menuState = CurrentMenu.VictoryMenu;
        }
        else
        {
            menuState = CurrentMenu.Disabled;
        }

        // Written whether the menu is shown or hidden; winner only feeds this label, and hiding
        // passes the default -1.
        victoryMenu.GetComponentInChildren<Text>().text = "PLAYER " + winner + " WINS"; 

    }

        public void TogglePauseMenu(bool toggle)
    {
        pauseMenu.SetActive(toggle);

        eventObj.sendNavigationEvents = toggle;
        if (toggle)
        {
            menuState = CurrentMenu.PauseMenu;
            eventObj.SetSelectedGameObject(pauseMenu.transform.GetChild(2).gameObject);
            eventObj.SetSelectedGameObject(pauseMenu.transform.GetChild(1).gameObject);

        }
        else
        {
            menuState = CurrentMenu.Disabled;
        }



    }



    /// <summary>
    /// Maps player numbers 1 to 3 to their chosen colors; any other number gets player one's color.
    /// </summary>
    public Color GetPlayerColor(int playerID)
    {
        switch (playerID)
        {
            case 1:
                return manager.playerColors[playerOneColorIndex];
            case 2:
                return manager.playerColors[playerTwoColorIndex];
            case 3:
                return manager.playerColors[playerThreeColorIndex];
            default:
                return manager.playerColors[playerOneColorIndex];

        }

    }

    public int GetPlayerCount()
    {
        return playerCount;
    }

    /// <summary>
    /// Cycles 1, 2, 3 and then back to 1; this is the number of human players that MatchSetup
    /// spawns.
    /// </summary>
    public void TogglePlayerCount()
    {
        if (playerCount < 3)
        {
            playerCount += 1;
        }
        else
        {
            playerCount = 1;
        }

        playerCountText.text = "NUMBER OF PLAYERS : " + playerCount;
    }

    public void ToggleColorOne()
    {
        // Wraps round: with four colors, index 3 goes back to 0. Nothing stops two players
        // choosing the same color.
        if (playerOneColorIndex < manager.playerColors.Length - 1)
        {
            playerOneColorIndex += 1;
        }
        else
        {
            playerOneColorIndex = 0;
        }

        swatch1.GetComponent<Image>().color = manager.playerColors[playerOneColorIndex];
    }

    public void ToggleColorTwo()
    {
        if (playerTwoColorIndex < manager.playerColors.Length - 1)
        {
            playerTwoColorIndex += 1;
        }
        else
        {
            playerTwoColorIndex = 0;
        }

        swatch2.GetComponent<Image>().color = manager.playerColors[playerTwoColorIndex];

    }

     public void ToggleColorThree()
    {
        if (playerThreeColorIndex < manager.playerColors.Length - 1)
        {
            playerThreeColorIndex += 1;
        }
        else
        {
            playerThreeColorIndex = 0;
        }

        swatch3.GetComponent<Image>().color = manager.playerColors[playerThreeColorIndex];

    }


    /// <summary>
    /// Flips the control type held by GameManager, then rereads it for the label so the text shows
    /// the stored value.
    /// </summary>
    public void TogglePlayerOneControl()
    {
        manager.ToggleControlType(1);
        playerOneControlText.text = "PLAYER 1: " + manager.GetControlType(1);
    }

   
    
    public void TogglePlayerTwoControl()
    {
        manager.ToggleControlType(2);
        playerTwoControlText.text = "PLAYER 2: " + manager.GetControlType(2);
        
    }

    public void TogglePlayerThreeControl()
    {
        manager.ToggleControlType(3);
        playerThreeControlText.text = "PLAYER 3: " + manager.GetControlType(3);

    }



}
