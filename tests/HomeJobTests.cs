/*
 * Tests the Home screen's jobs end to end: each test builds a fresh GameRun from scene 0, may seed
 * saved progress in its callback before the first flush, then drives the game with press, wait and
 * show commands. Checks read what was printed, what the saved store holds and whether UI objects
 * are active. Disposing each run resets the engine and deletes its save folder, so every test
 * wraps it in using. Prices and song names come from Reader's data, so expected counts are
 * computed from it instead of fixed.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using Prefs = PreviewLabs.PlayerPrefs;

/// <summary>The jobs of the Home screen, each started from scene 0.</summary>
public class HomeJobTests
{
	/// <summary>
	/// Songs are numbered from 1, as in the list, so song 7's price is SongsDataList[6].
	/// </summary>
	static int Price(int song)
	{
		return Reader.Instance.SongsDataList[song - 1].reqDiamond;
	}

	[Fact]
	public void StartLoadsTheSavedGameAndOpensHome()
	{
		// Values set in this callback are flushed before the start, so the game reads them as
		// saved progress.
		using (var game = new GameRun(() =>
		{
			Prefs.SetBool(Constants.KEY_SOUNDS, false);
			Prefs.SetInt(Constants.KEY_CURRENT_LEVEL, 3);
			Prefs.SetInt(Constants.KEY_GAMES_COUNT, 4);
			Prefs.SetBool(Constants.KEY_TUTORIAL, false);
			Prefs.SetInt("SongId", 5);
			Prefs.SetInt("NotesCnt", 40);
			Prefs.SetInt("DmndCnt", 12);
			Prefs.SetInt("SongsDmnd", 14);
			// Stored as already earned; the check below expects the start to report this
			// achievement at 100%.
			Prefs.SetBool("ACHIEVEMENT_ID_DIAMOND_10", true);
		}))
		{
			Assert.Equal(1, Application.loadedLevel);
			Assert.False(GameData.isSound);
			Assert.Equal(3, GameData.gameLevel);
			Assert.Equal(4, GameData.gameCount);
			Assert.False(GameData.isTutorial);
			Assert.True(game.Printed("[services] achievement " + Constants.QUEST_DIAMOND_10 + " 100%"));
			string home = game.Show();
			Assert.Contains("currentSong: 5. " + Reader.Instance.SongsDataList[4].name, home);
			Assert.Contains("gameLevel: 3", home);
			Assert.Contains("notesCount: 40", home);
			Assert.Contains("diamondCount: 12", home);
			Assert.Equal(2f / 6f, GameRun.Find<CurrencyManager>().levlFill.fillAmount, 3);
		}
	}

	[Fact]
	public void TabsSwitchWithAButtonSoundAndReselectingDoesNothing()
	{
		using (var game = new GameRun())
		{
			var menu = GameRun.Find<HomeMenuManager>();
			// Five presses but four click sounds are expected: the second press of tab 0 reselects
			// the open tab and must do nothing.
			foreach (int tab in new[] { 1, 2, 3, 0, 0 })
			{
				game.Do("press HomeMenuManager SelectTab " + tab);
				// Only the chosen tab and its highlight may be active; all four are checked after
				// each press.
				for (int i = 0; i < 4; i++)
				{
					Assert.Equal(i == tab, menu.allTabs[i].activeSelf);
					Assert.Equal(i == tab, menu.tabSelction[i].activeSelf);
				}
			}
			Assert.Equal(4, game.Count("[sound] click"));
		}
	}

	[Fact]
	public void InfoPanelsSlideInFromTheTopAndClose()
	{
		using (var game = new GameRun())
		{
			game.Do("press HomeMenuManager ShowCollectionInfo 1");
			var panel = (RectTransform)GameRun.Active("DiamondsPanel").transform;
			// The panel starts above the screen (y over 1000) and must be nearly in place (y under
			// 10) after half a second.
			Assert.True(panel.anchoredPosition.y > 1000);
			game.Do("wait 0.5");
			Assert.True(panel.anchoredPosition.y < 10);
			game.Do("press HomeMenuManager CloseCollection 1");
			Assert.False(panel.gameObject.activeSelf);
			// Closing hides the panel and puts it back at its starting height, ready to slide in
			// again.
			Assert.Equal(1400, panel.anchoredPosition.y);

			// The same info panels open and close from the Play scene's GameManager.
			game.PlaySong(1);
			game.Do("press GameManager ShowCollectionInfo 0");
			Assert.NotNull(GameRun.Active("NotesPanel"));
			game.Do("press GameManager CloseCollection 0");
			Assert.Null(GameRun.Active("NotesPanel"));
		}
	}

	[Fact]
	public void SongListShowsEachSongOpenOrLockedWithItsDiamonds()
	{
		// Song 2 is given two earned diamonds, so its item shows two coloured diamonds and a grey
		// third.
		using (var game = new GameRun(() => Prefs.SetInt(Utility.KeyForEarnedDiamondsOnSong(2), 2)))
		{
			game.Do("press HomeMenuManager SelectTab 1");
			var grid = GameRun.Find<SongsScrollView>().gridLayout.transform;
			Assert.Equal(75, grid.childCount);
			// Grid children count from 0, so child 1 is song 2 and child 6 is song 7.
			var open = grid.GetChild(1).GetComponent<SongItem>();
			Assert.Equal("2. " + Reader.Instance.SongsDataList[1].name, open.name.text);
			Assert.True(open.playButton.activeSelf);
			Assert.False(open.lockPanel.activeSelf);
			Assert.Equal(new[] { GameData.dianomdColor, GameData.dianomdColor, GameData.greyDmndListColor }, open.diamondArray.Select(i => i.color));
			var locked = grid.GetChild(6).GetComponent<SongItem>();
			Assert.True(locked.lockPanel.activeSelf);
			Assert.Equal("LEVEL 3", locked.levelReq.text);
			Assert.Equal("x " + Price(7), locked.diamondCnt.text);
			Assert.True(locked.unlockButton.activeSelf);
			Assert.False(locked.playButton.activeSelf);
		}
	}

	[Fact]
	public void UnlockingSpendsDiamondsOnlyWhenThereAreEnough()
	{
		// Enough diamonds for songs 4, 5 and 6 plus one: after song 4 the balance is Price(5) +
		// Price(6) + 1, after 5 and 6 it is 1, and the test expects the song 7 press to leave that
		// 1 and the lock.
		using (var game = new GameRun(() => Prefs.SetInt("DmndCnt", Price(4) + Price(5) + Price(6) + 1)))
		{
			game.Do("press HomeMenuManager SelectTab 1", "press Song4 UnlockButton");
			Assert.Equal(Price(5) + Price(6) + 1, Prefs.GetInt("DmndCnt", 0));
			Assert.Contains("diamondCount: " + (Price(5) + Price(6) + 1), game.Show("Currency"));
			Assert.True(GameRun.Active("Song4").GetComponent<SongItem>().playButton.activeSelf);
			Assert.True(game.Printed("achievement " + Constants.QUEST_PURCHASE_SONGS_1));
			game.Do("press Song5 UnlockButton", "press Song6 UnlockButton", "press Song7 UnlockButton");
			Assert.True(game.Printed("achievement " + Constants.QUEST_PURCHASE_SONGS_3));
			Assert.Equal(1, Prefs.GetInt("DmndCnt", 0));
			// Read with a default of true, so a song with no saved key also counts as locked; song
			// 6 must have been saved as unlocked.
			Assert.True(Prefs.GetBool(Utility.KeyForSongLock(7), true));
			Assert.False(Prefs.GetBool(Utility.KeyForSongLock(6), true));
		}
	}

	[Fact]
	public void ASongStartsFromItsItemOrHomeStartsTheLastSongPlayed()
	{
		// SongId 3 is saved before the start; after song 2 is opened from its item, the test
		// expects Home's PlayGame to start song 3.
		using (var game = new GameRun(() => Prefs.SetInt("SongId", 3)))
		{
			game.PlaySong(2);
			Assert.Equal(2, Application.loadedLevel);
			Assert.Equal(2, GameData.currentSongIndex);
			Assert.Contains("helpMenu: TOUCH TO START", game.Show());
			game.Do("press GameManager Home", "wait 0.1", "press HomeMenuManager PlayGame", "wait 0.1");
			Assert.Equal(2, Application.loadedLevel);
			Assert.Equal(3, GameData.currentSongIndex);
		}
	}

	/// <summary>
	/// Each row is a pack number, its price in notes and the diamonds it gives.
	/// </summary>
	[Theory]
	[InlineData(1, 100, 2)]
	[InlineData(2, 200, 5)]
	[InlineData(3, 400, 10)]
	[InlineData(4, 600, 20)]
	public void DiamondPacksTradeMusicNotes(int pack, int notes, int diamonds)
	{
		// 650 notes cover any single pack, but what remains (550, 450, 250 or 50) is below pack
		// 4's 600, so the second purchase must be refused and leave the notes unchanged.
		using (var game = new GameRun(() => Prefs.SetInt("NotesCnt", 650)))
		{
			game.Do("press HomeMenuManager ShowCollectionInfo 1", "press CurrencyManager BuyDiamonds " + pack);
			Assert.Equal(650 - notes, Prefs.GetInt("NotesCnt", 0));
			Assert.Equal(diamonds, Prefs.GetInt("DmndCnt", 0));
			Assert.Contains("diamondPanelInfo: + " + diamonds, game.Show("DiamondsPanel"));
			game.Do("press CurrencyManager BuyDiamonds 4");
			Assert.Contains("diamondPanelInfo: NOT ENOUGH MUSIC NOTES", game.Show("DiamondsPanel"));
			Assert.Equal(650 - notes, Prefs.GetInt("NotesCnt", 0));
			// The pack message must be gone after about a second.
			game.Do("wait 1.1");
			Assert.DoesNotContain("diamondPanelInfo", game.Show("DiamondsPanel"));
		}
	}

	[Fact]
	public void FreeGiftGivesTwoNotesThenCountsDownTenMinutes()
	{
		using (var game = new GameRun())
		{
			game.Do("press HomeMenuManager ShowCollectionInfo 0", "press CurrencyManager GetFreeGift");
			Assert.Equal(2, Prefs.GetInt("NotesCnt", 0));
			Assert.Contains("notesPanelInfo: + 2", game.Show("NotesPanel"));
			game.Do("wait 2.1");
			// The countdown starts at ten minutes; the pattern allows a second or two of frame
			// timing.
			Assert.Matches("timer: (10:00|09:5[89])", game.Show("NotesPanel"));
			Assert.DoesNotContain("FREE GIFT", game.Show("NotesPanel"));

			var culture = CultureInfo.CurrentCulture;
			// Thai culture uses the Buddhist calendar, so the restarted game must still read the
			// saved gift time correctly under a culture other than the one it was written in.
			CultureInfo.CurrentCulture = new CultureInfo("th-TH");
			try
			{
				// Restart keeps this run's save folder, so the gift time saved above is loaded
				// again.
				game.Restart();
				game.Do("press HomeMenuManager ShowCollectionInfo 0", "wait 1");
				Assert.NotNull(GameRun.Active("waitPanel"));
				Assert.Matches("timer: (10:00|09:5[89])", game.Show("NotesPanel"));
				Assert.Null(GameRun.Active("freeGiftPanel"));
				game.PlaySong(1);
				Assert.Null(GameRun.Active("giftButton"));
			}
			finally
			{
				// Restored so later tests run under the original culture; tests in this assembly
				// do not run in parallel.
				CultureInfo.CurrentCulture = culture;
			}
		}
	}

	[Fact]
	public void VideoGiftGivesTwoNotes()
	{
		using (var game = new GameRun())
		{
			// The ad stub plays the rewarded video to its end, so the gift is granted.
			game.Do("press HomeMenuManager ShowCollectionInfo 0", "press CurrencyManager GetVideoGift");
			Assert.True(game.Printed("[ad] rewarded video"));
			Assert.Equal(2, Prefs.GetInt("NotesCnt", 0));
			Assert.Contains("videoGiftInfo: VIDEO GIFT + 2", game.Show());
			Assert.Contains("notesCount: 2", game.Show("Currency"));
		}
	}

	[Fact]
	public void TrophiesShowEachQuestDoneOrLocked()
	{
		// One purchase achievement is saved as earned; the test expects it to be the quest at
		// index 15 and every other quest to show its lock.
		using (var game = new GameRun(() => Prefs.SetBool("ACHIEVEMENT_ID_PURCHASE_SONGS_1", true)))
		{
			game.Do("press HomeMenuManager SelectTab 2");
			var grid = GameRun.Find<TrophiesPanel>().gridLayout.transform;
			Assert.Equal(18, grid.childCount);
			for (int i = 0; i < 18; i++)
			{
				var quest = grid.GetChild(i);
				Assert.Equal(Reader.Instance.AllQuests[i], quest.FindChild("Details").GetComponent<TMPro.TextMeshProUGUI>().text);
				Assert.Equal(i == 15, quest.FindChild("DoneIcon").gameObject.activeSelf);
				Assert.Equal(i != 15, quest.FindChild("LockIcon").gameObject.activeSelf);
			}
		}
	}

	[Fact]
	public void SettingsSwitchSoundShowHelpAndLogInWithFacebook()
	{
		using (var game = new GameRun())
		{
			game.Do("press HomeMenuManager SelectTab 3", "press SettingsPanel SoundOnOff");
			Assert.Contains("soundStatus: OFF", game.Show("SettingsTab"));
			Assert.False(Prefs.GetBool(Constants.KEY_SOUNDS, true));
			game.Do("press SettingsPanel TutorialShow");
			Assert.Contains("helpPanel: HOW TO PLAY", game.Show("SettingsTab"));
			// These presses open the help, feedback, new-game and rating links; with sound already
			// off they add no click.
			game.Do("press SettingsPanel CloseHelp", "press SettingsPanel FeedBack", "press SettingsPanel NewGame", "press SettingsPanel RateApp");
			Assert.DoesNotContain("HOW TO PLAY", game.Show("SettingsTab"));
			// The feedback link must carry its subject and body percent-encoded exactly as shown.
			Assert.True(game.Printed("[open] mailto:support@feedback.example?subject=Piano%20Ball&body=Hi%2C%0D%0AHere%20is"));
			Assert.True(game.Printed("[open] http://newgame.example/play"));
			Assert.True(game.Printed("[open] market://"));
			// The only click is from opening the Settings tab, before the sound was switched off.
			Assert.Equal(1, game.Count("[sound] click"));

			// The first press logs in through the stub, which succeeds at once, gives 10 diamonds
			// and turns the button into an invite.
			game.Do("press SettingsPanel FBAction");
			Assert.Contains("fbStatus: INVITE   FRIENDS", game.Show("SettingsTab"));
			Assert.Equal(10, Prefs.GetInt("DmndCnt", 0));
			Assert.Contains("diamondCount: 10", game.Show("Currency"));
			// Once logged in, a press sends an invite and gives no more diamonds.
			game.Do("press SettingsPanel FBAction");
			Assert.True(game.Printed("[facebook] invite"));
			Assert.Equal(10, Prefs.GetInt("DmndCnt", 0));
		}
	}

	[Fact]
	public void EachButtonPlaysTheNextClickAndTheDiscSpins()
	{
		using (var game = new GameRun())
		{
			// i % 2 + 1 alternates tabs 1 and 2, so every press switches tab and sounds; four
			// presses cycle click1, click2, click3 and back to click1.
			for (int i = 0; i < 4; i++)
				game.Do("press HomeMenuManager SelectTab " + (i % 2 + 1));
			Assert.Equal(new[] { "[sound] click1", "[sound] click2", "[sound] click3", "[sound] click1" }, game.Output.Where(l => l.StartsWith("[sound]")));
			game.Do("press HomeMenuManager SelectTab 0");
			// Found only now, as Active looks at active objects and the disc is on tab 0.
			var disc = GameRun.Active("Disc").transform;
			float turned = disc.eulerAngles.z;
			game.Do("wait 1");
			// The disc must turn 90 degrees in one second; adding 360 and taking the remainder
			// keeps the difference positive when the angle wraps past 360.
			Assert.Equal(90f, (disc.eulerAngles.z - turned + 360f) % 360f, 1);
			GameData.isSound = false;
			game.Do("press HomeMenuManager SelectTab 2");
			// Four clicks plus the one for tab 0 make five; with sound off, the switch to tab 2
			// must add none.
			Assert.Equal(5, game.Count("[sound]"));
		}
	}
}
