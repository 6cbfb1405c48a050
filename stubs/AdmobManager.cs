// Stand-in for the AdMob ad plug-in: no network; it prints what the banner and the interstitial do.
using UnityEngine;

public class AdmobManager : MonoBehaviour {
	public static AdmobManager instance;

	private bool isInterstitialLoaded;

	void Awake() {
		instance = this;
	}

	public void Show() {
		print("ads: banner shown");
	}

	public void Hide() {
		print("ads: banner hidden");
	}

	public void LoadInterstital() {
		isInterstitialLoaded = true;
		print("ads: interstitial loaded");
	}

	/// <summary>
	/// Shows an interstitial only when one is loaded; it is then used up.
	/// </summary>
	public void ShowRequetedInterstita() {
		print(isInterstitialLoaded ? "ads: interstitial shown" : "ads: no interstitial loaded");
		isInterstitialLoaded = false;
	}
}
