/*
 * Drives the home screen. It shows the saved song (default 1) and switches between four tabs, each
 * with a content object and a selection marker at the same index. SelectTab plays a sound and
 * switches only when the chosen tab differs. PlayGame reloads the saved song index before loading
 * the play scene.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class HomeMenuManager : MonoBehaviour {

	public GameObject[] allTabs;
	public GameObject[] tabSelction;

	public GameObject notesInfo,diamondInfo;

	public TextMeshProUGUI currentLevel,noteCount,diamondCount,currentSong;
	public Image fillImg;

	private enum TabState
	{
		Home=0,
		Songs=1,
		Trophy=2,
		Setting=3
	}

	/// <summary>
	/// Starts at the default enum value Home (0), matching the tab Start shows.
	/// </summary>
	TabState currentTab;
	TabState prevTab;



	// Use this for initialization
	void Start () {
		GameData.currentSongIndex = PlayerPrefs.GetInt ("SongId", 1);
		currentSong.text = GameData.currentSongIndex + ". " + Reader.Instance.SongsDataList [GameData.currentSongIndex - 1].name;
		SetTabForSelection(0);
	}

	public void SelectTab(int tabNum){
		TabState tab = (TabState)tabNum;
		if(currentTab != tab){
			MainDriver.Instance.gameSound.PlayButtonSound();
			prevTab = currentTab;
			currentTab = tab;
			SetTabForSelection(tabNum);
		}
	}

	/// <summary>
	/// allTabs and tabSelction are parallel arrays, so tabSelction needs at least as many entries
	/// as allTabs.
	/// </summary>
	void SetTabForSelection(int activetab){
		for (int i=0;i<allTabs.Length;i++) {
			if(i==activetab){
				allTabs[i].SetActive(true);
				tabSelction[i].SetActive(true);			
			}
			else{
				allTabs[i].SetActive(false);		
				tabSelction[i].SetActive(false);

			}
		}
	}

	public void ShowCollectionInfo(int collection){
		MainDriver.Instance.gameSound.PlayButtonSound();
		if(collection==0){
			notesInfo.SetActive(true);
		}
		else{
			diamondInfo.SetActive(true);
		}
	}
	
	public void CloseCollection(int collection){
		MainDriver.Instance.gameSound.PlayButtonSound();
		if(collection==0){
			notesInfo.SetActive(false);
		}
		else{
			diamondInfo.SetActive(false);
		}

	}

	public void PlayGame(){
		MainDriver.Instance.gameSound.PlayButtonSound();
		GameData.currentSongIndex=PlayerPrefs.GetInt("SongId",1);
		Application.LoadLevel("Play");
	}
}
