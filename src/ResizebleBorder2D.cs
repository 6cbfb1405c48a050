/*
 * Stretches the border's x scale to the screen shape, against 4:3 in landscape or 3:4 in portrait;
 * 1920x1080 gives 1.33 and 1080x1920 gives 0.75.
 */
using UnityEngine;

public class ResizebleBorder2D : MonoBehaviour {
	public Transform leftPoint;
	public Transform rightPoint;

	public static ResizebleBorder2D instance; 

	void Awake() {
		instance = this;

		bool isWide = Screen.width > Screen.height;
		float curScale = isWide ? (Screen.width/4f*3f)/Screen.height : (Screen.width/3f*4f)/Screen.height;
		transform.localScale = new Vector3(curScale, 1, 1);
	}
}
