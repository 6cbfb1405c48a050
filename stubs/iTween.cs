// Stand-in for the iTween tweening library: a small replacement written from this game's calls. Each
// tween is a component on its target, moved on by the frame loop.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType {
		linear,
		easeOutBounce
	}

	private Hashtable args;
	private string kind;
	private float elapsed;
	private bool isRunning;
	private Vector3 from;
	private Vector3 to;
	private Color fromColor;
	private Color toColor;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) {
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		Launch(target, "move", args);
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time) {
		Launch(target, "moveby", Hash("amount", amount, "time", time));
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time) {
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		Launch(target, "scale", args);
	}

	public static void ValueTo(GameObject target, Hashtable args) {
		Launch(target, "value", args);
	}

	static void Launch(GameObject target, string kind, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		// A tween of no time and no delay lands at once.
		tween.Step(0);
	}

	float Number(string key) {
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0f;
	}

	void Update() {
		Step(args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"] ? Time.unscaledDeltaTime : Time.deltaTime);
	}

	/// <summary>
	/// The start value is taken once the delay has passed; the tween ends exactly on its target.
	/// </summary>
	void Step(float deltaTime) {
		elapsed += deltaTime;
		if (!enabled || elapsed < Number("delay")) {
			return;
		}
		if (!isRunning) {
			isRunning = true;
			from = kind == "scale" ? transform.localScale : transform.position;
			to = kind == "scale" ? (Vector3)args["scale"] : kind == "moveby" ? from + (Vector3)args["amount"] : args.ContainsKey("position") ? (Vector3)args["position"] : new Vector3(from.x, Number("y"), from.z);
			if (kind == "value") {
				fromColor = (Color)args["from"];
				toColor = (Color)args["to"];
			}
		}
		float t = Number("time") > 0 ? Math.Min(1f, (elapsed - Number("delay")) / Number("time")) : 1f;
		// Any ease but easeOutBounce, linear included, follows t*t*(3-2t) here, whereas iTween
		// moves linearly for linear and defaults to easeOutExpo.
		float eased = t >= 1f ? 1f : args["easetype"] is EaseType.easeOutBounce ? Bounce(t) : t * t * (3f - 2f * t);
		if (kind == "value") {
			Color color = t >= 1f ? toColor : new Color(fromColor.r + (toColor.r - fromColor.r) * eased, fromColor.g + (toColor.g - fromColor.g) * eased, fromColor.b + (toColor.b - fromColor.b) * eased, fromColor.a + (toColor.a - fromColor.a) * eased);
			((GameObject)args["onupdatetarget"]).SendMessage((string)args["onupdate"], color);
		} else {
			Vector3 value = t >= 1f ? to : from + (to - from) * eased;
			if (kind == "scale") {
				transform.localScale = value;
			} else {
				transform.position = value;
			}
		}
		// A finished tween is only disabled and stays on its object, where iTween removes its
		// component.
		enabled = t < 1f;
	}

	static float Bounce(float t) {
		if (t < 1f / 2.75f) {
			return 7.5625f * t * t;
		}
		if (t < 2f / 2.75f) {
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f) {
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
