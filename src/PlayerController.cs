using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour
{

	/*
	 * Controller Type
	 * Keyboard
	 * Controller - By Default
	 */
	public OptionsManager.ControllerType controlType;

	public int playerNumber = 1;
	/// <summary>
	/// Starts false, so no input is read until ToggleControl(true) runs.
	/// </summary>
	bool controlEnabled;
	bool isDead;
	bool isAI;
	string playerIDString;

	//speed of forward movement and roll strength for player
	public float forwardSpeedBase = 5.0f;
	float forwardSpeed;
	public float speedLimit = 15;
	public float rotateSpeed = 2.0f;
	public float boostCDTime = 2.5f;
	float boostUsedLast;
	public float boostPower = 20f;
	public float drag = 3.5f;

	AudioSource source;


	Rigidbody rBody;
	// Use this for initialization
	void Start()
	{
		isDead = false;
		// Starting the timer here blocks boosting for the first boostCDTime seconds and makes
		// IsBoosting report true for the first 0.3 s.
		boostUsedLast = Time.time;
		forwardSpeed = forwardSpeedBase;
		rBody = GetComponent<Rigidbody>();
		source = GetComponent<AudioSource> ();
	}

	/**
	 * Call to alter AI status
	 */
	public void EnableAI(bool isEnabled){
		isAI = isEnabled;
	}

	/**
	 * Call to alter player color, this will also be used in debugging
	 */
	public void SetPlayerColor(Color col){
		GetComponent<Renderer> ().material.color = col;
	}

	/**
	 * Call to assign player number, will also set the correct access string for InputManager
	 * Call this before Player Control Activation
	 */
	public void SetPlayerNumber(int num){
		playerNumber = num;
		SetPlayerIDString (num);
	}

	void SetPlayerIDString(int num){
		// Numbers outside 1 to 3 leave the previous ID string in place.
		switch(playerNumber){

		case 1:
			playerIDString = "One";
			break;
		case 2:
			playerIDString = "Two";
			break;
		case 3:
			playerIDString = "Three";
			break;
		default:
			break;
		}
	}

	/**
	 * Call to access player controller status
	 */
	public bool IsControlEnabled(){
		return controlEnabled;
	}

	/**
	 * Returns possible player boost status
	 */
	public bool IsBoosting(){
		// A boost counts as active for 0.3 s after it fires.
		if (Time.time - 0.3f > boostUsedLast) {
			return false;
		} else {
			return true;
		}
	}

	/**
	 * Call to deploy boost.
	 */
	public void FireBoost(){
		// Boost fires only when strictly more than boostCDTime seconds have passed since the last
		// one.
		if (Time.time - boostCDTime > boostUsedLast) {
			rBody.AddRelativeForce (Vector3.forward * boostPower, ForceMode.Impulse);
			boostUsedLast = Time.time;
		}
	}

	private void AudioUpdate(){
		float v = this.GetComponent<Rigidbody> ().velocity.magnitude;

		// Speed is divided by 9. At 4.5 this gives volume and pitch 0.5. Volume is capped at 0.8,
		// and pitch never drops below 0.1, so the engine is silent at rest.
		if ((v / 9) > 0.8f){
			source.volume = 0.8f;
		}
		else{
			source.volume = v/9;
		}

		if ((v / 9) < 0.1f){
			source.pitch = 0.1f;
		} else {
			source.pitch = (v / 9);
		}

	
		
	}

	// Update is called once per frame
	void Update()
	{
		AudioUpdate ();
		// Boost is read in Update because GetButtonDown holds for one frame only and FixedUpdate
		// can miss it.
		if (controlEnabled && !isAI) {
			//player input for rolling left/right and thrust
			if (controlType == OptionsManager.ControllerType.Keyboard) {
				if (Input.GetButtonDown (playerIDString + "BoostKeyboard")) {
					FireBoost ();
				}
			} else {
				if (Input.GetButtonDown (playerIDString + "BoostController")) {
					FireBoost ();
				}
			}
		}
	}

	/**
	 * Control Toggle to prevent wasted player input following Buggyball Goal
	 */
	public IEnumerator ToggleControl(bool toggle)
	{
		// The change waits until the end of the frame, so this frame's input is still handled
		// first.
		yield return new WaitForEndOfFrame();
		controlEnabled = toggle;
	}

	/**
	 * Will disable player control after Goal
	 */
	public void Dead(){
		StartCoroutine (ToggleControl (false));
		isDead = true;
	}

	/**
	 * Call to get current player death
	 */
	public bool IsDead(){
		return isDead;
	}


	void FixedUpdate()
	{
		if (controlEnabled && !isAI) {
			//player input for rolling left/right and thrust
			if (controlType == OptionsManager.ControllerType.Keyboard) {

				// Each key adds 2 to match the 0..2 trigger range below. Pressing both keys
				// cancels to zero thrust.
				float forwardCoeff = 0;
				float reverseCoeff = 0;
				if (Input.GetButton (playerIDString + 
				               "ForwardKeyboard")) {
					forwardCoeff += 2;
				}
				if (Input.GetButton (playerIDString + 
				               "ReverseKeyboard")) {
					reverseCoeff += 2;
				}

				float horizontalMovement = Input.GetAxis (playerIDString + 				                                     
					"HorizontalKeyboard");

				float totalMovement = forwardCoeff + (reverseCoeff * -1.0f);
			
				rBody.AddRelativeForce (Vector3.forward * (totalMovement * forwardSpeed), ForceMode.Acceleration);
				rBody.AddRelativeTorque (new Vector3 (0.0f, horizontalMovement * rotateSpeed));
			} else {
				// Shifting the -1..1 axis to 0..2 makes forward minus reverse span -2..2.
				float forwardCoeff = Input.GetAxis (playerIDString + 
				                                    "ForwardAxis") + 1.0f;
				float reverseCoeff = Input.GetAxis (playerIDString + 
				                                    "ReverseAxis") + 1.0f;


				float horizontalMovement = Input.GetAxis (playerIDString + 
				                                          "HorizontalAxis");

				float totalMovement = forwardCoeff + (reverseCoeff * -1.0f);
			
				rBody.AddRelativeForce (Vector3.forward * (totalMovement * forwardSpeed), ForceMode.Acceleration);
				rBody.AddRelativeTorque (new Vector3 (0.0f, horizontalMovement * rotateSpeed));
			}
		}
	}
}
