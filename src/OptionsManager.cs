/*
 * Defines ControllerType, the Keyboard or Controller choice that GameManager stores for each
 * player. It also keeps its own three choices, which the toggle methods flip and Start resets to
 * Keyboard.
 */
using UnityEngine;
 
public class OptionsManager : MonoBehaviour
{
    /// <summary>
    /// Keyboard is the first member, so it is also the default value of an unset field.
    /// </summary>
    public  enum ControllerType { Keyboard, Controller }


    ControllerType playerOneControlType;
    ControllerType playerTwoControlType;
    ControllerType playerThreeControlType;

    /// <summary>
    /// Only players one and two have toggle methods here; player three's value is set only by
    /// InitControllerTypes.
    /// </summary>
    public void TogglePlayerOneControlType()
    {
        if (playerOneControlType == ControllerType.Controller)
        {
            playerOneControlType = ControllerType.Keyboard;
          
        }
        else
        {
            playerOneControlType = ControllerType.Controller;

        }

        
    }

    public void TogglePlayerTwoControlType()
    {
        if (playerTwoControlType == ControllerType.Controller)
        {
            playerTwoControlType = ControllerType.Keyboard;
            
        }
        else
        {
            playerTwoControlType = ControllerType.Controller;

        }

     }

    private void InitControllerTypes()
    {
        playerOneControlType = ControllerType.Keyboard;
        playerTwoControlType = ControllerType.Keyboard;
        playerThreeControlType = ControllerType.Keyboard;
    }


	void Start ()
    {
        InitControllerTypes();
    }

	 
}
