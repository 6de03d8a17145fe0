// Stand-in for the Heyzap ad service: no ads are fetched or shown. Fetch makes one rewarded video
// available, Show plays it to the listener to its end (or closes it early once closeNextEarly is
// set) and uses it up; an interstitial is only printed.
using UnityEngine;

namespace Heyzap
{
	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string adState, string adTag);

		static AdDisplayListener listener;
		static bool available;
		public static bool closeNextEarly;

		internal static void Reset()
		{
			listener = null;
			available = false;
			closeNextEarly = false;
		}

		public static void Fetch()
		{
			available = true;
		}

		public static bool IsAvailable()
		{
			return available;
		}

		public static void SetDisplayListener(AdDisplayListener displayListener)
		{
			listener = displayListener;
		}

		public static void Show()
		{
			if (!available)
				return;
			available = false;
			Engine.Print("[ad] rewarded video");
			string result = closeNextEarly ? "incentivized_result_incomplete" : "incentivized_result_complete";
			closeNextEarly = false;
			foreach (string state in new[] { "show", result, "hide" })
				if (listener != null)
					listener(state, null);
		}
	}

	public static class HZInterstitialAd
	{
		public static void Show()
		{
			Engine.Print("[ad] interstitial");
		}
	}
}
