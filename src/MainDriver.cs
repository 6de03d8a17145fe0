/*
 * Keeps a single driver alive across scene loads and reaches the game services for the screens.
 * The first copy to wake becomes Instance and survives later loads; any later copy destroys
 * itself. Start copies the saved settings into GameData, asks the social service to sign in, and
 * opens Home without waiting for the answer. A successful sign-in refreshes and posts the quest
 * progress. The other methods are entry points that the screens call.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// Lives in the first scene and is kept across scenes. It loads the saved settings into GameData,
/// signs in to the game services and opens Home; the screens reach the services through it.
/// </summary>
public class MainDriver : MonoBehaviour {

	public static MainDriver Instance;

	[HideInInspector]
	public GameSounds gameSound;
	[HideInInspector]
	public QuestCheck questChecker;

	/// <summary>
	/// Saved keys of the achievements and the game-service ids they are posted under.
	/// </summary>
	static readonly Dictionary<string, string> achievementIds = new Dictionary<string, string> {
		{ "ACHIEVEMENT_ID_DIAMOND_10", Constants.QUEST_DIAMOND_10 },
		{ "ACHIEVEMENT_ID_DIAMOND_25", Constants.QUEST_DIAMOND_25 },
		{ "ACHIEVEMENT_ID_DIAMOND_50", Constants.QUEST_DIAMOND_50 },
		{ "ACHIEVEMENT_ID_DIAMOND_100", Constants.QUEST_DIAMOND_100 },
		{ "ACHIEVEMENT_ID_DIAMOND_200", Constants.QUEST_DIAMOND_200 },
		{ "ACHIEVEMENT_ID_CLEAR_LEVEL_5", Constants.QUEST_CLEAR_LEVEL_5 },
		{ "ACHIEVEMENT_ID_CLEAR_LEVEL_10", Constants.QUEST_CLEAR_LEVEL_10 },
		{ "ACHIEVEMENT_ID_CLEAR_LEVEL_15", Constants.QUEST_CLEAR_LEVEL_15 },
		{ "ACHIEVEMENT_ID_CLEAR_LEVEL_20", Constants.QUEST_CLEAR_LEVEL_20 },
		{ "ACHIEVEMENT_ID_CLEAR_LEVEL_25", Constants.QUEST_CLEAR_LEVEL_25 },
		{ "ACHIEVEMENT_ID_COLLECT_NOTES_20", Constants.QUEST_COLLECT_NOTES_20 },
		{ "ACHIEVEMENT_ID_COLLECT_NOTES_60", Constants.QUEST_COLLECT_NOTES_60 },
		{ "ACHIEVEMENT_ID_COLLECT_NOTES_100", Constants.QUEST_COLLECT_NOTES_100 },
		{ "ACHIEVEMENT_ID_COLLECT_NOTES_200", Constants.QUEST_COLLECT_NOTES_200 },
		{ "ACHIEVEMENT_ID_COLLECT_NOTES_500", Constants.QUEST_COLLECT_NOTES_500 },
		{ "ACHIEVEMENT_ID_PURCHASE_SONGS_1", Constants.QUEST_PURCHASE_SONGS_1 },
		{ "ACHIEVEMENT_ID_PURCHASE_SONGS_3", Constants.QUEST_PURCHASE_SONGS_3 },
		{ "ACHIEVEMENT_ID_SHARE_SCORE", Constants.QUEST_SHARE_SCORE }
	};

	/// <summary>
	/// Read from the saved prefs on each access, with 0 for a player with no saved count.
	/// </summary>
	public int currentDiamondCnt {
		get { return PlayerPrefs.GetInt(Constants.KEY_CURRENT_DIAMOND, 0); }
	}

	void Awake () {
		// The first awake copy wins, and any later one destroys its own object.
		if(Instance != null && Instance != this){
			Destroy(gameObject);
			return;
		}
		Instance = this;
		// Engine.Load skips kept objects, so the driver and its sound and quest components survive
		// every scene change.
		DontDestroyOnLoad(gameObject);
		// Both components sit on the same object as the driver, where the Main scene adds them.
		gameSound = GetComponent<GameSounds>();
		questChecker = GetComponent<QuestCheck>();
	}

	void Start () {
		// Level L opens the songs up to 3L, so a new player starts at level 1 with songs 1 to 3.
		GameData.isSound = PlayerPrefs.GetBool(Constants.KEY_SOUNDS, true);
		GameData.gameLevel = PlayerPrefs.GetInt(Constants.KEY_CURRENT_LEVEL, 1);
		GameData.gameCount = PlayerPrefs.GetInt(Constants.KEY_GAMES_COUNT, 0);
		// The tutorial flag defaults to true, so a player with no saved value gets the tutorial.
		GameData.isTutorial = PlayerPrefs.GetBool(Constants.KEY_TUTORIAL, true);

		// The callback may come later. Quests are refreshed and posted only when sign-in succeeds,
		// while Home loads either way on the next line.
		Social.localUser.Authenticate(success => {
			if(success){
				questChecker.UpdateQuestStatus();
				questChecker.PostAchievements();
			}
		});
		Application.LoadLevel("Home");
	}

	public void PostAchievement(string key){
		// The key must be one of the table's keys, or the lookup throws; 100 reports the
		// achievement as fully complete.
		Social.ReportProgress(achievementIds[key], 100.0, success => {});
	}

	public void PostScoreToLeaderBoard(int score){
		Social.ReportScore(score, Constants.LEADER_BOARD_ID, success => {});
	}

	public void ShowLeaderBoard(){
		Social.ShowLeaderboardUI();
	}

	public void ShowAcheivementsUI(){
		Social.ShowAchievementsUI();
	}

	public void ShareUniversal(int score){
		string text = "I scored " + score + "! Can you beat me?";
		// Builds a mail link with the subject and body escaped for a URL.
		Application.OpenURL("mailto:?subject=" + WWW.EscapeURL("My score") + "&body=" + WWW.EscapeURL(text));
		// Only the first share records the flag, refreshes the quest status and posts the
		// achievement; later shares just open the mail link.
		if(!questChecker.ACHIV_SHARE_SCORE){
			PlayerPrefs.SetBool("ACHIEVEMENT_ID_SHARE_SCORE", true);
			questChecker.UpdateQuestStatus();
			PostAchievement("ACHIEVEMENT_ID_SHARE_SCORE");
		}
	}

	public void FacebookLogin(){
		// The event is raised only if the player is logged in once the callback runs.
		FB.LogInWithReadPermissions(new List<string> { "public_profile" }, success => {
			if(FB.IsLoggedIn){
				GameEventManager.TriggerFBLogin();
			}
		});
	}

	public void FacbookInviteFrnds(){
		FB.AppRequest("Come and play piano with me!", "Invite friends");
	}
}
