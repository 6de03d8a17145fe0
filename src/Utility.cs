using UnityEngine;

public static class Utility {

	/// <summary>
	/// Saved per song, so each song id has its own key: "SongLock7" is song 7's lock flag.
	/// </summary>
	public static string KeyForSongLock(int songId){
		return "SongLock" + songId;
	}

	public static string KeyForEarnedDiamondsOnSong(int songId){
		return "EarnedDmnd" + songId;
	}

	/// <summary>
	/// The main camera's visible width in world units: twice the orthographic size times the aspect.
	/// </summary>
	public static float GetWorldWidth(){
		Camera cam = Camera.main;
		return 2f * cam.orthographicSize * cam.aspect;
	}
}
