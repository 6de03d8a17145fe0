/*
 * Rebuilds a scrollable list of quest rows from a prefab every time the panel is enabled, so each
 * row shows current progress, while the scroll-to-top glide runs only on the first enable. Cell
 * size follows the screen's aspect ratio with the same bands as the song list but a different base
 * size. Each row takes its text from Reader.Instance.AllQuests and its done or locked look from
 * one flag on MainDriver.Instance.questChecker, chosen by the row's 1-based index.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;

public class TrophiesPanel : MonoBehaviour {

	public int noOfItems;
	public GameObject item; // prefab
	public GridLayoutGroup gridLayout;
	public RectTransform scrollContent;
	public ScrollRect scrollRect;

	/// <summary>
	/// Gates only the first-enable scroll animation; the list itself is rebuilt on every enable.
	/// </summary>
	private bool isDataFilled = false;


	void OnEnable()	{
		// Runs before the guard, so quest states changed since the last visit show on every open.
		InitializeList ();
		if (isDataFilled == false) {
			isDataFilled = true;
			StartCoroutine(MoveTowardsTarget(0.2f, scrollRect.verticalNormalizedPosition, 1));
		}
	}
		
	void ClearOldElement()
	{
		// Destroy is deferred to the end of the frame, so the children stay in place during the
		// loop and the cached count reaches them all.
		int count = gridLayout.transform.childCount;
		for (int i = 0; i < count; i++) {
			Destroy (gridLayout.transform.GetChild (i).gameObject);
		}
	}

	public void SetContentHeight(float width)
	{
		// Uses noOfItems rather than childCount, so rows from ClearOldElement still awaiting
		// destruction this frame are not counted; e.g. 18 rows of 248 with spacing 20 give 4804.
		float newHeight = noOfItems * gridLayout.cellSize.y + (noOfItems - 1) * gridLayout.spacing.y;
		scrollContent.sizeDelta = new Vector2(width, newHeight);
	}

	void InitializeList()
	{
		float referenceRatio = 1.6f;
		float deviceRatio = (float)Screen.height / (float)Screen.width;
		float scale = deviceRatio / referenceRatio;

		// Base 764x261 is scaled by height/width over 1.6; a 1.7 ratio gives 811.75x277.3 and
		// keeps it, falling between the bands. A ratio of 1.77 and above gets 726x248, 1.45 to
		// 1.65 gets 787x269, and 1.3 to 1.4 gets 832x284.
		gridLayout.cellSize = new Vector2(764*scale, 261*scale);
		if (deviceRatio >= 1.77f)
			gridLayout.cellSize = new Vector2(726, 248);
		else if (deviceRatio >= 1.45f && deviceRatio < 1.65f) //11 : 16 ratio
			gridLayout.cellSize = new Vector2(787, 269);
		else if (deviceRatio >= 1.3f && deviceRatio < 1.4f)
			gridLayout.cellSize = new Vector2(832, 284);

		ClearOldElement ();

		// Total noOfItems Quest
		for (int i = 1; i <= noOfItems; i++) 
		{
			// Indices run from 1 to noOfItems, matching both AllQuests[index - 1] and the switch
			// cases below.
			InitializeNewItem ("Quest"+i, i);
		}

		SetContentHeight (gridLayout.cellSize.x);
	}

	void InitializeNewItem(string name, int index)
	{
		GameObject container = Instantiate (item);
		container.name = name;
		container.transform.SetParent (gridLayout.transform, false);
		container.transform.localScale = Vector3.one;

		// Details, LockIcon and DoneIcon must be direct children of the prefab root; if one is
		// missing, reading .gameObject throws.
		GameObject details = container.transform.FindChild ("Details").gameObject;
		details.GetComponent<TextMeshProUGUI>().text = Reader.Instance.AllQuests [index - 1];
		GameObject lockIcon = container.transform.FindChild ("LockIcon").gameObject;
		GameObject doneIcon = container.transform.FindChild ("DoneIcon").gameObject;
		// The Image on the row root is optional; every color write below checks it for null.
		Image panelImage = container.transform.GetComponent<Image> ();

		container.SetActive (true);

		// Each case pairs one questChecker flag with the quest text at the same position, so
		// reordering AllQuests means reordering these cases. A met flag tints the row with
		// unlockedColor, shows DoneIcon and hides LockIcon; an unmet one does the reverse with
		// lockedColor. Indices above 18 match no case and keep the prefab's icon and color state.
		switch(index)
		{
		// Cases 1 to 5 read the diamond flags, from ACHIV_DIAMOND_10 up to ACHIV_DIAMOND_200.
		case 1:
			if (MainDriver.Instance.questChecker.ACHIV_DIAMOND_10) {
				if (panelImage != null) {
					panelImage.color = GameData.unlockedColor;
				}
				// The two icons are always set as a pair, so exactly one of them is visible for
				// cases 1 to 18.
				doneIcon.SetActive (true);
				lockIcon.SetActive (false);
			} else {
				if (panelImage != null) {
					panelImage.color = GameData.lockedColor;
				}
				doneIcon.SetActive (false);
				lockIcon.SetActive (true);
			}
			break;
		case 2:
			if (MainDriver.Instance.questChecker.ACHIV_DIAMOND_25) {
				if (panelImage != null) {
					panelImage.color = GameData.unlockedColor;
				}
				doneIcon.SetActive (true);
				lockIcon.SetActive (false);
			} else {
				if (panelImage != null) {
					panelImage.color = GameData.lockedColor;
				}
				doneIcon.SetActive (false);
				lockIcon.SetActive (true);
			}
			break;
		case 3:
			if (MainDriver.Instance.questChecker.ACHIV_DIAMOND_50) {
				if (panelImage != null) {
					panelImage.color = GameData.unlockedColor;
				}
				doneIcon.SetActive (true);
				lockIcon.SetActive (false);
			} else {
				if (panelImage != null) {
					panelImage.color = GameData.lockedColor;
				}
				doneIcon.SetActive (false);
				lockIcon.SetActive (true);
			}
			break;
		case 4:
			if (MainDriver.Instance.questChecker.ACHIV_DIAMOND_100) {
				if (panelImage != null) {
					panelImage.color = GameData.unlockedColor;
				}
				doneIcon.SetActive (true);
				lockIcon.SetActive (false);
			} else {
				if (panelImage != null) {
					panelImage.color = GameData.lockedColor;
				}
				doneIcon.SetActive (false);
				lockIcon.SetActive (true);
			}
			break;
		case 5:
			if (MainDriver.Instance.questChecker.ACHIV_DIAMOND_200) {
				if (panelImage != null) {
					panelImage.color = GameData.unlockedColor;
				}
				doneIcon.SetActive (true);
				lockIcon.SetActive (false);
			} else {
				if (panelImage != null) {
					panelImage.color = GameData.lockedColor;
				}
				doneIcon.SetActive (false);
				lockIcon.SetActive (true);
			}
			break;
		// Cases 6 to 10 read the level-clear flags, ACHIV_CLEAR_LEVEL_5 through
		// ACHIV_CLEAR_LEVEL_25.
		case 6:
			if (MainDriver.Instance.questChecker.ACHIV_CLEAR_LEVEL_5) {
				if (panelImage != null) {
					panelImage.color = GameData.unlockedColor;
				}
				doneIcon.SetActive (true);
				lockIcon.SetActive (false);
			} else {
				if (panelImage != null) {
					panelImage.color = GameData.lockedColor;
				}
				doneIcon.SetActive (false);
				lockIcon.SetActive (true);
			}
			break;
		case 7:
			if (MainDriver.Instance.questChecker.ACHIV_CLEAR_LEVEL_10) {
				if (panelImage != null) {
					panelImage.color = GameData.unlockedColor;
				}
				doneIcon.SetActive (true);
				lockIcon.SetActive (false);
			} else {
				if (panelImage != null) {
					panelImage.color = GameData.lockedColor;
				}
				doneIcon.SetActive (false);
				lockIcon.SetActive (true);
			}
			break;
		case 8:
			if (MainDriver.Instance.questChecker.ACHIV_CLEAR_LEVEL_15) {
				if (panelImage != null) {
					panelImage.color = GameData.unlockedColor;
				}
				doneIcon.SetActive (true);
				lockIcon.SetActive (false);
			} else {
				if (panelImage != null) {
					panelImage.color = GameData.lockedColor;
				}
				doneIcon.SetActive (false);
				lockIcon.SetActive (true);
			}
			break;
		case 9:
			if (MainDriver.Instance.questChecker.ACHIV_CLEAR_LEVEL_20) {
				if (panelImage != null) {
					panelImage.color = GameData.unlockedColor;
				}
				doneIcon.SetActive (true);
				lockIcon.SetActive (false);
			} else {
				if (panelImage != null) {
					panelImage.color = GameData.lockedColor;
				}
				doneIcon.SetActive (false);
				lockIcon.SetActive (true);
			}
			break;
		case 10:
			if (MainDriver.Instance.questChecker.ACHIV_CLEAR_LEVEL_25) {
				if (panelImage != null) {
					panelImage.color = GameData.unlockedColor;
				}
				doneIcon.SetActive (true);
				lockIcon.SetActive (false);
			} else {
				if (panelImage != null) {
					panelImage.color = GameData.lockedColor;
				}
				doneIcon.SetActive (false);
				lockIcon.SetActive (true);
			}
			break;
		// Cases 11 to 15 read the note-collection flags, ACHIV_COLLECT_NOTES_20 through
		// ACHIV_COLLECT_NOTES_500.
		case 11:
			if (MainDriver.Instance.questChecker.ACHIV_COLLECT_NOTES_20) {
				if (panelImage != null) {
					panelImage.color = GameData.unlockedColor;
				}
				doneIcon.SetActive (true);
				lockIcon.SetActive (false);
			} else {
				if (panelImage != null) {
					panelImage.color = GameData.lockedColor;
				}
				doneIcon.SetActive (false);
				lockIcon.SetActive (true);
			}
			break;
		case 12:
			if (MainDriver.Instance.questChecker.ACHIV_COLLECT_NOTES_60) {
				if (panelImage != null) {
					panelImage.color = GameData.unlockedColor;
				}
				doneIcon.SetActive (true);
				lockIcon.SetActive (false);
			} else {
				if (panelImage != null) {
					panelImage.color = GameData.lockedColor;
				}
				doneIcon.SetActive (false);
				lockIcon.SetActive (true);
			}
			break;
		case 13:
			if (MainDriver.Instance.questChecker.ACHIV_COLLECT_NOTES_100) {
				if (panelImage != null) {
					panelImage.color = GameData.unlockedColor;
				}
				doneIcon.SetActive (true);
				lockIcon.SetActive (false);
			} else {
				if (panelImage != null) {
					panelImage.color = GameData.lockedColor;
				}
				doneIcon.SetActive (false);
				lockIcon.SetActive (true);
			}
			break;
		case 14:
			if (MainDriver.Instance.questChecker.ACHIV_COLLECT_NOTES_200) {
				if (panelImage != null) {
					panelImage.color = GameData.unlockedColor;
				}
				doneIcon.SetActive (true);
				lockIcon.SetActive (false);
			} else {
				if (panelImage != null) {
					panelImage.color = GameData.lockedColor;
				}
				doneIcon.SetActive (false);
				lockIcon.SetActive (true);
			}
			break;
		case 15:
			if (MainDriver.Instance.questChecker.ACHIV_COLLECT_NOTES_500) {
				if (panelImage != null) {
					panelImage.color = GameData.unlockedColor;
				}
				doneIcon.SetActive (true);
				lockIcon.SetActive (false);
			} else {
				if (panelImage != null) {
					panelImage.color = GameData.lockedColor;
				}
				doneIcon.SetActive (false);
				lockIcon.SetActive (true);
			}
			break;
		// Cases 16 and 17 read the song-purchase flags for 1 and 3 songs.
		case 16:
			if (MainDriver.Instance.questChecker.ACHIV_PURCHASE_SONGS_1) {
				if (panelImage != null) {
					panelImage.color = GameData.unlockedColor;
				}
				doneIcon.SetActive (true);
				lockIcon.SetActive (false);
			} else {
				if (panelImage != null) {
					panelImage.color = GameData.lockedColor;
				}
				doneIcon.SetActive (false);
				lockIcon.SetActive (true);
			}
			break;
		case 17:
			if (MainDriver.Instance.questChecker.ACHIV_PURCHASE_SONGS_3) {
				if (panelImage != null) {
					panelImage.color = GameData.unlockedColor;
				}
				doneIcon.SetActive (true);
				lockIcon.SetActive (false);
			} else {
				if (panelImage != null) {
					panelImage.color = GameData.lockedColor;
				}
				doneIcon.SetActive (false);
				lockIcon.SetActive (true);
			}
			break;
		// Case 18, the last one, reads the score-sharing flag.
		case 18:
			if (MainDriver.Instance.questChecker.ACHIV_SHARE_SCORE) {
				if (panelImage != null) {
					panelImage.color = GameData.unlockedColor;
				}
				doneIcon.SetActive (true);
				lockIcon.SetActive (false);
			} else {
				if (panelImage != null) {
					panelImage.color = GameData.lockedColor;
				}
				doneIcon.SetActive (false);
				lockIcon.SetActive (true);
			}
			break;
		} 
	}

	IEnumerator MoveTowardsTarget(float time, float from, float target)
	{
		// i advances by deltaTime/time each frame, 5 per second for time 0.2, so the glide takes
		// about 0.2 s and Lerp's clamp at 1 makes the final frame land exactly on target.
		float i = 0.0f;
		float rate = 1.0f/time;
		while (i < 1.0f) {
			i += rate * Time.deltaTime;
			scrollRect.verticalNormalizedPosition = Mathf.Lerp(from, target, i);
			yield return 0;
		}
	}
}
