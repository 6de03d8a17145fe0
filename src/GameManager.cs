/*
 * Runs one play session of a song. It resets the HUD and counters when the game is initialised,
 * counts points and collected notes from game events, and offers a timed revive backed by a
 * rewarded video. On death it grades diamonds, unlocks levels and songs, posts achievements and
 * saves progress, then shows the game-over screen. Event subscriptions in OnEnable drive most of
 * this, and TriggerGameInit from Next or Retry loops back into Init. Score, diamond thresholds and
 * note counters are shared fields: Init sets them, PointScored and NoteCollected advance them, and
 * PlayerDied reads and saves them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;
using Heyzap;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class GameManager : MonoBehaviour {

	public GameObject helpMenu,hudMenu,gameOverMenu,nextBtn,retryBtn,blackBox;
	public Image[] diamondArray;

	public TextMeshProUGUI gameScore,notesCount,songName,finalScore,bestScore,reviveInfo;
	public GameObject oneDmndMsg,twoDmndMsg,threeDmndMsg,infiniteMsg,newLevelReward,revivePanel;
	public GameObject notesInfo,diamondInfo;
	public Image reviveFill;
	public GameObject giftButton,particleEffect,tilesManager;
	public GameObject ratingPanel;
	public GameObject msgOne,msgTwo,msgThree;
	int ratingMsg=1;
	public GameObject celebrationGO;
	
	int score;
	/// <summary>
	/// Set by Init from the song's note sequence. The full count earns three diamonds, and a third
	/// and two thirds (integer division) earn one and two. notesCountAvailable and
	/// notesCollectedInGame start from saved values and carry over between games.
	/// </summary>
	int notesCountAvailable,notesToBeCompletedInLevel,cntForOneDiamond,cntForTwoDiamond,notesCollectedInGame;
	/// <summary>
	/// Set by ReviveGame or CancelRevive to end the revive countdown loop early; Init clears it.
	/// </summary>
	bool hideRevivePanel;

	/// <summary>
	/// Static callback for incentivized-ad events, installed in Start. Only the two result states
	/// change game state. GameData.isForRevive or isForGift, set before Show, decides which reward
	/// a completed video grants, and each flag is cleared once used.
	/// </summary>
	HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag)
	{
		if (adState.Equals("incentivized_result_complete")) {
			// The user has watched the entire video and should be given a reward.
			if(GameData.isForRevive){
				GameEventManager.TriggerGameRevived();
				GameData.isForRevive=false;
			}
			else if(GameData.isForGift){
				GameData.isForGift = false;
				GameEventManager.TriggerVideoGift();
				// Fetches the next video after a gift so that another one can be ready; the revive
				// path does not fetch here.
				HZIncentivizedAd.Fetch();
			}
		}
		if (adState.Equals("incentivized_result_incomplete")) {
			// The user did not watch the entire video and should not be rewarded. A revive video
			// closed early ends the game instead.
			if(GameData.isForRevive){
				GameData.isForRevive=false;
				GameEventManager.TriggerGameOver();
			}
		}
		if (adState.Equals("show")) {
			// The ad was displayed successfully.
		}
		if (adState.Equals("hide")) {
			// The ad was closed.
		}
		if (adState.Equals("click")) {
			// The ad was clicked.
		}
		if (adState.Equals("failed")) {
			Debug.Log("Add failed to laod = "+ adState);
			// There was a network error or the SDK used to show the ad is not integrated properly.
		}
		if (adState.Equals("available")) {
		}
		if (adState.Equals("fetch_failed")) {
			// The ad was not ready to be shown.
		}
		if (adState.Equals("audio_starting")) {
			// The ad being shown will begin playing audio.
		}
		if (adState.Equals("audio_finished")) {
			// The ad being shown has finished playing audio.
		}
	};


	/// <summary>
	/// These subscriptions are paired with OnDisable, so a disabled manager receives no further
	/// events.
	/// </summary>
	void OnEnable(){
		GameEventManager.GameInit += InitializeGame;
		GameEventManager.GameStart += GameStarted;
		GameEventManager.PromtRevive += SetUPReviveMenu;
		GameEventManager.GameRevived += GameResumed;
		GameEventManager.GameOver += PlayerDied;
		GameEventManager.SuccessfulTileCollision += PointScored;
		GameEventManager.NoteCollection += NoteCollected;
		UniRate.Instance.OnPromptedForRating += OnPromptedForRating;
	}

	void OnDisable(){
		GameEventManager.GameInit -= InitializeGame;
		GameEventManager.GameStart -= GameStarted;
		GameEventManager.PromtRevive -= SetUPReviveMenu;
		GameEventManager.GameRevived -= GameResumed;
		GameEventManager.GameOver -= PlayerDied;
		GameEventManager.SuccessfulTileCollision -= PointScored;
		GameEventManager.NoteCollection -= NoteCollected;
		UniRate.Instance.OnPromptedForRating -= OnPromptedForRating;
	}

	/// <summary>
	/// Each prompt opens the rating panel on its first question, whatever step the previous prompt
	/// ended on.
	/// </summary>
	void OnPromptedForRating()
	{
		ratingMsg=1;
		msgOne.SetActive(true);
		msgTwo.SetActive(false);
		msgThree.SetActive(false);

		ratingPanel.SetActive(true);
	}

	/// <summary>
	/// ratingMsg steps through the panels: 1 is the first question, 2 comes after yes, 3 after no.
	/// A second no declines, and yes from 2 or 3 goes on to rate. Each prompt starts again at 1.
	/// </summary>
	public void RatingNo(){
		MainDriver.Instance.gameSound.PlayButtonSound();
		if(ratingMsg==1){
			msgOne.SetActive(false);
			msgTwo.SetActive(false);
			msgThree.SetActive(true);
			ratingMsg=3;
		}
		else if(ratingMsg==3){
			UniRate.Instance.SendMessage("UniRateUserDeclinedPrompt");
			ratingPanel.SetActive(false);
		}
		else if(ratingMsg==2){
			msgTwo.SetActive(false);
			msgThree.SetActive(true);
			ratingMsg=3;		
		}
	}
	
	public void RatingYES(){
		MainDriver.Instance.gameSound.PlayButtonSound();
		if(ratingMsg==1){
			msgOne.SetActive(false);
			msgTwo.SetActive(true);
			msgThree.SetActive(false);
			ratingMsg=2;
		}
		else if(ratingMsg==2){
			UniRate.Instance.SendMessage("UniRateUserWantToRate");
			ratingPanel.SetActive(false);
		}
		else if(ratingMsg==3){
			UniRate.Instance.SendMessage("UniRateUserWantToRate");
			ratingPanel.SetActive(false);		
		}
	}


	// Use this for initialization
	void Start () {
		Init();
		HZIncentivizedAd.SetDisplayListener (listener);
	}

	/// <summary>
	/// Resets the session for the song at GameData.currentSongIndex. That index is 1-based, hence
	/// the -1 into the song arrays. The help menu and black box stay up until GameStart hides them.
	/// </summary>
	void Init(){
		ratingPanel.gameObject.SetActive(false);
		HZIncentivizedAd.Fetch ();
		if(!tilesManager.activeSelf){
			tilesManager.SetActive(true);
		}

		particleEffect.SetActive(false);
		hideRevivePanel=false;

		notesToBeCompletedInLevel = Reader.Instance.allSongsSequences[GameData.currentSongIndex-1].Length;

		// Integer division: 100 notes give 33 for one diamond and 66 for two, and with fewer than
		// 3 notes the first threshold is 0.
		cntForOneDiamond = notesToBeCompletedInLevel/3;
		cntForTwoDiamond = (2 * notesToBeCompletedInLevel)/3;

		notesCountAvailable = PlayerPrefs.GetInt ("NotesCnt", 0);
		notesCount.text = notesCountAvailable.ToString ();
		// Lifetime note total from earlier games; PlayerDied writes it back.
		notesCollectedInGame = PlayerPrefs.GetInt ("GameNotes", 0);
		score = 0;
		gameScore.text = string.Empty + score;

		helpMenu.SetActive (true);
		blackBox.SetActive(true);
		gameOverMenu.SetActive (false);
		hudMenu.SetActive (false);

		nextBtn.SetActive (false);
		retryBtn.SetActive (false);

		oneDmndMsg.SetActive (false);
		twoDmndMsg.SetActive (false);
		threeDmndMsg.SetActive (false);
		infiniteMsg.SetActive (false);
		newLevelReward.SetActive (false);
		revivePanel.SetActive(false);

	}

	/// <summary>
	/// Shown half a second after death. PlayerDied has already incremented gameCount, so the
	/// interstitial runs on games 3, 6, 9 and so on.
	/// </summary>
	IEnumerator ShowGameOver(){

		yield return new WaitForSeconds(0.5f);

		if(tilesManager.activeSelf){
			tilesManager.SetActive(false);
		}
		particleEffect.SetActive(true);
		helpMenu.SetActive(false);
	
		blackBox.SetActive(false);
		hudMenu.SetActive (false);
		gameOverMenu.SetActive (true);

		if (GameData.gameCount % 3 == 0) {
			HZInterstitialAd.Show ();		
		}

		UniRate.Instance.LogEvent (true);
	}

	/// <summary>
	/// Five-second revive countdown in which the fill image drains from 1 to 0 in steps of about
	/// one frame. The loop ends early when ReviveGame or CancelRevive sets hideRevivePanel. Only a
	/// timeout hides the panel and ends the game here, since those buttons do both themselves.
	/// </summary>
	IEnumerator ShowRevivePanel(){
		yield return new WaitForSeconds(0.0f);

		// Notes still needed for three diamonds: with 100 notes and a score of 40 it reads "60
		// MORE REQUIRED FOR".
		reviveInfo.text = (notesToBeCompletedInLevel-score) + " MORE REQUIRED FOR";
		revivePanel.SetActive(true);

		float waitTime=5.0f;
		float fillAmount = 1.0f;
		reviveFill.fillAmount = fillAmount;
		while(waitTime>=0.0f){
			if(hideRevivePanel){
				break;
			}
			yield return new WaitForSeconds(Time.deltaTime);
			waitTime-=Time.deltaTime;
			reviveFill.fillAmount = waitTime/5.0f;
		}

		if(!hideRevivePanel){
			revivePanel.SetActive(false);
			PlayerDied();
		}
	}

	/// <summary>
	/// 0 selects the notes info panel and any other value the diamond panel; CloseCollection uses
	/// the same mapping.
	/// </summary>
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

	/// <summary>
	/// The index is advanced and saved before GameInit so that Init reads the next song's sequence.
	/// </summary>
	public void NextLevel(){
		MainDriver.Instance.gameSound.PlayButtonSound();
		if(!tilesManager.activeSelf){
			tilesManager.SetActive(true);
		}
		GameData.currentSongIndex++;
		PlayerPrefs.SetInt ("SongId", GameData.currentSongIndex);
		GameEventManager.TriggerGameInit();
	}

	/// <summary>
	/// Replays the same song index, and Init resets score and thresholds.
	/// </summary>
	public void RetryLevel(){
		MainDriver.Instance.gameSound.PlayButtonSound();
		if(!tilesManager.activeSelf){
			tilesManager.SetActive(true);
		}
		particleEffect.SetActive(false);
		GameEventManager.TriggerGameInit();
	}

	public void Home(){
		MainDriver.Instance.gameSound.PlayButtonSound();
		Application.LoadLevel ("Home");
	}

	public void RateApp(){
		MainDriver.Instance.gameSound.PlayButtonSound();
		UniRate.Instance.RateIfNetworkAvailable ();
	}

	public void ShowLeaderBoard(){
		MainDriver.Instance.gameSound.PlayButtonSound();
		MainDriver.Instance.ShowLeaderBoard();
	}

	public void ShowAchievement(){
		MainDriver.Instance.gameSound.PlayButtonSound();
		MainDriver.Instance.ShowAcheivementsUI();
	}

	public void FreeGiftGO(){
		MainDriver.Instance.gameSound.PlayButtonSound();
		GameObject go = Instantiate(Resources.Load("Prefabs/FreeGift")) as GameObject;
		if(go!=null){
			Debug.Log("Free gift is not null - "+go.transform.position);
		}
		GameEventManager.TriggerFreeGiftGO();
	}

	/// <summary>
	/// The flag is set first, so the countdown stops at its next check instead of calling
	/// PlayerDied on timeout. When a video is shown, the listener later triggers GameRevived or
	/// GameOver, depending on whether the video was watched fully.
	/// </summary>
	public void ReviveGame(){
		MainDriver.Instance.gameSound.PlayButtonSound();
		hideRevivePanel=true;
		StopCoroutine(ShowRevivePanel());

		revivePanel.SetActive(false);
		// If no video is ready, the game ends as it does on cancel.
		if(HZIncentivizedAd.IsAvailable()){
			GameData.isForRevive = true;
			HZIncentivizedAd.Show();
		}
		else{
			PlayerDied();
		}
	}

	/// <summary>
	/// Same flag handling as ReviveGame, but the game ends at once.
	/// </summary>
	public void CancelRevive(){
		MainDriver.Instance.gameSound.PlayButtonSound();
		hideRevivePanel=true;
		StopCoroutine(ShowRevivePanel());
		revivePanel.SetActive(false);
		PlayerDied();
	}

	public void ShareScore(){
		MainDriver.Instance.gameSound.PlayButtonSound();
		MainDriver.Instance.ShareUniversal(score);
	}

	/// <summary>
	/// Event handling
	/// </summary>
	void InitializeGame(){
		Init();
	}

	/// <summary>
	/// isLeft is not used here; starting play only swaps the help overlay for the HUD.
	/// </summary>
	void GameStarted(bool isLeft){
		helpMenu.SetActive(false);
		blackBox.SetActive(false);
		hudMenu.SetActive(true);
	}

	/// <summary>
	/// Raised when a revive is offered; the countdown then decides between revive and game over.
	/// </summary>
	void SetUPReviveMenu(){
		StartCoroutine(ShowRevivePanel());
	}

	void GameResumed(){
		revivePanel.SetActive(false);
	}

	/// <summary>
	/// Thresholds are matched with ==, so each reward message appears once, when the score reaches
	/// it exactly. If two thresholds are equal, the else-if order picks the lower message.
	/// </summary>
	void PointScored(){
		score++;
		gameScore.text = string.Empty + score;
		if (score == cntForOneDiamond) {
			StartCoroutine(ShowReward(oneDmndMsg));
		
		} else if (score == cntForTwoDiamond) {
			StartCoroutine(ShowReward(twoDmndMsg));
		} else if (score == notesToBeCompletedInLevel) {
			StartCoroutine(ShowReward(threeDmndMsg));
		}
	}

	/// <summary>
	/// Hides the score for two seconds while the message shows. The three-diamond message is
	/// followed by infiniteMsg for two more seconds before the score returns.
	/// </summary>
	IEnumerator ShowReward(GameObject go){
		gameScore.gameObject.SetActive(false);
		go.SetActive(true);
		yield return new WaitForSeconds(2.0f);

		if(go != threeDmndMsg){
			gameScore.gameObject.SetActive(true);
			go.SetActive(false);
		}
		else{
			go.SetActive(false);
			infiniteMsg.SetActive(true);
			yield return new WaitForSeconds(2.0f);
			gameScore.gameObject.SetActive(true);
			infiniteMsg.SetActive(false);
		}
	}

	void NoteCollected(){
		notesCountAvailable++;
		notesCollectedInGame++;
		notesCount.text = notesCountAvailable.ToString();
	}

	/// <summary>
	/// Ends the session. It counts the game, grades diamonds and banks only gains over the song's
	/// best, then handles achievements, level-up, buttons and best score. It saves progress and
	/// finally starts the delayed game-over screen. It is reached from a GameOver event, a revive
	/// timeout, a cancel, or a revive with no video available.
	/// </summary>
	void PlayerDied(){
		GameData.gameCount++;
		songName.text = Reader.Instance.SongsDataList [GameData.currentSongIndex-1].name;
		string earnedKey = Utility.KeyForEarnedDiamondsOnSong (GameData.currentSongIndex);
		int prevEarned = PlayerPrefs.GetInt (earnedKey, 0);
		int diamondEarnedCount = 0;
		// Grading uses >=: with thresholds 33, 66 and 100, a score of 70 earns 2 diamonds and a
		// score of 20 earns 0.
		if (score >= notesToBeCompletedInLevel) {
			diamondEarnedCount = 3;
		} else if (score >= cntForTwoDiamond) {
			diamondEarnedCount = 2;
		} else if (score >= cntForOneDiamond) {
			diamondEarnedCount = 1;
		}
		//Update diamonds count if updated
		int totalDiamondsEarnedInSongs = PlayerPrefs.GetInt ("SongsDmnd", 0);
		int totalDiamondsEarned = PlayerPrefs.GetInt ("DmndCnt", 0);
		
		// Only the gain over this song's earlier best is added. For example, a best of 1 and a run
		// of 3 adds 2 to both totals and stores 3, while a worse run changes nothing. DmndCnt is
		// also raised by LevelReward, whereas SongsDmnd counts only song diamonds and drives
		// achievements and levels.
		if (diamondEarnedCount > prevEarned) {		
			totalDiamondsEarned = totalDiamondsEarned + (diamondEarnedCount - prevEarned);
			totalDiamondsEarnedInSongs = totalDiamondsEarnedInSongs + (diamondEarnedCount - prevEarned);

			//save entries

			PlayerPrefs.SetInt ("DmndCnt", totalDiamondsEarned);
			PlayerPrefs.SetInt ("SongsDmnd", totalDiamondsEarnedInSongs);
			PlayerPrefs.SetInt(earnedKey,diamondEarnedCount);
		}

		//achievements based on earned diamonds
		if (!MainDriver.Instance.questChecker.ACHIV_DIAMOND_200 && totalDiamondsEarnedInSongs >= 200) {
			PlayerPrefs.SetBool("ACHIEVEMENT_ID_DIAMOND_200",true);
			MainDriver.Instance.questChecker.UpdateQuestStatus();
			MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_DIAMOND_200");
		} else if (!MainDriver.Instance.questChecker.ACHIV_DIAMOND_100 && totalDiamondsEarnedInSongs >= 100) {
			PlayerPrefs.SetBool("ACHIEVEMENT_ID_DIAMOND_100",true);
			MainDriver.Instance.questChecker.UpdateQuestStatus();
			MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_DIAMOND_100");
		} else if (!MainDriver.Instance.questChecker.ACHIV_DIAMOND_50 && totalDiamondsEarnedInSongs >= 50) {
			PlayerPrefs.SetBool("ACHIEVEMENT_ID_DIAMOND_50",true);
			MainDriver.Instance.questChecker.UpdateQuestStatus();
			MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_DIAMOND_50");
		} else if (!MainDriver.Instance.questChecker.ACHIV_DIAMOND_25 && totalDiamondsEarnedInSongs >= 25) {
			PlayerPrefs.SetBool("ACHIEVEMENT_ID_DIAMOND_25",true);
			MainDriver.Instance.questChecker.UpdateQuestStatus();
			MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_DIAMOND_25");
		} else if (!MainDriver.Instance.questChecker.ACHIV_DIAMOND_10 && totalDiamondsEarnedInSongs >= 10) {
			PlayerPrefs.SetBool("ACHIEVEMENT_ID_DIAMOND_10",true);
			MainDriver.Instance.questChecker.UpdateQuestStatus();
			MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_DIAMOND_10");
		}


		//Check the level count based on the diamond count
		
		if (totalDiamondsEarnedInSongs / Constants.DIAMONDS_PER_LEVEL >= GameData.gameLevel) {
			if (GameData.gameLevel < Constants.TOTAL_LEVELS) {
				// Unlocks three songs per level: at level 2 the loop clears the locks of songs 7,
				// 8 and 9.
				for (int i = GameData.gameLevel*3+1; i <=( GameData.gameLevel*3+3); i++) {
					string songKey = Utility.KeyForSongLock(i);
					PlayerPrefs.SetBool (songKey, false);
				}
				GameData.gameLevel++;
				PlayerPrefs.SetInt ("GameLevel", GameData.gameLevel);
				newLevelReward.SetActive (true);
				// The celebration object is destroyed after four seconds.
				GameObject firework = Instantiate(celebrationGO);
				Destroy(firework,4.0f);

				if(!MainDriver.Instance.questChecker.ACHIV_CLEAR_LEVEL_20 && GameData.gameLevel > 20) {
					PlayerPrefs.SetBool("ACHIEVEMENT_ID_CLEAR_LEVEL_20",true);
					MainDriver.Instance.questChecker.UpdateQuestStatus();
					MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_CLEAR_LEVEL_20");
				} else if (!MainDriver.Instance.questChecker.ACHIV_CLEAR_LEVEL_15 && GameData.gameLevel > 15) {
					PlayerPrefs.SetBool("ACHIEVEMENT_ID_CLEAR_LEVEL_15",true);
					MainDriver.Instance.questChecker.UpdateQuestStatus();
					MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_CLEAR_LEVEL_15");
				} else if (!MainDriver.Instance.questChecker.ACHIV_CLEAR_LEVEL_10 && GameData.gameLevel > 10) {
					PlayerPrefs.SetBool("ACHIEVEMENT_ID_CLEAR_LEVEL_10",true);
					MainDriver.Instance.questChecker.UpdateQuestStatus();
					MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_CLEAR_LEVEL_10");
				} else if (!MainDriver.Instance.questChecker.ACHIV_CLEAR_LEVEL_5 && GameData.gameLevel > 5) {
					PlayerPrefs.SetBool("ACHIEVEMENT_ID_CLEAR_LEVEL_5",true);
					MainDriver.Instance.questChecker.UpdateQuestStatus();
					MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_CLEAR_LEVEL_5");
				}

			}
			else if(GameData.gameLevel == Constants.TOTAL_LEVELS)
			{
				GameData.gameLevel ++;
				if(!MainDriver.Instance.questChecker.ACHIV_CLEAR_LEVEL_25 && GameData.gameLevel > Constants.TOTAL_LEVELS) {
					PlayerPrefs.SetBool("ACHIEVEMENT_ID_CLEAR_LEVEL_25",true);
					MainDriver.Instance.questChecker.UpdateQuestStatus();
					MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_CLEAR_LEVEL_25");
				}
			}
		}

	

		// Colours the first diamondEarnedCount icons as earned and the rest grey.
		for(int i=0;i<diamondArray.Length;i++){
			if(i<diamondEarnedCount){
				diamondArray[i].color = GameData.dianomdColor;
			}
			else{
				diamondArray[i].color = GameData.greyDmndGameOver;
			}
		}

		// Next is offered only when a song follows, the run earned three diamonds with
		// GameData.isLevelComplted set, and the next song is unlocked. Songs before UNLOCKED_SONGS
		// count as unlocked whatever is stored; otherwise Retry is shown.
		if (GameData.currentSongIndex < Constants.TOTAL_SONGS) {
			if(diamondEarnedCount == 3 && GameData.isLevelComplted){
				string songKey = Utility.KeyForSongLock(GameData.currentSongIndex+1);
				// A missing lock key counts as locked.
				bool isNextLocked = PlayerPrefs.GetBool(songKey, true);
				if(GameData.currentSongIndex < Constants.UNLOCKED_SONGS) {
					isNextLocked = false;
				}
				if(!isNextLocked){
					nextBtn.SetActive(true);
					retryBtn.SetActive(false);
				}
				else{
					nextBtn.SetActive(false);
					retryBtn.SetActive(true);
				}

			}
			else{
				nextBtn.SetActive(false);
				retryBtn.SetActive(true);
			}
		}
		else{
			nextBtn.SetActive(false);
			retryBtn.SetActive(true);
		}

		MainDriver.Instance.PostScoreToLeaderBoard (score);
		finalScore.text = score.ToString ();
		int bestScoreEarned = PlayerPrefs.GetInt ("Best", 0);
		
		if(score > bestScoreEarned){
			bestScoreEarned = score;
			PlayerPrefs.SetInt ("Best", bestScoreEarned);
		}

		bestScore.text = "BEST "+bestScoreEarned;
		PlayerPrefs.SetInt ("SongId", GameData.currentSongIndex);
		PlayerPrefs.SetInt ("GameNotes", notesCollectedInGame);

		PlayerPrefs.SetInt ("NotesCnt", notesCountAvailable);
		PlayerPrefs.SetInt ("GamesCnt", GameData.gameCount);
		// Flush writes the saved values to storage; the note achievements below are set after it.
		PlayerPrefs.Flush ();


		//Achievements based on Notes collections
		if (!MainDriver.Instance.questChecker.ACHIV_COLLECT_NOTES_500 && notesCollectedInGame >= 500) {
			PlayerPrefs.SetBool("ACHIEVEMENT_ID_COLLECT_NOTES_500",true);
			MainDriver.Instance.questChecker.UpdateQuestStatus();
			MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_COLLECT_NOTES_500");
		} else if (!MainDriver.Instance.questChecker.ACHIV_COLLECT_NOTES_200 && notesCollectedInGame >= 200) {
			PlayerPrefs.SetBool("ACHIEVEMENT_ID_COLLECT_NOTES_200",true);
			MainDriver.Instance.questChecker.UpdateQuestStatus();
			MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_COLLECT_NOTES_200");
		} else if (!MainDriver.Instance.questChecker.ACHIV_COLLECT_NOTES_100 && notesCollectedInGame >= 100) {
			PlayerPrefs.SetBool("ACHIEVEMENT_ID_COLLECT_NOTES_100",true);
			MainDriver.Instance.questChecker.UpdateQuestStatus();
			MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_COLLECT_NOTES_100");
		} else if (!MainDriver.Instance.questChecker.ACHIV_COLLECT_NOTES_60 && notesCollectedInGame >= 60) {
			PlayerPrefs.SetBool("ACHIEVEMENT_ID_COLLECT_NOTES_60",true);
			MainDriver.Instance.questChecker.UpdateQuestStatus();
			MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_COLLECT_NOTES_60");
		} else if (!MainDriver.Instance.questChecker.ACHIV_COLLECT_NOTES_20 && notesCollectedInGame >= 20) {
			PlayerPrefs.SetBool("ACHIEVEMENT_ID_COLLECT_NOTES_20",true);
			MainDriver.Instance.questChecker.UpdateQuestStatus();
			MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_COLLECT_NOTES_20");
		}

		StartCoroutine(ShowGameOver());
	}

}
