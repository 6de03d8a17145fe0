/*
 * Drives each Play-screen action end to end through a GameRun harness and checks the results it
 * leaves in three places: UI text read with Show, lines in the run's Output log, and saved values
 * in PreviewLabs.PlayerPrefs. Every test opens its own GameRun in a using block so that state does
 * not carry from one test into the next. Scripted "tap", "wait" and "press" commands move the game
 * forward. LevelUp builds the common starting state for the level-up and reward tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Prefs = PreviewLabs.PlayerPrefs;

/// <summary>The jobs of the Play screen, each started from scene 0.</summary>
public class PlayJobTests
{
	/// <summary>Level 1 with five song diamonds: one more diamond on song 1 levels up.</summary>
	static GameRun LevelUp()
	{
		// The setup puts 5 in both SongsDmnd and DmndCnt and sets the games count to 2. Losing at
		// one third of song 1 then earns one diamond, so both totals reach 6.
		var game = new GameRun(() =>
		{
			Prefs.SetInt("SongsDmnd", 5);
			Prefs.SetInt("DmndCnt", 5);
			Prefs.SetInt(Constants.KEY_GAMES_COUNT, 2);
		});
		game.PlaySong(1);
		game.Lose(GameRun.SongLength(1) / 3);
		return game;
	}

	[Fact]
	public void EachBounceOnARaisedTilePlaysTheNextNoteAndScores()
	{
		using (var game = new GameRun())
		{
			game.PlaySong(1);
			game.Do("tap 100 300");
			Assert.DoesNotContain("TOUCH TO START", game.Show());
			game.Bounce(1);
			game.Do("wait 0.6");
			// After the first bounce and 0.6 s, exactly one tile is sunk, and its index is at
			// least 4.
			Assert.Single(PianoTilesManager.downTiles);
			Assert.True(PianoTilesManager.downTiles[0] >= 4);
			int third = GameRun.SongLength(1) / 3;
			// With the earlier single bounce, this brings the total to third bounces. The logged
			// notes must then match the first third of song 1's sequence, which is index 0, in
			// order, and the score must equal the bounce count.
			game.Bounce(third - 1);
			var song = Reader.Instance.allSongsSequences[0].Take(third).Select(n => "[sound] note" + n);
			Assert.Equal(song, game.Output.Where(l => l.StartsWith("[sound] note")));
			var manager = GameRun.Find<GameManager>();
			Assert.Equal(third.ToString(), manager.gameScore.text);
			Assert.Contains("oneDmndMsg: 1 DIAMOND", game.Show());
			Assert.Equal("1", manager.notesCount.text);
			game.Do("wait 2.1");
			// The diamond message is gone 2.1 s after it appeared.
			Assert.DoesNotContain("1 DIAMOND", game.Show());
		}
	}

	[Fact]
	public void FallingThroughASunkTileOffersARevive()
	{
		using (var game = new GameRun())
		{
			game.PlaySong(1);
			game.Do("tap 100 300");
			game.FallThrough();
			int score = int.Parse(GameRun.Find<GameManager>().gameScore.text);
			// The panel gives the notes still needed, which is the song length minus the score.
			// For example, a length of 90 and a score of 7 shows 83.
			Assert.Contains("reviveInfo: " + (GameRun.SongLength(1) - score) + " MORE REQUIRED FOR", game.Show("revivePanel"));
			game.Do("press GameManager ReviveGame", "wait 0.1");
			// Reviving plays a rewarded video, closes the panel and raises every sunk tile.
			Assert.True(game.Printed("[ad] rewarded video"));
			Assert.Null(GameRun.Active("revivePanel"));
			Assert.Empty(PianoTilesManager.downTiles);
			game.Bounce(2);
			game.FallThrough();
			// A second fall in the same game offers no revive and reaches game over within 0.6 s.
			Assert.Null(GameRun.Active("revivePanel"));
			game.Do("wait 0.6");
			Assert.NotNull(GameRun.Active("gameOverMenu"));
		}
	}

	[Fact]
	public void GameOverSavesTheScoreDiamondsAndLevel()
	{
		using (var game = LevelUp())
		{
			var manager = GameRun.Find<GameManager>();
			int score = int.Parse(manager.finalScore.text);
			// One diamond means the score falls in [third, 2*third). For a length of 90 that is 30
			// to 59.
			Assert.True(score >= GameRun.SongLength(1) / 3 && score < 2 * GameRun.SongLength(1) / 3);
			Assert.Equal("BEST " + score, manager.bestScore.text);
			Assert.Equal(6, Prefs.GetInt("DmndCnt", 0));
			Assert.Equal(6, Prefs.GetInt("SongsDmnd", 0));
			Assert.Equal(1, Prefs.GetInt(Utility.KeyForEarnedDiamondsOnSong(1), 0));
			// Only the first of the three diamond images is coloured; the other two stay grey.
			Assert.Equal(new[] { GameData.dianomdColor, GameData.greyDmndGameOver, GameData.greyDmndGameOver }, manager.diamondArray.Select(i => i.color));
			Assert.Equal(2, Prefs.GetInt(Constants.KEY_CURRENT_LEVEL, 0));
			// Level 2 opens songs 4 to 6 but not song 7. The default of true makes a missing key
			// read as locked.
			Assert.All(new[] { 4, 5, 6 }, song => Assert.False(Prefs.GetBool(Utility.KeyForSongLock(song), true)));
			Assert.True(Prefs.GetBool(Utility.KeyForSongLock(7), true));
			string shown = game.Show();
			Assert.Contains("levelUnlocked: 2 LEVEL", shown);
			Assert.Contains("FIREWORKS", shown);
			Assert.Contains("retryBtn: RETRY", shown);
			// Next is not offered after this one-diamond game.
			Assert.DoesNotContain("NEXT", shown);
			Assert.True(game.Printed("[ad] interstitial"));
			Assert.True(game.Printed("[services] score " + score + " to " + Constants.LEADER_BOARD_ID));
			game.Do("wait 4");
			// The fireworks are cleared within 4 s.
			Assert.DoesNotContain("FIREWORKS", game.Show());
		}
	}

	[Fact]
	public void AfterAGameNextRetryAndHome()
	{
		using (var game = new GameRun())
		{
			game.PlaySong(1);
			game.Do("tap 100 300");
			// Bouncing through the whole of song 1 earns all three diamonds.
			game.Bounce(GameRun.SongLength(1));
			Assert.Contains("threeDmndMsg: 3 DIAMONDS", game.Show());
			game.FallThrough();
			game.Do("press GameManager CancelRevive", "wait 1");
			Assert.Contains("nextBtn: NEXT", game.Show());
			Assert.Equal(3, Prefs.GetInt("DmndCnt", 0));
			// NextLevel moves to song 2, saves it as SongId, shows the start help and puts the
			// ball at a height of 2, checked to two decimals.
			game.Do("press GameManager NextLevel");
			Assert.Equal(2, GameData.currentSongIndex);
			Assert.Equal(2, Prefs.GetInt("SongId", 0));
			Assert.Contains("helpMenu: TOUCH TO START", game.Show());
			Assert.Equal(2f, GameRun.Active("Ball").transform.position.y, 2);

			game.Lose();
			// Retry keeps song 2 and resets the score to 0.
			game.Do("press GameManager RetryLevel");
			Assert.Equal(2, GameData.currentSongIndex);
			Assert.Equal("0", GameRun.Find<GameManager>().gameScore.text);
			Assert.Contains("Tile7 at", game.Show());
			game.Do("tap 100 300");
			game.Bounce(1);
			// Song ids are one-based, so the first note of song 2 comes from sequence index 1.
			Assert.Equal("[sound] note" + Reader.Instance.allSongsSequences[1][0], game.Output.Last(l => l.StartsWith("[sound] note")));

			game.Do("press GameManager Home", "wait 0.1");
			// Home loads scene 1.
			Assert.Equal(1, Application.loadedLevel);
		}
	}

	[Fact]
	public void CollectingTheLevelRewardAddsItsDiamonds()
	{
		using (var game = LevelUp())
		{
			// Substring(2) drops the label's first two characters before the number is parsed.
			int reward = int.Parse(GameRun.Find<LevelReward>().diamondCnt.text.Substring(2));
			Assert.InRange(reward, 2, 5);
			game.Do("press LevelReward ColllectReward");
			// The reward goes to the wallet (DmndCnt) only. SongsDmnd stays at 6.
			Assert.Equal(6 + reward, Prefs.GetInt("DmndCnt", 0));
			Assert.Equal(6, Prefs.GetInt("SongsDmnd", 0));
			Assert.Contains("diamondCount: " + (6 + reward), game.Show("Currency"));
			Assert.Null(GameRun.Active("newLevelReward"));
		}
	}

	[Fact]
	public void TheRatingPromptLeadsToTheStorePage()
	{
		using (var game = new GameRun())
		{
			game.PlaySong(1);
			game.Lose();
			game.Do("press GameManager RetryLevel");
			game.Lose();
			// No rating prompt appears after the first two game overs; it appears after the third.
			Assert.Null(GameRun.Active("ratingPanel"));
			game.Do("press GameManager RetryLevel");
			game.Lose();
			Assert.Contains("msgOne: DO YOU LIKE THE GAME?", game.Show("ratingPanel"));
			game.Do("press GameManager RatingYES");
			Assert.Contains("msgTwo: WOULD YOU RATE IT?", game.Show("ratingPanel"));
			game.Do("press GameManager RatingYES");
			Assert.Null(GameRun.Active("ratingPanel"));
			// Answering yes twice opens the store page, and RateApp opens it a second time.
			Assert.True(game.Printed("[open] market://"));
			game.Do("press GameManager RateApp");
			Assert.Equal(2, game.Count("[open] market://"));
		}
	}

	[Fact]
	public void LeaderboardAndAchievementScreensOpen()
	{
		using (var game = new GameRun())
		{
			game.PlaySong(1);
			game.Lose();
			game.Do("press GameManager ShowLeaderBoard", "press GameManager ShowAchievement");
			Assert.True(game.Printed("[services] leaderboard: " + Constants.LEADER_BOARD_ID + " " + GameRun.Find<GameManager>().finalScore.text));
			Assert.True(game.Printed("[services] achievements: "));
		}
	}

	[Fact]
	public void SharingTheScoreEarnsItsAchievement()
	{
		using (var game = new GameRun())
		{
			game.PlaySong(1);
			game.Lose();
			game.Do("press GameManager ShareScore");
			// The shared text carries the final score. Sharing also completes the share-score
			// achievement and sets its quest flag.
			Assert.True(game.Printed("[open] mailto:?subject=My+score&body=I+scored+" + GameRun.Find<GameManager>().finalScore.text + "!"));
			Assert.True(game.Printed("[services] achievement " + Constants.QUEST_SHARE_SCORE + " 100%"));
			Assert.True(MainDriver.Instance.questChecker.ACHIV_SHARE_SCORE);
		}
	}

	[Fact]
	public void TheGameOverShopAndGiftAddToTheTotalsWonInThatGame()
	{
		// Starting with 100 notes lets the game-over shop press below spend them.
		using (var game = new GameRun(() => Prefs.SetInt("NotesCnt", 100)))
		{
			game.Do("press HomeMenuManager PlayGame", "wait 0.1");
			game.Lose(GameRun.SongLength(1) / 3);
			int notes = Prefs.GetInt("NotesCnt", 0), diamonds = Prefs.GetInt("DmndCnt", 0);
			Assert.True(notes > 100 && diamonds == 1);
			Assert.Contains("giftButton: FREE GIFT", game.Show("gameOverMenu"));
			// Together these three presses use up the 100 starting notes and add 2, and they add 2
			// diamonds. For example, 130 notes after the game become 32.
			game.Do("press GameManager ShowCollectionInfo 1", "press CurrencyManager BuyDiamonds 1", "press GameManager FreeGiftGO");
			Assert.Equal(notes - 100 + 2, Prefs.GetInt("NotesCnt", 0));
			Assert.Equal(diamonds + 2, Prefs.GetInt("DmndCnt", 0));
			string shown = game.Show("Currency");
			Assert.Contains("notesCount: " + (notes - 100 + 2), shown);
			Assert.Contains("diamondCount: " + (diamonds + 2), shown);
			// Claiming the gift records GiftTime and hides the gift button.
			Assert.True(Prefs.GetString("GiftTime", "") != "");
			Assert.DoesNotContain("giftButton", game.Show("gameOverMenu"));
		}
	}
}
