/*
 * Keeps the player's music-note and diamond balances in PlayerPrefs and shows them on on-screen
 * labels. It also trades notes for diamonds and runs a timed free gift and a rewarded-video gift.
 * OnEnable loads the balances, subscribes to GameEventManager events, and uses the saved claim
 * time to choose between the gift button and a countdown; OnDisable removes the same handlers.
 * Claiming a gift saves the time, then after two seconds ShowTimer starts a once-a-second Timer
 * that reopens the gift when the wait ends. Each balance change rereads the stored value, writes
 * it back and flushes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;
using UnityEngine.SceneManagement;
using TMPro;
using Heyzap;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class CurrencyManager : MonoBehaviour {

	public GameObject notesPanel;
	public GameObject diamondPanel;
	public GameObject freeGiftPanel;
	public GameObject waitPanel;
	public GameObject giftButtonGO;
    public GameObject videoGiftInfo;
    public TextMeshProUGUI notesCount;
	public TextMeshProUGUI diamondCount;
    public TextMeshProUGUI notesStatusInside;
    public TextMeshProUGUI diamondStatusInside;
    public TextMeshProUGUI diamondPanelInfo;
    public TextMeshProUGUI notesPanelInfo;
    public TextMeshProUGUI timer;
    public TextMeshProUGUI gameLevel;
    public Image levlFill;

	/// <summary>
	/// Cached copies of the stored balances; methods reload them from PlayerPrefs before changing
	/// them, so the stored value is what counts.
	/// </summary>
	private int totalMusicNotes;
    private int totalDiamonds;
    /// <summary>
    /// lastGiftTime is when the free gift was last claimed; nextGiftTime is that plus
    /// Constants.GIFT_TIME_MINUTES and is what Timer counts down to.
    /// </summary>
    private DateTime lastGiftTime;
	private DateTime nextGiftTime;

    /// <summary>
    /// Ad callback, kept in a field so Start can register it with SetDisplayListener. Only a
    /// completed video while GameData.isForGift is set pays out. The flag is cleared first so the
    /// reward fires once, then VideoGift is raised for AwardVideoGift and another ad is fetched for
    /// next time. The other states take no action except a log on failure.
    /// </summary>
    HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
    {
    if (adState.Equals("incentivized_result_complete"))
    {
        // The user has watched the entire video and should be given
        // their reward.
        Debug.Log("Give video gift");

        if (GameData.isForGift)
        {
            GameData.isForGift = false;

            GameEventManager.TriggerVideoGift();

            HZIncentivizedAd.Fetch();
        }
    }
    if (adState.Equals("incentivized_result_incomplete"))
    {
        // The user did not watch the entire video and is not
        // given a reward.
    }
    if (adState.Equals("show"))
    {
        // The ad was displayed.
    }
    if (adState.Equals("hide"))
    {
        // The ad was dismissed through the close button.
    }
    if (adState.Equals("click"))
    {
        // The user clicked on the creative.
    }
    if (adState.Equals("failed"))
    {
        // There was an error showing the ad.
            Debug.Log("Add failed to laod = " + adState);
    }
    if (adState.Equals("available"))
    {
        // An ad is available.
    }
    if (adState.Equals("fetch_failed"))
    {
        // An ad is not available.
    }
    if (adState.Equals("audio_starting"))
    {
        // The ad is about to play sounds.
    }
    if (adState.Equals("audio_finished"))
    {
        // All audio from the ad is finished and it is removed from the screen.
    }
    };

    void OnEnable()
    {
        // Preloads an ad so that GetVideoGift can find one available.
        HZIncentivizedAd.Fetch();
        videoGiftInfo.SetActive(false);

        // Handlers added here are removed in OnDisable; otherwise a static event would keep
        // calling a disabled or destroyed manager.
        GameEventManager.DiamondCountChanged += SetTotalDiamondCount;
        GameEventManager.FreeGiftGO += AddFreeGiftFromGameOver;
        GameEventManager.VideoGift += AwardVideoGift;

        diamondPanelInfo.gameObject.SetActive(false);
        notesPanel.SetActive(false);
        diamondPanel.SetActive(false);

        gameLevel.text = GameData.gameLevel.ToString();

        // Balances default to 0 when nothing is stored yet, so a fresh install shows 0 notes and 0
        // diamonds.
        totalMusicNotes = PlayerPrefs.GetInt("NotesCnt", 0);
        notesCount.text = totalMusicNotes.ToString();
        notesStatusInside.text = notesCount.text;

        totalDiamonds = PlayerPrefs.GetInt("DmndCnt", 0);
        diamondCount.text = totalDiamonds.ToString();
        diamondStatusInside.text = diamondCount.text;

        // No saved claim time means the gift has never been claimed, so it is offered at once.
        if (PlayerPrefs.GetString("GiftTime", string.Empty) == string.Empty)
        {
            freeGiftPanel.SetActive(true);

            // The gift button is toggled only while scene index 2 is loaded; other scenes leave it
            // as it is.
            if (Application.loadedLevel == 2)
            {
                giftButtonGO.SetActive(true);
            }

            waitPanel.SetActive(false);
        }
        else
        {
            freeGiftPanel.SetActive(false);

            if (Application.loadedLevel == 2)
            {
                giftButtonGO.SetActive(false);
            }

            waitPanel.SetActive(true);

            // The claim time is written and read in the invariant culture, so a change of device
            // language or region between sessions reads the same date.
            lastGiftTime = DateTime.Parse(PlayerPrefs.GetString("GiftTime", string.Empty), CultureInfo.InvariantCulture);
            nextGiftTime = lastGiftTime.AddMinutes(Constants.GIFT_TIME_MINUTES);
          
            // With time left, Timer runs at once (delay 0) and then every second. Otherwise the
            // wait already passed while the app was closed, and the gift is reopened here.
            if (nextGiftTime > DateTime.Now)
            {
                InvokeRepeating("Timer", 0f, 1f);
            }
            else
            {
                if (Application.loadedLevel == 2)
                {
                    giftButtonGO.SetActive(true);
                }

                freeGiftPanel.SetActive(true);
                waitPanel.SetActive(false);
            }
        }

        int diamondsEarnedInSongs = PlayerPrefs.GetInt("SongsDmnd", 0);
        // A level is six diamonds earned in songs, so the bar shows progress within the current
        // level. For example, 14 diamonds gives 14 % 6 = 2 and a fill of 2/6, about 0.33.
        int currentLevelCount = diamondsEarnedInSongs % Constants.DIAMONDS_PER_LEVEL;
        levlFill.fillAmount = (float)currentLevelCount / Constants.DIAMONDS_PER_LEVEL;
    }

    void OnDisable()
    {
        GameEventManager.DiamondCountChanged -= SetTotalDiamondCount;
        GameEventManager.FreeGiftGO -= AddFreeGiftFromGameOver;
        GameEventManager.VideoGift -= AwardVideoGift;
    }

    void Start()
    {
        // The ad listener is registered only when scene index 1 is loaded.
        if (Application.loadedLevel == 1)
        {
            HZIncentivizedAd.SetDisplayListener(listener);
        }
    }

    /// <summary>
    /// Raised through VideoGift by the ad listener. It adds the same amount as the timed gift but
    /// writes no claim time, so the free-gift countdown is untouched. The notice shows for two
    /// seconds until VGiftOff hides it.
    /// </summary>
    void AwardVideoGift()
    {
        totalMusicNotes = PlayerPrefs.GetInt("NotesCnt", 0) + Constants.FREE_GIFT_MUSIC_NOTES;
        PlayerPrefs.SetInt("NotesCnt", totalMusicNotes);
        notesCount.text = totalMusicNotes.ToString();
        notesStatusInside.text = notesCount.text;
        PlayerPrefs.Flush();

        videoGiftInfo.SetActive(true);
        Invoke("VGiftOff", 2f);
    }

    void VGiftOff()
    {
        videoGiftInfo.SetActive(false);
    }

    /// <summary>
    /// Handles DiamondCountChanged: whatever changed the stored diamond count, this only rereads it
    /// and refreshes both labels.
    /// </summary>
    void SetTotalDiamondCount()
    {
        totalDiamonds = PlayerPrefs.GetInt("DmndCnt", 0);
        diamondCount.text = totalDiamonds.ToString();
        diamondStatusInside.text = diamondCount.text;
    }

	/// <summary>
	/// Runs every second through InvokeRepeating. For example, nextGiftTime 12:30:00 and now
	/// 12:28:15 give "01:45". For the label, the current time is turned into text and parsed back,
	/// which drops fractions of a second. Only the minutes and seconds parts are shown.
	/// </summary>
	void Timer()
	{
        timer.text = string.Format("{0:00}:{1:00}", (nextGiftTime - DateTime.Parse(DateTime.Now.ToString())).Minutes, (nextGiftTime - DateTime.Parse(DateTime.Now.ToString())).Seconds);

        // The gift opens on the first tick once less than a second remains, also when no tick
        // landed near the end because the app was in the background.
        if ((nextGiftTime - DateTime.Now).Minutes <= 0 && (nextGiftTime - DateTime.Now).Hours <= 0)
        {
            if ((nextGiftTime - DateTime.Now).Seconds <= 0)
            {
                Debug.Log("TIme for new free gift");

                freeGiftPanel.SetActive(true);

                if (Application.loadedLevel == 2)
                {
                    giftButtonGO.SetActive(true);
                }

                waitPanel.SetActive(false);

                // Stopping the repeating call reopens the gift only once; the next claim starts
                // Timer again through ShowTimer.
                CancelInvoke("Timer");
            }
        }
    }
     
	/// <summary>
	/// Trades notes for diamonds by pack id 1 to 4. Any other id keeps the defaults set before the
	/// switch, the same 100 notes for 2 diamonds as id 1. For example, 450 notes and id 3 leave 50
	/// notes and add 10 diamonds; 90 notes and id 1 change nothing and show the refusal text.
	/// </summary>
	public void BuyDiamonds(int id)
	{
		MainDriver.Instance.gameSound.PlayButtonSound ();
			
		int notesNeeded = 100;
        int dmndGiven = 2;

        switch (id)
        {
            case 1:
                notesNeeded = 100;
                dmndGiven = 2;
                break;
            case 2:
                notesNeeded = 200;
                dmndGiven = 5;
                break;
            case 3:
                notesNeeded = 400;
                dmndGiven = 10;
                break;
            case 4:
                notesNeeded = 600;
                dmndGiven = 20;
                break;
        }

        totalMusicNotes = PlayerPrefs.GetInt("NotesCnt", 0);
        totalDiamonds = PlayerPrefs.GetInt("DmndCnt", 0);

        if (totalMusicNotes >= notesNeeded)
        {
            // A pending HideInfo from an earlier tap is cancelled so the new message stays up for
            // a full second.
            if (IsInvoking("HideInfo"))
            {
                CancelInvoke("HideInfo");
            }

            diamondPanelInfo.text = "+ "+ dmndGiven;
            diamondPanelInfo.gameObject.SetActive(true);
            Invoke("HideInfo", 1f);

            totalMusicNotes -= notesNeeded;
            PlayerPrefs.SetInt("NotesCnt", totalMusicNotes);
            notesCount.text = totalMusicNotes.ToString();
            notesStatusInside.text = notesCount.text;

            totalDiamonds += dmndGiven;
            PlayerPrefs.SetInt("DmndCnt", totalDiamonds);
            diamondCount.text = totalDiamonds.ToString();
            diamondStatusInside.text = diamondCount.text;

            // Persists both new balances after they are set.
            PlayerPrefs.Flush();
        }
        else
        {
            if (IsInvoking("HideInfo"))
            {
                CancelInvoke("HideInfo");
            }

            diamondPanelInfo.text = "NOT ENOUGH MUSIC NOTES";
            diamondPanelInfo.gameObject.SetActive(true);
            Invoke("HideInfo", 1f);
        }
	}

    void HideInfo()
    {
        diamondPanelInfo.gameObject.SetActive(false);
    }

	/// <summary>
	/// Claims the timed gift. It adds the notes, saves the claim time so OnEnable can resume the
	/// countdown in a later session, and hides the gift. After two seconds, ShowTimer swaps the
	/// notice for the wait panel.
	/// </summary>
	public void GetFreeGift()
	{
		MainDriver.Instance.gameSound.PlayButtonSound ();

        notesPanelInfo.text = "+ " + Constants.FREE_GIFT_MUSIC_NOTES;
        notesPanelInfo.gameObject.SetActive(true);
		
		totalMusicNotes = PlayerPrefs.GetInt ("NotesCnt", 0) + Constants.FREE_GIFT_MUSIC_NOTES;
		PlayerPrefs.SetInt ("NotesCnt", totalMusicNotes);
		notesCount.text = totalMusicNotes.ToString ();
        notesStatusInside.text = notesCount.text;
		
		lastGiftTime = DateTime.Now;
		// This is saved in the invariant culture's format, which the parse in OnEnable reads.
		PlayerPrefs.SetString ("GiftTime", lastGiftTime.ToString (CultureInfo.InvariantCulture));
        PlayerPrefs.Flush ();
        // nextGiftTime must be set here, before ShowTimer starts Timer, which counts down to it.
        nextGiftTime = lastGiftTime.AddMinutes (Constants.GIFT_TIME_MINUTES);
		
		freeGiftPanel.SetActive (false);
		if (Application.loadedLevel == 2) {
			giftButtonGO.SetActive (false);
		}

        Invoke("ShowTimer", 2f);
	}

    /// <summary>
    /// Runs two seconds after a claim, so the "+" notice stays visible before the countdown
    /// replaces it.
    /// </summary>
    void ShowTimer()
    {
        notesPanelInfo.gameObject.SetActive(false);
        waitPanel.SetActive(true);
        InvokeRepeating("Timer", 0f, 1f);
        
    }

    /// <summary>
    /// Nothing happens when no ad is ready. Otherwise isForGift marks this video so the listener
    /// pays the gift when it completes.
    /// </summary>
    public void GetVideoGift()
    {
        MainDriver.Instance.gameSound.PlayButtonSound();

        if(HZIncentivizedAd.IsAvailable())
        {
            GameData.isForGift = true;
            HZIncentivizedAd.Show();
        }
    }

    /// <summary>
    /// Handles FreeGiftGO with the same steps as GetFreeGift but without the button sound, so a
    /// gift from the game-over flow also starts the wait.
    /// </summary>
    void AddFreeGiftFromGameOver()
    {
        notesPanelInfo.text = "+ " + Constants.FREE_GIFT_MUSIC_NOTES;
        notesPanelInfo.gameObject.SetActive(true);

        totalMusicNotes = PlayerPrefs.GetInt("NotesCnt", 0) + Constants.FREE_GIFT_MUSIC_NOTES;
        PlayerPrefs.SetInt("NotesCnt", totalMusicNotes);
        notesCount.text = totalMusicNotes.ToString();
        notesStatusInside.text = notesCount.text;

        lastGiftTime = DateTime.Now;
        PlayerPrefs.SetString("GiftTime", lastGiftTime.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.Flush();
        nextGiftTime = lastGiftTime.AddMinutes(Constants.GIFT_TIME_MINUTES);

        freeGiftPanel.SetActive(false);
        if(Application.loadedLevel == 2)
        {
            giftButtonGO.SetActive(false);
        }

        Invoke("ShowTimer", 2f);

    }

}
