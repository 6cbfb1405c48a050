/*
 * Holds the game's audio sources behind a static instance set in Awake, so other scripts play them
 * through SoundsController.instance.
 */
using UnityEngine;

public class SoundsController : MonoBehaviour {
	public AudioSource click;
	public AudioSource gameover;
	public AudioSource hit;
	public AudioSource mainBg;
	public AudioSource score;
	public AudioSource copter;
	public AudioSource splash;
	public AudioSource save;

	public static SoundsController instance;
	
	void Awake() {
		instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void StopMain() {
		mainBg.Stop();
	}
}
