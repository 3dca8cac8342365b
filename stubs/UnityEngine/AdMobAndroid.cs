// Stand-in for the ad service's plugin: no ads are fetched. A request loads an interstitial for the unit id;
// display shows a loaded one once, as a line on the output.
using System;

public static class AdMobAndroid {
	private static string loaded;

	public static void requestInterstital(string unitId) { loaded = unitId; }

	public static void displayInterstital() {
		if (loaded == null) return;
		Console.WriteLine("ad: interstitial " + loaded);
		loaded = null;
	}
}
