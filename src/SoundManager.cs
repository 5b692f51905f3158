using UnityEngine;

public class SoundManager : MonoBehaviour {

	//Global Menu Music
	public AudioClip menuMusic;

	//Countdown SFX
	public AudioClip countdownSFX;
	public AudioClip goSFX;

	//Game Time Audio object
	private AudioSource audioSource;

	void Start(){
		audioSource = GetComponent<AudioSource> ();
	}

	//For Playing Menu Music after Game Start
	public void PlayMenuMusic() {
		// PlayOneShot plays the clip once, overlapping anything already playing on the source.
		audioSource.PlayOneShot (menuMusic);
	}

	//Countdown Sound before Game Start
	public void PlayCountdownSound() {
		audioSource.PlayOneShot (countdownSFX);
	}

	//Countdown Sound at Game Start
	public void PlayGoSound() {
		audioSource.PlayOneShot (goSFX);
	}

	//Called by OptionsManager to Quiet Menu Music if mutted
	public void StopMenuMusic() {
		audioSource.Stop ();

	}
}
