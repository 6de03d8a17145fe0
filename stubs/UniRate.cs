// Stand-in for UniRate, the rating-prompt plug-in: not its code. It counts the events the game
// logs and, after a few, asks for a rating while the player has neither rated nor declined.
using UnityEngine;
using UniRateSpace;

namespace UniRateSpace
{
	public delegate void OnPromptedForRatingDelegate();
}

public class UniRate : MonoBehaviour
{
	const int EventsUntilPrompt = 3;
	const string StoreUrl = "market://details?id=com.example.game";

	static UniRate instance;
	int events;
	bool rated, declined;

	public event OnPromptedForRatingDelegate OnPromptedForRating;

	/// <summary>Made on first use and kept across scenes.</summary>
	public static UniRate Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("UniRate").AddComponent<UniRate>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	public void LogEvent(bool canPromptForRating)
	{
		events++;
		if (canPromptForRating && events >= EventsUntilPrompt && !rated && !declined && OnPromptedForRating != null)
		{
			events = 0;
			OnPromptedForRating();
		}
	}

	public void RateIfNetworkAvailable()
	{
		UniRateUserWantToRate();
	}

	void UniRateUserWantToRate()
	{
		rated = true;
		Application.OpenURL(StoreUrl);
	}

	void UniRateUserDeclinedPrompt()
	{
		declined = true;
	}
}
