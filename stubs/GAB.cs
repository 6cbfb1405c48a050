// Stand-in for the analytics plug-in: no network; it prints each screen it tracks.
using UnityEngine;

public static class GAB {
	public enum AppScreens {
		Game
	}

	public static void f_Track_ScreenMain() {
		f_Track_ScreenCur("Main");
	}

	public static void f_Track_ScreenCur(AppScreens screen) {
		f_Track_ScreenCur(screen.ToString());
	}

	public static void f_Track_ScreenCur(string screen) {
		Debug.Log("analytics: screen " + screen);
	}
}
