/*
 * Static publish-subscribe hub: scripts add handlers to its events, and other scripts call the
 * matching Trigger method, which runs every handler without the two sides knowing each other.
 * Handlers stay attached until removed, so subscribers unsubscribe, as CurrencyManager does in
 * OnDisable.
 */
using UnityEngine;

public static class GameEventManager
{
	public delegate void GameEvent();
    
    /// <summary>
    /// Used only by GameStart, whose handlers receive the isLeft flag passed to TriggerGameStart.
    /// </summary>
    public delegate void GameEventWithInfo(bool isLeft);

    public static event GameEvent GameInit;
    public static event GameEvent SuccessfulTileCollision;
    public static event GameEvent PromtRevive;
    public static event GameEvent GameRevived;
    public static event GameEvent GameOver;

    public static event GameEvent NoteCollection;
    public static event GameEvent DiamondCountChanged;
    public static event GameEvent FreeGiftGO;
    public static event GameEvent FBLogin;
    public static event GameEvent VideoGift;

    public static event GameEventWithInfo GameStart;

	public static void TriggerGameInit()
	{
		// Invoking an event with no handlers throws a NullReferenceException, so each Trigger
		// method checks for null first and does nothing when nobody listens.
		if(GameInit != null)
			GameInit ();
	}

	public static void TriggerGameStart(bool isLeft)
	{
		if(GameStart != null)
			GameStart (isLeft);
	}

    public static void TriggerGameOver()
    {
        if(GameOver != null)
            GameOver ();
    }

    public static void TriggerPromtRevive()
    {
        if (PromtRevive != null)
            PromtRevive ();
    }

    public static void TriggerGameRevived()
    {
        if (GameRevived != null)
            GameRevived();
    }

	public static void TriggerTileCollision()
	{
		if(SuccessfulTileCollision != null)
            SuccessfulTileCollision ();
	}

	public static void TriggerNoteCollection()
	{
		if(NoteCollection != null)
            NoteCollection ();
	}

    public static void TriggerDiamondChange()
    {
        if (DiamondCountChanged != null)
            DiamondCountChanged();
    }

    public static void TriggerFreeGiftGO()
    {
        if (FreeGiftGO != null)
            FreeGiftGO();
    }

    public static void TriggerFBLogin()
    {
        if (FBLogin != null)
            FBLogin();
    }

    public static void TriggerVideoGift()
    {
        if (VideoGift != null)
            VideoGift();
    }
}
