using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Prefs = PreviewLabs.PlayerPrefs;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game from scene 0, through the start's scenes and commands, on its own folder of
/// saved progress, and keeps what it prints.
/// </summary>
public sealed class GameRun : IDisposable
{
	public readonly List<string> Output = new List<string>();

	public GameRun(Action saved = null)
	{
		Engine.Reset();
		UnityEngine.Random.InitState(3);
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Engine.Output = Output.Add;
		if (saved != null)
			saved();
		Prefs.Flush();
		Scenes.Start();
	}

	public void Restart()
	{
		Engine.Reset();
		Scenes.Start();
	}

	public void Do(params string[] lines)
	{
		foreach (string line in lines)
			Program.Run(line);
	}

	/// <summary>What "show" prints, one line each.</summary>
	public string Show(string name = null)
	{
		int from = Output.Count;
		Do(name == null ? "show" : "show " + name);
		return string.Join("\n", Output.Skip(from));
	}

	public bool Printed(string text)
	{
		return Output.Any(l => l.Contains(text));
	}

	public int Count(string prefix)
	{
		return Output.Count(l => l.StartsWith(prefix));
	}

	public static int SongLength(int song)
	{
		return Reader.Instance.allSongsSequences[song - 1].Length;
	}

	public static T Find<T>() where T : Component
	{
		return Object.FindObjectsOfType<T>().First();
	}

	public static GameObject Active(string name)
	{
		return Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Select(t => t.gameObject).FirstOrDefault();
	}

	/// <summary>Opens the Play scene on a song from the Home screen's list.</summary>
	public void PlaySong(int song)
	{
		Do("press HomeMenuManager SelectTab 1", "press Song" + song + " PlayButton", "wait 0.1");
	}

	/// <summary>The tile index under a world x, and a tap at a world x.</summary>
	static int TileAt(float x)
	{
		float width = Utility.GetWorldWidth();
		return (int)Math.Floor((x + width / 2) / (width / 8));
	}

	public void TapAt(float x)
	{
		Do(FormattableString.Invariant($"tap {(x / Utility.GetWorldWidth() + 0.5f) * Screen.width} 300"));
	}

	static float TileX(int index)
	{
		return Find<PianoTilesManager>().allTiles[index].transform.position.x;
	}

	/// <summary>
	/// Runs one frame with the ball kept over a raised tile, as a player would, or over a sunk tile
	/// when one is down and drop is set.
	/// </summary>
	void Step(bool drop)
	{
		float x = Active("Ball").transform.position.x;
		if (drop && PianoTilesManager.downTiles.Count > 0)
			TapAt(TileX(PianoTilesManager.downTiles[0]));
		else if (!PianoTilesManager.upTiles.Contains(TileAt(x)) && PianoTilesManager.upTiles.Count > 0)
			TapAt(TileX(PianoTilesManager.upTiles[0]));
		else
			Engine.Frame();
	}

	/// <summary>Plays until the ball has bounced that many more times; onBounce gets the tiles down just before each.</summary>
	public void Bounce(int bounces, Action<List<int>> onBounce = null)
	{
		int target = Count("[sound] note") + bounces;
		for (int frame = 0; frame < 100 * 60 && Count("[sound] note") < target; frame++)
		{
			var down = PianoTilesManager.downTiles.ToList();
			int notes = Count("[sound] note");
			Step(false);
			if (Count("[sound] note") > notes && onBounce != null)
				onBounce(down);
		}
		Assert.Equal(target, Count("[sound] note"));
	}

	/// <summary>Plays on until a tile is down, then drops the ball through it to the ground.</summary>
	public void FallThrough()
	{
		for (int frame = 0; frame < 10 * 60 && Active("revivePanel") == null && Active("gameOverMenu") == null; frame++)
			Step(true);
		Assert.True(Find<Ball>().transform.position.y < -3f);
	}

	/// <summary>Starts a game with a touch on the left, falls through and cancels the revive.</summary>
	public void Lose(int bounces = 1)
	{
		Do("tap 100 300");
		Bounce(bounces);
		FallThrough();
		Do("press GameManager CancelRevive", "wait 1");
	}

	public void Dispose()
	{
		Engine.Reset();
		Engine.Output = Console.WriteLine;
		Directory.Delete(Application.persistentDataPath, true);
	}
}
