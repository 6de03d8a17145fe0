using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SongItem : MonoBehaviour
{
	public TextMeshProUGUI name;

	public TextMeshProUGUI diamondCnt;

	public TextMeshProUGUI levelReq;

	public GameObject diamondPanel;

	public GameObject lockPanel;

	public GameObject playButton;

	public GameObject unlockButton;

	public Image[] diamondArray;

	public Image bgImg;

	private int reqDiamonds;

	private int songId;

	public void SetItem(int id)
	{
		songId = id;
		if (name != null)
		{
			// Song ids are 1-based while SongsDataList is 0-based, so id 1 reads entry 0; an id of
			// 0 or above the list count throws.
			name.text = songId + ". " + Reader.Instance.SongsDataList[songId - 1].name;
		}
		reqDiamonds = Reader.Instance.SongsDataList[songId - 1].reqDiamond;
		// Each game level opens three songs, so at level 2 ids 1 to 6 always show as playable and
		// skip the saved lock flag.
		if (songId > GameData.gameLevel * 3)
		{
			string key = Utility.KeyForSongLock(songId);
			// With no saved flag the song counts as locked, so songs past the level range start
			// locked until unlocked with diamonds.
			bool @bool = PreviewLabs.PlayerPrefs.GetBool(key, defaultValue: true);
			if (@bool)
			{
				if (lockPanel != null)
				{
					if (songId % 3 == 0)
					{
						levelReq.text = "LEVEL " + songId / 3;
					}
					else
					{
						// Rounds up to the level that opens this song: id 7 gives (7 + 2) / 3 = 3,
						// and id 9 takes the branch above, 9 / 3 = 3.
						levelReq.text = "LEVEL " + (songId + (3 - songId % 3)) / 3;
					}
					lockPanel.gameObject.SetActive(value: true);
				}
				if (diamondPanel != null)
				{
					diamondPanel.gameObject.SetActive(value: false);
				}
				if (bgImg != null)
				{
					bgImg.color = GameData.lockedColor;
				}
				playButton.SetActive(value: false);
				// A locked song with a requirement of zero gets no unlock button and only opens
				// through level progress.
				if (reqDiamonds > 0)
				{
					if (diamondCnt != null)
					{
						diamondCnt.text = "x " + Reader.Instance.SongsDataList[songId - 1].reqDiamond;
					}
					unlockButton.SetActive(value: true);
				}
				else
				{
					unlockButton.SetActive(value: false);
				}
			}
			else
			{
				if (lockPanel != null)
				{
					lockPanel.gameObject.SetActive(value: false);
				}
				if (diamondPanel != null)
				{
					diamondPanel.gameObject.SetActive(value: true);
				}
				playButton.SetActive(value: true);
				unlockButton.SetActive(value: false);
				if (bgImg != null)
				{
					bgImg.color = GameData.unlockedColor;
				}
			}
		}
		else
		{
			if (lockPanel != null)
			{
				lockPanel.gameObject.SetActive(value: false);
			}
			if (diamondPanel != null)
			{
				diamondPanel.gameObject.SetActive(value: true);
			}
			playButton.SetActive(value: true);
			unlockButton.SetActive(value: false);
		}
		string key2 = Utility.KeyForEarnedDiamondsOnSong(songId);
		int @int = PreviewLabs.PlayerPrefs.GetInt(key2, 0);
		for (int i = 0; i < diamondArray.Length; i++)
		{
			// The saved count lights that many slots in order; a count above the array length
			// lights them all, and zero or less leaves them all grey.
			if (i < @int)
			{
				diamondArray[i].color = GameData.dianomdColor;
			}
			else
			{
				diamondArray[i].color = GameData.greyDmndListColor;
			}
		}
	}

	private void Start()
	{
	}

	public void PlayButton()
	{
		Debug.Log("PLay button " + songId);
		MainDriver.Instance.gameSound.PlayButtonSound();
		GameData.currentSongIndex = songId;
		Application.LoadLevel("Play");
	}

	public void UnlockButton()
	{
		Debug.Log("UnlockButton button " + songId);
		MainDriver.Instance.gameSound.PlayButtonSound();
		int num = PreviewLabs.PlayerPrefs.GetInt("DmndCnt", 0);
		// Diamonds are spent only when the balance covers the price, so the count never goes below
		// zero here; otherwise nothing happens.
		if (num >= reqDiamonds)
		{
			num -= reqDiamonds;
			PreviewLabs.PlayerPrefs.SetInt("DmndCnt", num);
			GameEventManager.TriggerDiamondChange();
			string key = Utility.KeyForSongLock(songId);
			PreviewLabs.PlayerPrefs.SetBool(key, false);
			if (lockPanel != null)
			{
				lockPanel.gameObject.SetActive(value: false);
			}
			if (diamondPanel != null)
			{
				diamondPanel.gameObject.SetActive(value: true);
			}
			playButton.SetActive(value: true);
			unlockButton.SetActive(value: false);
			if (bgImg != null)
			{
				bgImg.color = GameData.unlockedColor;
			}
			// Counts every purchase, and the achievement checks below only match the exact counts
			// 1 and 3.
			int num2 = PreviewLabs.PlayerPrefs.GetInt("BuySong", 0);
			num2++;
			PreviewLabs.PlayerPrefs.SetInt("BuySong", num2);
			if (!MainDriver.Instance.questChecker.ACHIV_PURCHASE_SONGS_3 && num2 == 3)
			{
				PreviewLabs.PlayerPrefs.SetBool("ACHIEVEMENT_ID_PURCHASE_SONGS_3", true);
				MainDriver.Instance.questChecker.UpdateQuestStatus();
				MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_PURCHASE_SONGS_3");
			}
			else if (!MainDriver.Instance.questChecker.ACHIV_PURCHASE_SONGS_1 && num2 == 1)
			{
				PreviewLabs.PlayerPrefs.SetBool("ACHIEVEMENT_ID_PURCHASE_SONGS_1", true);
				MainDriver.Instance.questChecker.UpdateQuestStatus();
				MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_PURCHASE_SONGS_1");
			}
			// Diamonds, the lock flag and the purchase count are written first and saved to disk
			// together here.
			PreviewLabs.PlayerPrefs.Flush();
		}
	}
}
