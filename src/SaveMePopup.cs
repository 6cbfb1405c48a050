/*
 * Sells a revive for bones. Show prices and displays the popup; a click counts the bank down,
 * deducts the cost and calls GameController.OnSave. Each showing raises the price by 5, and Reset
 * returns it to 1.
 */
using UnityEngine;
using System.Collections;

public class SaveMePopup : MonoBehaviour {
	private int counter;

	public TextLabel costTf;
	public TextLabel totalTF;

	private int step = 5;
	private int cost = 1;

	public void Show() {
		collider2D.enabled = true;

		totalTF.SetText(PlayerPrefs.GetInt("TotalBones").ToString());
		gameObject.SetActive(true);
		cost = GetCost();
		costTf.SetText(cost.ToString());

		// ignoretimescale lets the popup slide in even while the game is paused.
		iTween.MoveTo(gameObject, iTween.Hash("y", 0, "time", 0.3f, "ignoretimescale", true));

		counter++;
	}

	public int GetCost() {
		// Show raises counter after pricing, so prices run 1, 6, 11 and so on.
		return 1 + step * counter;
	}

	void OnMouseDown() {
		OnSave();

		SoundsController.instance.click.Play();

		iTween.ScaleTo(gameObject, new Vector3(0.9f, 0.9f, 0.9f), 0.3f);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.3f, "delay", 0.5f));
	}

	IEnumerator CountSumm(int from, int to) {
		int cur = from;
		SoundsController.instance.save.Play();
		SoundsController.instance.score.pitch = 0.8f;

		while (to < cur) {
			print(cur);
			cur--;
			
			SoundsController.instance.score.Play();
			totalTF.SetText(cur.ToString());
			// Each step waits 1/cost s, so the count takes about one second.
			yield return new WaitForSeconds(1f / (from - to));
		}

		PlayerPrefs.SetInt("TotalBones", PlayerPrefs.GetInt("TotalBones") - cost);

		yield return new WaitForSeconds(1);

		SoundsController.instance.score.pitch = 1f;
	}

	void OnSave() {
		StartCoroutine(CountSumm(PlayerPrefs.GetInt("TotalBones"), PlayerPrefs.GetInt("TotalBones") - cost));

		iTween.MoveTo(gameObject, iTween.Hash("y", -8, "time", 0.3f, "delay", 1f));

		// Disabling the collider stops a second click from charging twice.
		collider2D.enabled = false;
		GameController.instance.OnSave();

		GAB.f_Track_ScreenCur("Save " + counter);
	}

	public void Reset() {
		counter = 0;
		cost = 1;
	}
}
