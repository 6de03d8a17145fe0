/*
 * Copies the stored state of eighteen achievements into public bool fields and can report the
 * earned ones. UpdateQuestStatus reads each flag from PreviewLabs.PlayerPrefs, defaulting to false
 * when unset, and Start calls it once. PostAchievements walks the same flags in the same order and
 * passes the key of each true flag to MainDriver.Instance.PostAchievement. The fields reflect
 * storage only as of the last UpdateQuestStatus call, so it must run again after new flags are
 * stored and before posting.
 */
using UnityEngine;

public class QuestCheck : MonoBehaviour {
	
	/// <summary>
	/// These five diamond flags are hidden from the Inspector but stay public so other scripts can
	/// read them. Each one is true only if UpdateQuestStatus found its stored key set.
	/// </summary>
	[HideInInspector]
    public bool ACHIV_DIAMOND_10;
    [HideInInspector]
    public bool ACHIV_DIAMOND_25;
    [HideInInspector]
    public bool ACHIV_DIAMOND_50;
    [HideInInspector]
    public bool ACHIV_DIAMOND_100;
    [HideInInspector]
    public bool ACHIV_DIAMOND_200;
    /// <summary>
    /// These five level-clear flags come from the CLEAR_LEVEL keys and follow the same
    /// load-then-post pattern.
    /// </summary>
    [HideInInspector]
    public bool ACHIV_CLEAR_LEVEL_5;
    [HideInInspector]
    public bool ACHIV_CLEAR_LEVEL_10;
    [HideInInspector]
    public bool ACHIV_CLEAR_LEVEL_15;
    [HideInInspector]
    public bool ACHIV_CLEAR_LEVEL_20;
    [HideInInspector]
    public bool ACHIV_CLEAR_LEVEL_25;
    /// <summary>
    /// These five note-collection flags come from the COLLECT_NOTES keys.
    /// </summary>
    [HideInInspector]
    public bool ACHIV_COLLECT_NOTES_20;
    [HideInInspector]
    public bool ACHIV_COLLECT_NOTES_60;
    [HideInInspector]
    public bool ACHIV_COLLECT_NOTES_100;
    [HideInInspector]
    public bool ACHIV_COLLECT_NOTES_200;
    [HideInInspector]
    public bool ACHIV_COLLECT_NOTES_500;
    /// <summary>
    /// These two song-purchase flags, and the share-score flag below them, complete the eighteen
    /// fields.
    /// </summary>
    [HideInInspector]
    public bool ACHIV_PURCHASE_SONGS_1;
    [HideInInspector]
    public bool ACHIV_PURCHASE_SONGS_3;
    [HideInInspector]
    public bool ACHIV_SHARE_SCORE;
  
    void Start(){
    	UpdateQuestStatus() ;
    }
    public void UpdateQuestStatus(){
    	// Each key is the field name with ACHIV replaced by ACHIEVEMENT_ID. A key that was never
    	// stored reads as false, so on a fresh install every flag starts off.
    	ACHIV_DIAMOND_10 = PreviewLabs.PlayerPrefs.GetBool("ACHIEVEMENT_ID_DIAMOND_10", false) ;
    	ACHIV_DIAMOND_25 = PreviewLabs.PlayerPrefs.GetBool("ACHIEVEMENT_ID_DIAMOND_25", false) ;
    	ACHIV_DIAMOND_50= PreviewLabs.PlayerPrefs.GetBool("ACHIEVEMENT_ID_DIAMOND_50", false) ;
    	ACHIV_DIAMOND_100= PreviewLabs.PlayerPrefs.GetBool("ACHIEVEMENT_ID_DIAMOND_100", false) ;
    	ACHIV_DIAMOND_200= PreviewLabs.PlayerPrefs.GetBool("ACHIEVEMENT_ID_DIAMOND_200", false) ;
    	ACHIV_CLEAR_LEVEL_5= PreviewLabs.PlayerPrefs.GetBool("ACHIEVEMENT_ID_CLEAR_LEVEL_5", false) ;
    	ACHIV_CLEAR_LEVEL_10= PreviewLabs.PlayerPrefs.GetBool("ACHIEVEMENT_ID_CLEAR_LEVEL_10", false) ;
    	ACHIV_CLEAR_LEVEL_15= PreviewLabs.PlayerPrefs.GetBool("ACHIEVEMENT_ID_CLEAR_LEVEL_15", false) ;
    	ACHIV_CLEAR_LEVEL_20= PreviewLabs.PlayerPrefs.GetBool("ACHIEVEMENT_ID_CLEAR_LEVEL_20", false) ;
    	ACHIV_CLEAR_LEVEL_25= PreviewLabs.PlayerPrefs.GetBool("ACHIEVEMENT_ID_CLEAR_LEVEL_25", false) ;
    	ACHIV_COLLECT_NOTES_20= PreviewLabs.PlayerPrefs.GetBool("ACHIEVEMENT_ID_COLLECT_NOTES_20", false) ;
    	ACHIV_COLLECT_NOTES_60= PreviewLabs.PlayerPrefs.GetBool("ACHIEVEMENT_ID_COLLECT_NOTES_60", false) ;
    	ACHIV_COLLECT_NOTES_100= PreviewLabs.PlayerPrefs.GetBool("ACHIEVEMENT_ID_COLLECT_NOTES_100", false) ;
    	ACHIV_COLLECT_NOTES_200= PreviewLabs.PlayerPrefs.GetBool("ACHIEVEMENT_ID_COLLECT_NOTES_200", false) ;
    	ACHIV_COLLECT_NOTES_500= PreviewLabs.PlayerPrefs.GetBool("ACHIEVEMENT_ID_COLLECT_NOTES_500", false) ;
    	ACHIV_PURCHASE_SONGS_1= PreviewLabs.PlayerPrefs.GetBool("ACHIEVEMENT_ID_PURCHASE_SONGS_1", false) ;
    	ACHIV_PURCHASE_SONGS_3= PreviewLabs.PlayerPrefs.GetBool("ACHIEVEMENT_ID_PURCHASE_SONGS_3", false) ;
    	ACHIV_SHARE_SCORE= PreviewLabs.PlayerPrefs.GetBool("ACHIEVEMENT_ID_SHARE_SCORE", false) ;
    	// Flush is called once, after all eighteen reads.
    	PreviewLabs.PlayerPrefs.Flush();

    }
    public void PostAchievements()
    {
    	
    	 // Every true flag is posted on each call, not just newly earned ones, so calling this
    	 // twice sends the same achievements again. These strings must match the keys read in
    	 // UpdateQuestStatus.
    	 if(ACHIV_DIAMOND_10 ) MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_DIAMOND_10");
    	 if(ACHIV_DIAMOND_25) MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_DIAMOND_25");
    	 if(ACHIV_DIAMOND_50 ) MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_DIAMOND_50") ;
    	 if(ACHIV_DIAMOND_100) MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_DIAMOND_100");
    	 if(ACHIV_DIAMOND_200) MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_DIAMOND_200");
    	 if(ACHIV_CLEAR_LEVEL_5 ) MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_CLEAR_LEVEL_5");
    	 if(ACHIV_CLEAR_LEVEL_10) MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_CLEAR_LEVEL_10");
    	 if(ACHIV_CLEAR_LEVEL_15){ MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_CLEAR_LEVEL_15");}
    	 if(ACHIV_CLEAR_LEVEL_20) MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_CLEAR_LEVEL_20");
    	 if(ACHIV_CLEAR_LEVEL_25) MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_CLEAR_LEVEL_25");
    	 if(ACHIV_COLLECT_NOTES_20 ) MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_COLLECT_NOTES_20");
    	 if(ACHIV_COLLECT_NOTES_60){MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_COLLECT_NOTES_60");}
    	 if(ACHIV_COLLECT_NOTES_100) MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_COLLECT_NOTES_100");
    	 if(ACHIV_COLLECT_NOTES_200) MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_COLLECT_NOTES_200");
    	 if(ACHIV_COLLECT_NOTES_500 ) MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_COLLECT_NOTES_500");
    	 if(ACHIV_PURCHASE_SONGS_1) MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_PURCHASE_SONGS_1");
    	 if(ACHIV_PURCHASE_SONGS_3) MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_PURCHASE_SONGS_3");
    	 if(ACHIV_SHARE_SCORE ) MainDriver.Instance.PostAchievement("ACHIEVEMENT_ID_SHARE_SCORE");
     
    }
}
