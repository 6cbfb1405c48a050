/*
 * Switches between the start, play and game-over screens, runs the pause and music toggles, and
 * holds the labels GameController writes to. OnPlay resets the save popup and calls
 * GameController.StartGame; OnRePlay also launches at once through GoFlyght.
 */
using UnityEngine;

public class GuiController : MonoBehaviour {
	public GameObject gameOver;
	public GameObject gamePlay;
	public GameObject startScreen;

	public GameObject gamePlayReady;
	public GameObject gamePlayGame;

	public SaveMePopup gamePlaySaveMe;

	public TextLabel scoreTF;
	public TextLabel gameoverScoreTF;
	public TextLabel gameoverBestScoreTF;

	public Transform scoreTable;

	public GameController gameController;

	public SpriteRenderer musicRenderer;
	public Sprite musicOn;
	public Sprite musicOff;

	public SpriteRenderer pauseRenderer;
	public Sprite pause;
	public Sprite unpause;

	private bool isMusicOn = true;

	public GameObject startBG;
	private static bool isStartedAlready = false;

	public bool isPaused;

	public TextLabel totalBonesCountMainMenu;
	public TextLabel totalBonesCountGameOver;

	public SpriteRenderer bgColor;

	private Color secondColor = new Color(0.7f, 0.7f, 0.7f);

	void Start() {
		GAB.f_Track_ScreenMain();

		iTween.MoveTo(gameObject, Vector3.zero, 0f);
		
		if (!PlayerPrefs.HasKey("TotalBones")) {
			totalBonesCountMainMenu.transform.parent.gameObject.SetActive(false);
		} else {
			totalBonesCountMainMenu.SetText(PlayerPrefs.GetInt("TotalBones").ToString());
		}

		// isStartedAlready is static, so its value outlives this instance; it decides whether the
		// ready screen or the start screen shows.
		if (isStartedAlready) {
			gamePlay.SetActive(true);
			gamePlayReady.SetActive(true);
			gamePlayGame.SetActive(false);
			startScreen.SetActive(false);
		} else {
			gamePlay.SetActive(false);
			startScreen.SetActive(true);
		}

		gameOver.SetActive(false);

		gamePlaySaveMe.gameObject.SetActive(false);

		if (!PlayerPrefs.HasKey("music")) {
			PlayerPrefs.SetInt("music", 1);
		}

		// The music preference is stored as 1 or 0 and defaults to on.
		isMusicOn = PlayerPrefs.GetInt("music") == 1;
		musicRenderer.sprite = isMusicOn ? musicOn : musicOff;
	}

	void Update() {
		// Escape, which is also the Android back key, quits only outside gameplay.
		if (!gamePlay.activeSelf && Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
	}

	public void SetScore(int val) {
		scoreTF.SetText(val.ToString());
	}

	public void ShowGameOver() {
		// The panel starts above the screen at y = 8 and slides down to y = -4 in 0.5 s.
		gameOver.transform.position = Vector3.up*8;
		gameOver.SetActive(true);
		iTween.MoveTo(gameOver, Vector3.up*-4, 0.5f);

		gamePlay.SetActive(false);
		startScreen.SetActive(false);
	}

	void OnPlay() {
		GAB.f_Track_ScreenCur(GAB.AppScreens.Game);

		gameOver.SetActive(false);

		gamePlay.SetActive(true);

		gamePlaySaveMe.Reset();

		gamePlayReady.SetActive(true);
		gamePlayGame.SetActive(false);

		startScreen.SetActive(false);
		
		gameController.StartGame();
		startBG.SetActive(false);
	}

	void OnRePlay() {
		OnPlay();

		gameController.SendMessage("GoFlyght");
	}

	void OnShowLiderBoard() {
		SocialService.instance.ShowLiderBoard();
	}

	void OnPause() {
		isPaused = !isPaused;

		// Muting follows pause only when music is on, so unpausing never unmutes music the player
		// turned off. A time scale of 0 freezes scrolling and timed waits; the save popup ignores
		// it.
		pauseRenderer.sprite = !isPaused ? pause : unpause;
		if (isMusicOn) {
			AudioListener.volume = !isPaused ? 1 : 0;
		}
		Time.timeScale = isPaused ? 0 : 1;

		if (isPaused) {
			AdmobManager.instance.ShowRequetedInterstita();
		}
	}

	void OnMusicOnOff() {
		isMusicOn = !isMusicOn;

		musicRenderer.sprite = isMusicOn ? musicOn : musicOff;
		PlayerPrefs.SetInt("music", isMusicOn ? 1 : 0);
		AudioListener.volume = isMusicOn ? 1 : 0;
	}

	public void UpdateBGColor() {
		// Fades to white or grey, whichever the colour is not now, over 2 s; iTween reports each
		// step to OnColorUpdated on this object.
		iTween.ValueTo(bgColor.gameObject, iTween.Hash("from", bgColor.color, "to", bgColor.color == secondColor ? Color.white : secondColor, "time", 2, "onupdate", "OnColorUpdated", "onupdatetarget", gameObject));
	}

	void OnColorUpdated(Color color) {
		bgColor.color = color;
	}
}
