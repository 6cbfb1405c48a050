/*
 * Signs the user in to the social platform at start, and routes leaderboard display and score
 * posting through NerdGPG.
 */
using UnityEngine;

public class SocialService : MonoBehaviour {
	public static SocialService instance;
	
	void Awake() {
		instance = this;
	}
	
	void Start() {
		UnityEngine.Social.Active = new UnityEngine.SocialPlatforms.GPGSocial();
		
		UnityEngine.Social.localUser.Authenticate(OnAuthCB);
		
	}
	void OnAuthCB (bool result) {
		Debug.Log ("GPGUI: Got Login Response: " + result);
	}
	
	
	public void ShowLiderBoard() {
		NerdGPG.Instance().showLeaderBoards ("LEADERBOARD_ID");
	}
	

	public void PostScore(long score) {
		// Scores posted while signed out are not sent.
		if (NerdGPG.Instance().isSignedIn()) {
				NerdGPG.Instance().submitScore ("LEADERBOARD_ID", score, null);
		}
	}
		
	public void OnSubmitScore (bool result) {
		Debug.Log ("GPGUI: OnSubmitScore: " + result);
	}
}
