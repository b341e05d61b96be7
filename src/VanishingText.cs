/*
 * Shows a text for a set time and then fades it out. Init sets the text, colour and timings, and
 * Update counts down, lowering alpha over the last vanishTime seconds before destroying the
 * object.
 */
using UnityEngine;

[RequireComponent(typeof (TextMesh), typeof (MeshRenderer))]
public class VanishingText : MonoBehaviour {

	TextMesh textMesh;
	float timeLeft;
	float vanishStartTime;
	float startAlpha;
	float Alpha {
		get { return renderer.material.color.a; }
		set {
			var col = renderer.material.color;
			col.a = value;
			renderer.material.color = col;
		}
	}

	public void Init(string text, Color color, float timeTillVanish, float vanishTime) {
		textMesh.text = text;
		renderer.material.color = color;
		// timeLeft counts down the whole lifetime, so the fade begins when it drops below
		// vanishTime.
		timeLeft = timeTillVanish + vanishTime;
		vanishStartTime = vanishTime;
		startAlpha = Alpha;
	}

	void Awake () {
		textMesh = GetComponent<TextMesh> ();
		renderer.material = new Material (renderer.material);
	}

	void Start () {

	}

	void Update () {
		timeLeft -= Time.smoothDeltaTime;
		if (timeLeft < 0) {
			Destroy (gameObject);
		} else if (timeLeft < vanishStartTime) {
			// Example: with vanishTime 1 and start alpha 1, the alpha is 0.5 when 0.5 s remain. If
			// vanishTime is 0, this branch is never reached.
			Alpha = timeLeft / vanishStartTime * startAlpha;
		}
	}
}
