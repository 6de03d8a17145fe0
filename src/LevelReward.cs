/*
 * Shows a level-up reward of 2 to 5 diamonds, rolled again each time the panel is enabled.
 * Collecting adds them to DmndCnt only, saves, signals the change and hides the panel.
 */
using UnityEngine;
using TMPro;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class LevelReward : MonoBehaviour {

	public TextMeshProUGUI levelUnlocked,diamondCnt;
	int rewardCnt;

	void OnEnable(){
		rewardCnt = Random.Range(2,6);
		levelUnlocked.text = GameData.gameLevel + " LEVEL\n \nUNLOCKED";
		diamondCnt.text = "X "+rewardCnt;
	}

	public void ColllectReward(){
		MainDriver.Instance.gameSound.PlayButtonSound();
		int totalDiamond = PlayerPrefs.GetInt("DmndCnt",0);
		totalDiamond=totalDiamond+rewardCnt;
		PlayerPrefs.SetInt ("DmndCnt", totalDiamond);
		PlayerPrefs.Flush ();
		GameEventManager.TriggerDiamondChange ();
		gameObject.SetActive(false);
	}
}
