// Stand-in for the Heyzap ad service: ads load at once and "play" as one printed line.
using System;

namespace Heyzap {
	public static class HeyzapAds {
		public const int FLAG_NO_OPTIONS = 0;
		public static void Start (string publisherId, int options) { }
	}

	public static class HZInterstitialAd {
		public static void Show () { Console.WriteLine ("[ad] interstitial played"); }
	}

	public static class HZVideoAd {
		static bool loaded;
		public static void Fetch () { loaded = true; }
		public static bool IsAvailable () { return loaded; }
		public static void Show () {
			if (!loaded) return;
			loaded = false;
			Console.WriteLine ("[ad] video played");
		}
	}

	public static class HZIncentivizedAd {
		public delegate void AdDisplayListener (string adState, string adTag);
		static AdDisplayListener listener = delegate { };
		static bool loaded;
		public static void SetDisplayListener (AdDisplayListener l) { listener = l; }
		public static bool IsAvailable () { return loaded; }

		public static void Fetch () {
			loaded = true;
			listener ("available", null);
		}

		public static void Show () {
			if (!loaded) return;
			loaded = false;
			Console.WriteLine ("[ad] rewarded video played");
			foreach (string state in new [] { "show", "audio_starting", "audio_finished", "incentivized_result_complete", "hide" }) listener (state, null);
		}
	}
}
