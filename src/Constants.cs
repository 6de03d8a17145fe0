/*
 * Collects compile-time values that other code reads as Constants.NAME: small integers, tag
 * strings, key strings and service identifiers. It holds no state and has no methods, so nothing
 * here depends on call order.
 */
using UnityEngine;

/// <summary>
/// Every member is const, so C# copies each value into the code that uses it at compile time; a
/// changed value takes effect only in code that is rebuilt against it.
/// </summary>
public class Constants {

	public const int H4	= 4;
	public const int H8	= 8;

	public const int D1	= 1;
	public const int D3	= 3;
	public const int D7	= 7;
	public const int D14 = 14;
	public const int D30	= 30;

	/// <summary>
	/// Constant names and their string values differ, for example TAG_GAME_OVER holds "Ground" and
	/// TAG_PLATFORM holds "Tile", so search by value as well as by name.
	/// </summary>
	public const string TAG_PLATFORM = "Tile";
	public const string TAG_PLAYER = "Player";
	public const string TAG_WALLS = "Walls";
	public const string TAG_GAME_OVER = "Ground";
	public const string TAG_HIDE = "Hide";
	public const string TAG_SAFETY = "Safe";
	public const string TAG_NOTES = "Notes";
	
	public const int UNLOCKED_SONGS = 3;

	/// <summary>
	/// These counts are separate literals: 6 × 25 gives 150 diamonds across all levels, but nothing
	/// recomputes TOTAL_SONGS (75) or any other value if TOTAL_LEVELS changes.
	/// </summary>
	public const int DIAMONDS_PER_LEVEL = 6;
	public const int TOTAL_LEVELS = 25;
	public const int TOTAL_SONGS = 75;

	public const int FREE_GIFT_MUSIC_NOTES = 2;
	/// <summary>
	/// Unlike the int settings around it, this is a float (10f), so arithmetic with it gives float
	/// results.
	/// </summary>
	public const float GIFT_TIME_MINUTES = 10f;

	/// <summary>
	/// Renaming a constant is harmless, but changing its string value (KEY_CURRENT_MUSIC_NOTE is
	/// "NotesCnt") stops it matching anything looked up under the old string.
	/// </summary>
	public const string KEY_TUTORIAL = "Tutorial";
	public const string KEY_GAMES_COUNT = "GamesCnt";
	public const string KEY_NO_PURCHASED_SONGS = "BuySong";
	public const string KEY_SOUNDS = "Sounds";
	public const string KEY_CURRENT_SONG = "SongId";
	public const string KEY_CURRENT_LEVEL = "GameLevel";
	public const string KEY_CURRENT_MUSIC_NOTE = "NotesCnt";
	public const string KEY_COLLECTED_MUSIC_NOTE = "GameNotes";
	public const string KEY_CURRENT_DIAMOND = "DmndCnt";
	public const string KEY_SONGS_DIAMOND = "SongsDmnd";
	public const string KEY_BEST_SCORE = "Best";
	public const string KEY_LAST_GIFT_TIME = "GiftTime";

	// Game Play Service Ids
	// Leader board
	public const string LEADER_BOARD_ID										= "LEADERBOARD_ID_PLACEHOLDER";

	// Quests
	// Diamond Counts
	public const string QUEST_DIAMOND_10									= "QUEST_DIAMOND_10_ID_PLACEHOLDER";
	/// <summary>
	/// The thresholds in these names exist only as text; nothing here links a quest string to a
	/// numeric count.
	/// </summary>
	public const string QUEST_DIAMOND_25									= "QUEST_DIAMOND_25_ID_PLACEHOLDER";
	public const string QUEST_DIAMOND_50									= "QUEST_DIAMOND_50_ID_PLACEHOLDER";
	public const string QUEST_DIAMOND_100									= "QUEST_DIAMOND_100_ID_PLACEHOLDER";
	public const string QUEST_DIAMOND_200									= "QUEST_DIAMOND_200_ID_PLACEHOLDER";
	
	// Levels Cleared
	public const string QUEST_CLEAR_LEVEL_5									= "QUEST_CLEAR_LEVEL_5_ID_PLACEHOLDER";
	public const string QUEST_CLEAR_LEVEL_10								= "QUEST_CLEAR_LEVEL_10_ID_PLACEHOLDER";
	public const string QUEST_CLEAR_LEVEL_15								= "QUEST_CLEAR_LEVEL_15_ID_PLACEHOLDER";
	public const string QUEST_CLEAR_LEVEL_20								= "QUEST_CLEAR_LEVEL_20_ID_PLACEHOLDER";
	public const string QUEST_CLEAR_LEVEL_25								= "QUEST_CLEAR_LEVEL_25_ID_PLACEHOLDER";

	// Music Notes
	public const string QUEST_COLLECT_NOTES_20								= "QUEST_COLLECT_NOTES_20_ID_PLACEHOLDER";
	public const string QUEST_COLLECT_NOTES_60								= "QUEST_COLLECT_NOTES_60_ID_PLACEHOLDER";
	public const string QUEST_COLLECT_NOTES_100								= "QUEST_COLLECT_NOTES_100_ID_PLACEHOLDER";
	public const string QUEST_COLLECT_NOTES_200								= "QUEST_COLLECT_NOTES_200_ID_PLACEHOLDER";
	public const string QUEST_COLLECT_NOTES_500								= "QUEST_COLLECT_NOTES_500_ID_PLACEHOLDER";

	// Purchase Songs
	public const string QUEST_PURCHASE_SONGS_1								= "QUEST_PURCHASE_SONGS_1_ID_PLACEHOLDER";
	public const string QUEST_PURCHASE_SONGS_3								= "QUEST_PURCHASE_SONGS_3_ID_PLACEHOLDER";

	// Share Scores
	public const string QUEST_SHARE_SCORE									= "QUEST_SHARE_SCORE_ID_PLACEHOLDER";
}
