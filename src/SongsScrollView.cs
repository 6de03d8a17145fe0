/*
 * Builds a vertical scroll list of song rows from a prefab on first enable, sizing cells to the
 * screen's aspect ratio, then glides the view to its top. Each row gets its 1-based song number
 * through SongItem.SetItem. Picking a locked theme above 5 opens an unlock prompt or a
 * not-enough-diamonds prompt, which the public button handlers close.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class SongsScrollView : MonoBehaviour {

	public int noOfItems;
	public GameObject item; // prefab
	public GridLayoutGroup gridLayout;
	public RectTransform scrollContent;
	public ScrollRect scrollRect;

	private bool isDataFilled = false;

	public RectTransform unlockPanel;
	public RectTransform noDiamondPanel;
	public Text requiredText;
	public Text unlockText;

	/// <summary>
	/// Set only when the player can afford the theme; UnlockSong uses it as a 1-based row index.
	/// </summary>
	private int themeToUnlock;
	private int priceToUnlock;

	void OnEnable()	{
		if (isDataFilled == false) {
			isDataFilled = true;
			InitializeList ();
			StartCoroutine(MoveTowardsTarget(0.2f, scrollRect.verticalNormalizedPosition, 1));
		}
	}

	void ClearOldElement()
	{
		for(int i = 0; i < gridLayout.transform.childCount; i++)
		{
			Destroy (gridLayout.transform.GetChild (i).gameObject);
		}
	}

	public void SetContentHeight(float width)
	{
		// Height for n single-column rows is n cells plus n-1 gaps; e.g. 3 rows of 248 with
		// spacing 20 give 784.
		float newHeight = gridLayout.transform.childCount * gridLayout.cellSize.y + (gridLayout.transform.childCount - 1) * gridLayout.spacing.y;
		scrollContent.sizeDelta = new Vector2(width, newHeight);
	}

	void InitializeList()
	{
		float referenceRatio = 1.6f;
		float deviceRatio = (float)Screen.height / (float)Screen.width;
		float scale = deviceRatio / referenceRatio;

		// The default scales 800x200 by height/width over 1.6, so a 1.7 ratio gives scale 1.0625
		// and 850x212.5 and keeps it. Ratios in the three bands below get fixed sizes instead,
		// e.g. 1920x1080 (1.78) gets 726x248.
		gridLayout.cellSize = new Vector2(800*scale, 200*scale);
		if (deviceRatio >= 1.77f)
			gridLayout.cellSize = new Vector2(726, 248);
		else if (deviceRatio >= 1.45f && deviceRatio < 1.65f) //11 : 16 ratio
			gridLayout.cellSize = new Vector2(787, 269);
		else if (deviceRatio >= 1.3f && deviceRatio < 1.4f)
			gridLayout.cellSize = new Vector2(832, 284);
	
		ClearOldElement ();

		// Total noOfItems Songs
		for (int i = 1; i <= noOfItems; i++) 
		{
			InitializeNewItem ("Song"+i, i);
		}

		SetContentHeight (gridLayout.cellSize.x);
	}

	void InitializeNewItem(string name, int index)
	{
		GameObject container = Instantiate (item);
		container.name = name;
		container.transform.SetParent (gridLayout.transform, false);
		container.transform.localScale = Vector3.one;

		container.GetComponent<SongItem> ().SetItem (index);
		container.SetActive (true);
	}

	IEnumerator MoveTowardsTarget(float time, float from, float target)
	{
		float i = 0.0f;
		float rate = 1.0f/time;
		while (i < 1.0f) {
			// Mathf.Lerp clamps i at 1, so the last frame lands on target after about time
			// seconds.
			i += rate * Time.deltaTime;
			scrollRect.verticalNormalizedPosition = Mathf.Lerp(from, target, i);
			yield return 0;
		}
	}


	void PlayGame(int songId)
	{
		// The static GameData field carries the index into the Play scene, where SoundManager
		// reads it in Start.
		GameData.currentSongIndex = songId;
		Application.LoadLevel ("Play");
	}

	void UnlockSong(int songId)
	{
	}

	void ThemeSelected(int themeID)
	{
		if (themeID > 5) {
			string songLockKey = Utility.KeyForSongLock (themeID);
			bool islocked = PreviewLabs.PlayerPrefs.GetBool (songLockKey, true);
			if (islocked) {
				// Prices are looked up at themeID - 1; with a price of 30 and 12 diamonds owned,
				// the prompt asks for 18 more.
				priceToUnlock = Reader.Instance.SongsDataList [themeID - 1].reqDiamond;
				if (MainDriver.Instance.currentDiamondCnt >= priceToUnlock) {
					themeToUnlock = themeID;
					//confirmation pop up for unlocking theme
					unlockText.text = "Would you like to unlock theme for " + priceToUnlock + " diamonds";
					unlockPanel.gameObject.SetActive (true);
				} else {
					//Show pop up
					requiredText.text = "Need " + (priceToUnlock - MainDriver.Instance.currentDiamondCnt) + " more Diamonds to unlock this theme";
					noDiamondPanel.gameObject.SetActive (true);
				}
			}
		}
	}

	public void ScrollTouched()
	{
	}

	public void UnlockSong()
	{
		unlockPanel.gameObject.SetActive (false);

		GameObject unlockGO = gridLayout.transform.GetChild (themeToUnlock - 1).gameObject;
		if (unlockGO != null) {
			PreviewLabs.PlayerPrefs.Flush ();
		}
	}

	public void UnlockNO()
	{
		unlockPanel.gameObject.SetActive (false);
	}

	public void LessGotIt()
	{
		noDiamondPanel.gameObject.SetActive (false);
	}
}
