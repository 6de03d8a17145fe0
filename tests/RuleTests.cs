/*
 * Checks the rules behind the Play and Home jobs, using the same GameRun harness, press and wait
 * commands, and saved PlayerPrefs values. The areas covered are diamond accounting, song
 * unlocking, tile sinking, revive timing, rewarded-video outcomes, rating-prompt flow, the
 * free-gift timer and quest posting. Each test runs in its own GameRun. Some tests change the
 * harness's Heyzap.HZIncentivizedAd flags first, to force a particular video outcome.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using Prefs = PreviewLabs.PlayerPrefs;

/// <summary>The rules that the jobs rest on, through the same scenes and commands.</summary>
public class RuleTests
{
	[Fact]
	public void DiamondsOnASongAddOnlyTheImprovement()
	{
		using (var game = new GameRun())
		{
			game.PlaySong(1);
			// Each run's diamonds are compared with the best saved for the song, and only the
			// difference is added. Best 1 and a lost run leave 1; a new 2 adds 2 minus 1, which is
			// 1.
			game.Lose(GameRun.SongLength(1) / 3);
			Assert.Equal(1, Prefs.GetInt("DmndCnt", 0));
			game.Do("press GameManager RetryLevel");
			game.Lose();
			// A run that earns nothing shows its first diamond grey.
			Assert.Equal(GameData.greyDmndGameOver, GameRun.Find<GameManager>().diamondArray[0].color);
			Assert.Equal(1, Prefs.GetInt("DmndCnt", 0));
			Assert.Equal(1, Prefs.GetInt(Utility.KeyForEarnedDiamondsOnSong(1), 0));
			game.Do("press GameManager RetryLevel");
			game.Lose(2 * GameRun.SongLength(1) / 3);
			Assert.Equal(2, Prefs.GetInt("DmndCnt", 0));
			Assert.Equal(2, Prefs.GetInt("SongsDmnd", 0));
			Assert.Equal(2, Prefs.GetInt(Utility.KeyForEarnedDiamondsOnSong(1), 0));
		}
	}

	[Fact]
	public void AThreeDiamondClearOffersNextOnlyWhenTheNextSongIsOpen()
	{
		using (var game = new GameRun())
		{
			game.PlaySong(3);
			// Three diamonds on song 3 still bring no Next button, because song 4 has not opened
			// at this point.
			game.Lose(GameRun.SongLength(3));
			Assert.Equal(3, Prefs.GetInt("DmndCnt", 0));
			Assert.Contains("retryBtn: RETRY", game.Show("gameOverMenu"));
			Assert.DoesNotContain("NEXT", game.Show("gameOverMenu"));
		}
	}

	[Fact]
	public void MoreTilesSinkAsBouncesAddUpAndEverySunkTileRisesAgain()
	{
		using (var game = new GameRun())
		{
			game.PlaySong(1);
			game.Do("tap 100 300");
			var downBefore = new List<int>();
			// The callback records each count of sunk tiles and checks that none of those tiles is
			// in downTiles when it runs.
			game.Bounce(20, down =>
			{
				downBefore.Add(down.Count);
				Assert.Empty(down.Intersect(PianoTilesManager.downTiles));
			});
			// Over the first 16 bounces at most one tile is sunk at a time; later, three can be
			// sunk together.
			Assert.All(downBefore.Take(16), count => Assert.True(count <= 1));
			Assert.Contains(3, downBefore.Skip(16));
		}
	}

	[Fact]
	public void TheReviveCountdownEndsTheGameAfterFiveSeconds()
	{
		using (var game = new GameRun())
		{
			game.PlaySong(1);
			game.Do("tap 100 300");
			game.FallThrough();
			game.Do("wait 4");
			Assert.NotNull(GameRun.Active("revivePanel"));
			// After 4 of the 5 seconds about one fifth of the fill should remain. The range 0.1 to
			// 0.25 allows for timing slack.
			Assert.InRange(GameRun.Find<GameManager>().reviveFill.fillAmount, 0.1f, 0.25f);
			game.Do("wait 1.2");
			// At 5.2 s the panel is gone, and 0.5 s later the game-over menu shows.
			Assert.Null(GameRun.Active("revivePanel"));
			game.Do("wait 0.5");
			Assert.NotNull(GameRun.Active("gameOverMenu"));
		}
	}

	[Fact]
	public void ReviveWithNoVideoReadyEndsTheGame()
	{
		using (var game = new GameRun())
		{
			game.PlaySong(1);
			game.Do("tap 100 300");
			game.FallThrough();
			// Showing the video here uses up the ready one, so ReviveGame finds none.
			Heyzap.HZIncentivizedAd.Show();
			game.Do("press GameManager ReviveGame", "wait 0.6");
			Assert.NotNull(GameRun.Active("gameOverMenu"));
		}
	}

	[Fact]
	public void ClosingTheReviveVideoEarlyEndsTheGameAndALaterVideoIsAGift()
	{
		using (var game = new GameRun())
		{
			game.PlaySong(1);
			game.Do("tap 100 300");
			game.FallThrough();
			Heyzap.HZIncentivizedAd.closeNextEarly = true;
			game.Do("press GameManager ReviveGame", "wait 0.6");
			Assert.NotNull(GameRun.Active("gameOverMenu"));
			int notes = Prefs.GetInt("NotesCnt", 0);
			// Fetch makes a new video ready. Watching it from the shop then pays 2 notes.
			Heyzap.HZIncentivizedAd.Fetch();
			game.Do("press CurrencyManager GetVideoGift");
			Assert.Equal(notes + 2, Prefs.GetInt("NotesCnt", 0));
		}
	}

	[Fact]
	public void EachRatingPromptStartsAtTheFirstQuestionUntilDeclined()
	{
		using (var game = new GameRun())
		{
			game.PlaySong(1);
			// Each round loses three more games to bring up a prompt. Declining at the first
			// question moves to the third message, and the next prompt starts from the first
			// question again.
			for (int prompt = 0; prompt < 2; prompt++)
			{
				for (int i = 0; i < 3; i++)
				{
					game.Do("press GameManager RetryLevel");
					game.Lose();
				}
				Assert.Contains("msgOne", game.Show("ratingPanel"));
				game.Do("press GameManager RatingNo");
				Assert.Contains("msgThree", game.Show("ratingPanel"));
				Assert.DoesNotContain("msgOne", game.Show("ratingPanel"));
			}
			// Declining at the third message stops all later prompts, and the store page is never
			// opened.
			game.Do("press GameManager RatingNo");
			Assert.Null(GameRun.Active("ratingPanel"));
			for (int i = 0; i < 3; i++)
			{
				game.Do("press GameManager RetryLevel");
				game.Lose();
			}
			Assert.Null(GameRun.Active("ratingPanel"));
			Assert.False(game.Printed("[open] market://"));
		}
	}

	[Fact]
	public void TheFreeGiftOpensTenMinutesAfterTheLastClaim()
	{
		using (var game = new GameRun(() => Prefs.SetString("GiftTime", DateTime.Now.AddMinutes(-5).ToString(CultureInfo.InvariantCulture))))
		{
			game.Do("press HomeMenuManager ShowCollectionInfo 0", "wait 1");
			// A claim made 5 minutes ago shows 05:00 left. The pattern also accepts 04:59 and
			// 04:58 in case the clock moves on during the wait.
			Assert.Matches("timer: 0(5:00|4:5[89])", game.Show("NotesPanel"));
			Assert.Null(GameRun.Active("freeGiftPanel"));
			Prefs.SetString("GiftTime", DateTime.Now.AddMinutes(-10).AddSeconds(-1).ToString(CultureInfo.InvariantCulture));
			game.PlaySong(1);
			game.Do("press GameManager ShowCollectionInfo 0");
			Assert.Contains("freeGiftPanel: FREE GIFT", game.Show("NotesPanel"));
			Assert.True(GameRun.Find<GameManager>().giftButton.activeSelf);

			// No tick lands in the wait's last seconds while the app is in the background.
			string gift = DateTime.Now.AddMinutes(-10).AddSeconds(3).ToString(CultureInfo.InvariantCulture);
			// This gift opens 3 s from now. The sleep runs until 1.2 s after it opens, roughly 4.2
			// s, and then one wait tick must show the panel.
			Prefs.SetString("GiftTime", gift);
			game.Do("press GameManager Home", "wait 0.1", "press HomeMenuManager ShowCollectionInfo 0");
			Assert.Null(GameRun.Active("freeGiftPanel"));
			Thread.Sleep(DateTime.Parse(gift, CultureInfo.InvariantCulture).AddMinutes(10).AddSeconds(1.2) - DateTime.Now);
			game.Do("wait 1");
			Assert.NotNull(GameRun.Active("freeGiftPanel"));
		}
	}

	[Fact]
	public void SongsOpenByLevelOrPurchaseAndShowTheLevelThatOpensThem()
	{
		using (var game = new GameRun(() =>
		{
			// Level 2 opens song 6. The saved lock value for song 12 opens it as a purchase.
			Prefs.SetInt(Constants.KEY_CURRENT_LEVEL, 2);
			Prefs.SetBool(Utility.KeyForSongLock(12), false);
		}))
		{
			game.Do("press HomeMenuManager SelectTab 1");
			Func<int, SongItem> song = id => GameRun.Active("Song" + id).GetComponent<SongItem>();
			Assert.True(song(6).playButton.activeSelf);
			Assert.True(song(12).playButton.activeSelf);
			// Songs 7 and 9 need level 3, and song 10 needs level 4.
			Assert.Equal("LEVEL 3", song(7).levelReq.text);
			Assert.Equal("LEVEL 3", song(9).levelReq.text);
			Assert.Equal("LEVEL 4", song(10).levelReq.text);
			Assert.False(song(9).playButton.activeSelf);
		}
	}

	[Fact]
	public void EveryEarnedQuestIsPostedUnderItsIdAndShownDone()
	{
		// Each QuestCheck field name is mapped to a saved key by replacing ACHIV_ with
		// ACHIEVEMENT_ID_, and every key is set to true before start.
		var keys = typeof(QuestCheck).GetFields().Select(f => f.Name.Replace("ACHIV_", "ACHIEVEMENT_ID_")).ToList();
		using (var game = new GameRun(() => keys.ForEach(k => Prefs.SetBool(k, true))))
		{
			// Every QUEST_ constant must be posted at 100%.
			foreach (var id in typeof(Constants).GetFields().Where(f => f.Name.StartsWith("QUEST_")))
				Assert.True(game.Printed("[services] achievement " + id.GetValue(null) + " 100%"), id.Name);
			game.Do("press HomeMenuManager SelectTab 2");
			var grid = GameRun.Find<TrophiesPanel>().gridLayout.transform;
			// The trophies tab must show the done icon on its first 18 entries.
			for (int i = 0; i < 18; i++)
				Assert.True(grid.GetChild(i).FindChild("DoneIcon").gameObject.activeSelf);
		}
	}
}
