// Stand-in for the Facebook SDK's sign-in: no network. Logging in succeeds for this run, and an
// invite prints what it would send.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		public static bool IsLoggedIn { get; private set; }

		internal static void Reset()
		{
			IsLoggedIn = false;
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<bool> callback)
		{
			IsLoggedIn = true;
			Engine.Print("[facebook] logged in (" + string.Join(", ", permissions) + ")");
			callback(IsLoggedIn);
		}

		public static void AppRequest(string message, string title)
		{
			Engine.Print("[facebook] invite \"" + title + "\": " + message);
		}
	}
}
