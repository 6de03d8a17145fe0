/*
 * Fills one row of the song list from Reader.Instance.SongsDataList and saved prefs. It decides
 * whether the song is open by level, unlocked, or locked, and whether it can be bought with
 * diamonds. The row then lets the player start or buy the song. SetItem must run first because it
 * stores the songId and reqDiamonds that PlayButton and UnlockButton use. Playing stores the song
 * index in GameData and loads the "Play" scene. Unlocking spends diamonds, saves the lock flag,
 * and counts purchases toward achievements.
 */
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

	/// <summary>
	/// The id is 1-based, so id 1 reads list entry 0. Panels, labels and bgImg are null-checked so
	/// a row prefab may leave them out, but playButton and unlockButton are required.
	/// </summary>
	public void SetItem(int id)
	{
		songId = id;
		if (name != null)
		{
			name.text = songId + ". " + Reader.Instance.SongsDataList[songId - 1].name;
		}
		reqDiamonds = Reader.Instance.SongsDataList[songId - 1].reqDiamond;
		// Songs up to three times the game level skip the lock check, so at level 2 songs 1–6 are
		// open. Song 7 reads its saved flag, which counts as locked when it is missing.
		if (songId > GameData.gameLevel * 3)
		{
			string key = Utility.KeyForSongLock(songId);
			bool isLocked = PreviewLabs.PlayerPrefs.GetBool(key, true);
			if (isLocked)
			{
				if (lockPanel != null)
				{
					// The required level is songId rounded up to a multiple of 3, then divided by
					// 3: song 7 gives (7+2)/3 = 3, and song 9 gives 3.
					if (songId % 3 == 0)
					{
						levelReq.text = "LEVEL " + songId / 3;
					}
					else
					{
						levelReq.text = "LEVEL " + (songId + (3 - songId % 3)) / 3;
					}
					lockPanel.gameObject.SetActive(true);
				}
				if (diamondPanel != null)
				{
					diamondPanel.gameObject.SetActive(false);
				}
				if (bgImg != null)
				{
					bgImg.color = GameData.lockedColor;
				}
				playButton.SetActive(false);
				// A locked song with no diamond cost shows no unlock button and opens only by
				// level.
				if (reqDiamonds > 0)
				{
					if (diamondCnt != null)
					{
						diamondCnt.text = "x " + Reader.Instance.SongsDataList[songId - 1].reqDiamond;
					}
					unlockButton.SetActive(true);
				}
				else
				{
					unlockButton.SetActive(false);
				}
			}
			else
			{
				if (lockPanel != null)
				{
					lockPanel.gameObject.SetActive(false);
				}
				if (diamondPanel != null)
				{
					diamondPanel.gameObject.SetActive(true);
				}
				playButton.SetActive(true);
				unlockButton.SetActive(false);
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
				lockPanel.gameObject.SetActive(false);
			}
			if (diamondPanel != null)
			{
				diamondPanel.gameObject.SetActive(true);
			}
			playButton.SetActive(true);
			unlockButton.SetActive(false);
		}
		string earnedKey = Utility.KeyForEarnedDiamondsOnSong(songId);
		int earnedDiamonds = PreviewLabs.PlayerPrefs.GetInt(earnedKey, 0);
		// The first earnedDiamonds icons get the earned color and the rest turn grey. With 2
		// earned and 3 icons, two are colored, and any count above the array length colors them
		// all.
		for (int i = 0; i < diamondArray.Length; i++)
		{
			if (i < earnedDiamonds)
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
		int totalDiamonds = PreviewLabs.PlayerPrefs.GetInt("DmndCnt", 0);
		// If the balance is below the cost, only the click sound plays. Otherwise the new balance
		// and the unlock flag are written, and they are flushed at the end.
		if (totalDiamonds >= reqDiamonds)
		{
			totalDiamonds -= reqDiamonds;
			PreviewLabs.PlayerPrefs.SetInt("DmndCnt", totalDiamonds);
			GameEventManager.TriggerDiamondChange();
			string key = Utility.KeyForSongLock(songId);
			PreviewLabs.PlayerPrefs.SetBool(key, false);
			if (lockPanel != null)
			{
				lockPanel.gameObject.SetActive(false);
			}
			if (diamondPanel != null)
			{
				diamondPanel.gameObject.SetActive(true);
			}
			playButton.SetActive(true);
			unlockButton.SetActive(false);
			if (bgImg != null)
			{
				bgImg.color = GameData.unlockedColor;
			}
			int purchasedSongs = PreviewLabs.PlayerPrefs.GetInt("BuySong", 0);
			purchasedSongs++;
			PreviewLabs.PlayerPrefs.SetInt("BuySong", purchasedSongs);
			// Each achievement fires only when the purchase count is exactly 3 or exactly 1 and
			// its flag is not yet set. The else-if posts at most one achievement per unlock.
			if (!MainDriver.Instance.questChecker.ACHIV_PURCHASE_SONGS_3 && purchasedSongs == 3)
			{
				PreviewLabs.PlayerPrefs.SetBool("ACHIEVEMENT_ID_PURCHASE_SONGS_3", true);
				MainDriver.Instance.questChecker.UpdateQuestStatus();
				MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_PURCHASE_SONGS_3");
			}
			else if (!MainDriver.Instance.questChecker.ACHIV_PURCHASE_SONGS_1 && purchasedSongs == 1)
			{
				PreviewLabs.PlayerPrefs.SetBool("ACHIEVEMENT_ID_PURCHASE_SONGS_1", true);
				MainDriver.Instance.questChecker.UpdateQuestStatus();
				MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_PURCHASE_SONGS_1");
			}
			PreviewLabs.PlayerPrefs.Flush();
		}
	}
}
