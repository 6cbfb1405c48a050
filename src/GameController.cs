/*
 * Runs one round of the game. StartGame shows the ready screen, the first tap calls GoFlyght, and
 * 0.5 s later MakePlayerReady starts the scroll and the AddingForceToPlayer loop that pushes the
 * player sideways. Each later tap flips the player, which flips the push; touching a border or a
 * wall calls OnHit, whose Hit coroutine may offer a paid revive through the save popup. If
 * SaveMePopup calls OnSave within two seconds, the run resumes through Continue; otherwise the
 * score is banked into TotalBones, the level is reset and GameOver records the best score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour {
	public static GameController instance;
	public Transform topY;
	public Transform ground;
	public PlayerCharacter player;
	public AudioSource gameoverSound;
	public AudioSource hit;
	public AudioSource mainMusic;
	public GameObject gamePlayReady;
	public GameObject gamePlayGame;
	public Transform playerStartPos;
	
	public ParticleEmitter splashFX;

	public LevelBGController bgController;

	public int score;
	public GuiController guiController;

	private bool isGameStarted;
		
	private GameObject lastAddedBlock;
	private bool isLastBlockSided;
			
	[HideInInspector]
	public bool isGameOver = true;

	private bool isGameReady;
	private bool isPlayerReady;
	private float curVelocityPower;

	public List<BgBlock> addedBlocks = new List<BgBlock>();

	private float totalTime = 5;
	private float plusTime = 0.03f;
	private float curTimeVal = 1f;

	private float maxVelocityPower = 0.5f;

	/// <summary>
	/// Starts at 1 and rises in GameOver, so Hit shows the interstitial on the 4th, 8th and every
	/// fourth game after that.
	/// </summary>
	private int gamesConter = 1;

	void Awake() {
		instance = this;
	
		// Gives a new player 20 bones, the currency SaveMePopup spends on revives.
		if (!PlayerPrefs.HasKey("TotalBones")) {
			PlayerPrefs.SetInt("TotalBones", 20);
		}
	}
	
	void Start () {
		guiController.SetScore(score);

		if (!PlayerPrefs.HasKey("score")) {
			PlayerPrefs.SetInt("score", 0);
		}
	}

	public void StartGame() {
		gamePlayReady.SetActive(true);
		gamePlayGame.SetActive(false);

		isGameOver = false;
		isGameReady = true;
		isGameStarted = false;

		score = 0;
		guiController.SetScore(score);
		curTimeVal = 0.5f;

		mainMusic.Play();
		player.OnIdle();
	}

	void StartTimer() {
		gamePlayReady.SetActive(false);
		gamePlayGame.SetActive(true);
		
		bgController.StartPlay();

		isGameReady = true;

		AdmobManager.instance.Hide();
	}

	void Update() {
		if (!guiController.isPaused && !isGameOver && Input.GetMouseButtonDown(0)) {
		
			// Taps in the top tenth of the screen are ignored here; for example, y = 1800 on a
			// 1920 px screen gives 0.94.
			if (Input.mousePosition.y / Screen.height < 0.9f) {
				if (isPlayerReady && !isGameOver) {
					// AddingForceToPlayer reads the sign of this scale, so mirroring it also
					// reverses the push.
					player.transform.localScale = new Vector3(-player.transform.localScale.x, 1, 1);
				}

				if (!isGameStarted) {
					GoFlyght();
				}
			}
		}

		if (isPlayerReady && player.collider2D.enabled) {
			// Leaving the band between the border points, 0.51 inside each, counts as a hit just
			// like a wall.
			if (player.transform.position.x < ResizebleBorder2D.instance.leftPoint.position.x + 0.51f || player.transform.position.x > ResizebleBorder2D.instance.rightPoint.position.x - 0.51f) {
				OnHit();
			}
		}
	}

	public void GoFlyght() {
		player.collider2D.enabled = true;
	
		// Set at once, so taps before the delayed MakePlayerReady only flip the player and never
		// relaunch.
		isGameStarted = true;
		player.anim.Play("start");
		Invoke("MakePlayerReady", 0.5f);

		AdmobManager.instance.LoadInterstital();
	}
	
	public void AddScore() {
		score++;
		SoundsController.instance.score.Play();

		guiController.SetScore(score);
	}
	
	public void OnHit() {
		// Hit clears isPlayerReady at once, so repeated contacts start only one Hit.
		if (isPlayerReady) {
			StartCoroutine("Hit");
		}
	}

	/// <summary>
	/// Shows the old total for 3 s, then counts up with steps of 1/(to-from) s, so 10 bones take
	/// about one second.
	/// </summary>
	IEnumerator CountSumm(int from, int to) {
		guiController.totalBonesCountGameOver.SetText(from.ToString());

		yield return new WaitForSeconds(3f);

		int cur = from;
		while (cur < to) {
			cur++;
			guiController.totalBonesCountGameOver.SetText(cur.ToString());

			SoundsController.instance.score.Play();
			yield return new WaitForSeconds(1f / (to - from));
		}
	}

	public void OnSave() {
		print("OnSave");

		curVelocityPower = 0f;
		isPlayerReady = true;

		iTween.MoveTo(player.gameObject, iTween.Hash("position", playerStartPos.position, "time", 0.5f, "easetype", iTween.EaseType.easeOutBounce));
		
		bgController.Revive();

		player.anim.Play("idle");


		SoundsController.instance.copter.Play();
		// Continue runs one second later, after the bounce back to the start point.
		Invoke("Continue", 1);
	}

	void Continue() {
		SoundsController.instance.mainBg.Play();
		player.collider2D.enabled = true;
		bgController.StartPlay();
		StartCoroutine("AddingForceToPlayer");
	}

	IEnumerator Hit() {
		SoundsController.instance.copter.Stop();
		SoundsController.instance.StopMain();
		SoundsController.instance.hit.Play();
		bgController.speed = 0f;
		StopCoroutine("AddingForceToPlayer");
	
		player.rigidbody2D.velocity = Vector2.zero;
		player.collider2D.enabled = false;
		isPlayerReady = false;

		// The revive is offered only when the bones exceed the next price; the first price of 1
		// needs at least 2 bones.
		if (guiController.gamePlaySaveMe.GetCost() < PlayerPrefs.GetInt("TotalBones")) {
			player.anim.Play("save");

			guiController.gamePlaySaveMe.transform.position = Vector3.down*8f;
			guiController.gamePlaySaveMe.gameObject.SetActive(true);

			guiController.gamePlaySaveMe.Show();
			yield return new WaitForSeconds(2f);
			// OnSave sets isPlayerReady during the 2 s wait, so a revived run ends this coroutine
			// here.
			if (isPlayerReady) {
				yield break;
			}

			if (gamesConter % 4 == 0) {
				AdmobManager.instance.ShowRequetedInterstita();
			}

			guiController.gamePlaySaveMe.collider2D.enabled = false;
			iTween.MoveTo(guiController.gamePlaySaveMe.gameObject, iTween.Hash("y", -8, "time", 0.3f));
		}
		print("cont failing");

		if (!isPlayerReady) {
			guiController.totalBonesCountGameOver.SetText(PlayerPrefs.GetInt("TotalBones").ToString());
			// The run's score is added to the bank, and CountSumm animates the label from the old
			// total to the new one.
			PlayerPrefs.SetInt("TotalBones", PlayerPrefs.GetInt("TotalBones") + score);

			StartCoroutine(CountSumm(PlayerPrefs.GetInt("TotalBones") - score, PlayerPrefs.GetInt("TotalBones")));

			player.anim.Play("Hit");

			isGameOver = true;

			yield return new WaitForSeconds(0.5f);

			// Blocks fly up out of view while zone0 slides back to the origin under the splash.
			bgController.MoveAllUp();

			splashFX.transform.position = new Vector3(player.transform.position.x, splashFX.transform.position.y, splashFX.transform.position.z);
			splashFX.emit = true;

			SoundsController.instance.splash.Play();

			iTween.MoveTo(bgController.zone0.gameObject, Vector3.zero, 0.5f);

			yield return new WaitForSeconds(0.25f);
			splashFX.emit = false;

			yield return new WaitForSeconds(0.75f);

			// Reset empties the block list and Init adds zone0 again, ready for the next
			// StartGame.
			bgController.Reset();	

			player.anim.Play("start_idle");
			player.transform.position = playerStartPos.position;
			bgController.Init();

			GameOver();
		}
	}
	
	void MakePlayerReady() {
		isPlayerReady = true;

		SoundsController.instance.copter.Play();
		
		StartTimer();

		curVelocityPower = 0;
		StartCoroutine("AddingForceToPlayer");
	}

	/// <summary>
	/// Every 0.03 s the push grows by 0.008 until it reaches at least 0.5 (63 steps, about 1.9 s).
	/// The push is added to the velocity, to the left while the x scale is positive. The loop ends
	/// when isPlayerReady clears.
	/// </summary>
	IEnumerator AddingForceToPlayer() {
		while(isPlayerReady) {
			if (curVelocityPower < maxVelocityPower) {
				curVelocityPower += 0.008f;
			}
			player.rigidbody2D.velocity += new Vector2(player.transform.localScale.x > 0 ? -curVelocityPower : curVelocityPower, 0f);


			yield return new WaitForSeconds(0.03f);
		}
	}

	void GameOver() {
		guiController.UpdateBGColor();
		guiController.ShowGameOver();
		guiController.gameoverScoreTF.SetText(score.ToString());
		// Keeps the highest score in the "score" pref and shows it as the best.
		if (PlayerPrefs.GetInt("score") < score) {
			PlayerPrefs.SetInt("score", score);
		}
		guiController.gameoverBestScoreTF.SetText(PlayerPrefs.GetInt("score").ToString());
		
		isGameOver = true;

		gamesConter++;
		AdmobManager.instance.Show();
		if (SocialService.instance != null) {
			SocialService.instance.PostScore(score);
		}
	}
}
