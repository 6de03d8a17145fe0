/*
 * Holds game-wide state in static fields that any script can read or set without an instance, plus
 * shared interface colours.
 */
using UnityEngine;

public class GameData : MonoBehaviour {

	public static bool isTutorial;
    public static bool isSound;
    public static bool isLevelComplted;
    public static bool isForGift;
    public static bool isForRevive;
    public static int currentSongIndex;
    public static int gameLevel;
    public static int gameCount;

    /// <summary>
    /// Unity colours take channels from 0 to 1, so each 0–255 value is divided by 255.
    /// dialogBGColor is black at 120/255, about 0.47 opacity, and clearColor is fully transparent.
    /// </summary>
    public static Color dianomdColor = new Color(255f / 255f, 175f / 255f, 0f / 255f);
    public static Color greyDmndGameOver = new Color(75f / 255f, 121f / 255f, 172f / 255f);
    public static Color greyDmndListColor = new Color(163f / 255f, 163f / 255f, 163f / 255f);
    public static Color lockedColor = new Color(229f / 255f, 229f / 255f, 229f / 255f);
    public static Color unlockedColor = new Color(255f / 255f, 255f / 255f, 255f / 255f);
    public static Color clearColor = new Color(0f / 255f, 0f / 255f, 0f / 255f, 0f / 255f);
    public static Color dialogBGColor = new Color(0f / 255f, 0f / 255f, 0f / 255f, 120f / 255f);
}
