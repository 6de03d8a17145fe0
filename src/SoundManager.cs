/*
 * Plays the current song one note per successful tile collision and flags the level complete on
 * its last note. Start and each GameInit event parse the sequence of the song picked by
 * GameData.currentSongIndex into 1-based indices into allNotes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]

public class SoundManager : MonoBehaviour {

	//PUBLIC 
	public AudioClip[] allNotes;

	//private 
	private AudioSource _audioSource;
	private int songNum;
	private List<int> currentNotesSeq;
	private int noteCnt;

	void OnEnable()
	{
		GameEventManager.GameInit += InitializeTiles;
		GameEventManager.SuccessfulTileCollision += PlayANote;
	}

	void OnDisable()
	{
		GameEventManager.GameInit -= InitializeTiles;
		GameEventManager.SuccessfulTileCollision -= PlayANote;
	}

	// Use this for initialization
	void Start () {

		noteCnt = 0;
		currentNotesSeq = new List<int> ();

		songNum = GameData.currentSongIndex;
		for (int i = 0; i < Reader.Instance.allSongsSequences[songNum-1].Length; i++) {
			currentNotesSeq.Add(int.Parse(Reader.Instance.allSongsSequences[songNum-1][i]));
		}

		_audioSource = transform.GetComponent<AudioSource>();
	}

	void InitializeTiles()
	{
		noteCnt = 0;
		currentNotesSeq.Clear ();

		songNum = GameData.currentSongIndex;
		for (int i = 0; i < Reader.Instance.allSongsSequences[songNum-1].Length; i++) {
			currentNotesSeq.Add(int.Parse(Reader.Instance.allSongsSequences[songNum-1][i]));
		}
	}

	void GameStarted(bool isLeft)
	{
	}
		
	void PlayANote()
	{
		// Set just before the last note plays; with 4 notes this happens when noteCnt is 3.
		if (noteCnt == currentNotesSeq.Count - 1) {
			GameData.isLevelComplted = true;
		}

		int noteIndex = currentNotesSeq[noteCnt] - 1;
		_audioSource.PlayOneShot (allNotes [noteIndex]);

		if (noteCnt < currentNotesSeq.Count) {
			noteCnt++;
		}

		// Wrapping to 0 makes further collisions replay the song from its first note.
		if (noteCnt == currentNotesSeq.Count) {
			noteCnt = 0;
		}
	}

	void PlayerDied()
	{
	}
}
