/*
 * Plays the next clip of allNotes on each button press when sound is on, wrapping back to the
 * first clip after the last, so presses step through the clips in order.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GameSounds : MonoBehaviour {

	public AudioClip[] allNotes;
	AudioSource _audioSource;
	int index;
	// Use this for initialization
	
	void Start () {
		index = 0;
		_audioSource = transform.GetComponent<AudioSource>();
	}
	
	public void PlayButtonSound(){
		if (GameData.isSound) {
			_audioSource.PlayOneShot (allNotes [index]);
			index++;
			if (index == allNotes.Length) {
				index = 0;
			}
		} 
	}

	public void PlayDieSound(){

	}

	public void PlayLevelUpSound(){

	}

	public void PlayRewardSound(){

	}

}
