// Stand-in for the Unity Ads service (UnityEngine.Advertisements), with no network: an ad is ready
// once the service is initialised with a game id, showing one writes a line, and a placement with a
// result callback plays through to Finished.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static bool ready;

		public static void Initialize (string gameId, bool testMode) { ready = !string.IsNullOrEmpty (gameId); }

		public static bool IsReady () { return ready; }

		public static void Show () { Console.WriteLine ("Ad shown"); }

		public static void Show (string placementId, ShowOptions showOptions) {
			Console.WriteLine ("Ad shown: " + placementId);
			showOptions.resultCallback (ShowResult.Finished);
		}
	}
}
