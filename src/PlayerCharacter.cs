/*
 * Reacts to trigger contacts by tag. Walls end the run through GameController.OnHit, palms and
 * walls shake, and bones add a point, leave an effect and vanish. A coroutine flips vint every 0.1
 * s to animate it.
 */
using UnityEngine;
using System.Collections;

public class PlayerCharacter : MonoBehaviour {
	public Transform vint;

	public Animator anim;

	public GameObject fxPrefab;

	void Start() {
		StartCoroutine("VintTurning");
	}

	public void OnKick() {
	}
	
	public void OnIdle() {
		anim.Play("start_idle");
	}

	public void OnTriggerEnter2D(Collider2D other) {
		if (other.tag == "wall") {

			GameController.instance.OnHit();

			if (other.GetComponent<Animator>() != null) {
				other.GetComponent<Animator>().Play("shake");
			}
		}

		if (other.tag == "palma") {
			other.GetComponent<Animator>().Play("shake");
		}


		if (other.tag == "bone") {
			GameController.instance.AddScore();

			GameObject part = Instantiate(fxPrefab) as GameObject;
			part.transform.position = other.transform.position;
			// Parenting the effect to the bone's block makes it scroll along with that block.
			part.transform.parent = other.transform.parent;

			Destroy(other.gameObject);
		}
	}

	IEnumerator VintTurning() {
		while (true) {
			vint.localScale = new Vector3(-vint.localScale.x, 1, 1);
			yield return new WaitForSeconds(0.1f);
		}
	}

	void FixedUpdate() {
	}
}
