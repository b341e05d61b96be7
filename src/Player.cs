/*
 * Drives one player disc. Each physics step it turns a gamepad stick into force and pushes nearby
 * players of other teams away with an antigravity field that grows with score. Each frame it
 * checks the action button and whether the disc has left the arena. A backstab arrow, made only
 * when a teammate exists, rides on the player pointing at that teammate and is re-aimed after
 * movement; the button launches it, and a new one is made after a delay. Picking up a ball raises
 * the score, which updates the label and enlarges the field. The scene's GameManager supplies the
 * player list and the arena radius.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class Player : MonoBehaviour {

	public GameObject backstabArrowPrefab;
	public GameObject backstabArrowDrainPrefab;
	public GameObject[] ChainLinks { get; set; }

	public AudioClip sfxPickedUp;
	public AudioClip sfxPowerUp;
	public AudioClip sfxShoot;

	public int teamIndex = 1;
	public int playerInTeamIndex = 1;
	public int gamepadIndex = 1;
	public int controlStickIndex = 1;
	public int buttonIndex = 1;
	public int speed = 10;
	public float backstabArrowDistance = 1.0f;
	public float backstabArrowRespawn = 1.0f;
	public float backstabArrowRotationSpeed = 90.0f;
	public float backstabArrowSpeed = 500.0f;
	public float backstabArrowCorrectionTime = 2.0f;
	public float backstabArrowDrainSpeed = 500.0f;
	public float backstabMultiplier = 2.0f;
	public GameObject antigravZone;
	public float antigravSizePerScore = 1.0f;
	public float antigravSizePow = 1.0f;  // size = score ^ pow * per score
	public float antigravForcePerScore = 1.0f;
	public float antigravForcePow = 1.0f;
	public float score = 10.0f;
	public TextMesh scoreText;

	BackstabArrow currentBackstabArrow;
	Transform planeTransform;
	public GameObject directionMarker;
	float directionMarkerDistance;

	GameManager gameManager;

	// Use this for initialization
	void Start () {
		// Takes the first GameManager found in the scene; Update, FixedUpdate and GetTeammate all
		// read it.
		gameManager = (GameManager) FindSceneObjectsOfType (typeof(GameManager))[0];
		name = "Team #" + teamIndex + "-" + playerInTeamIndex;
		planeTransform = GetComponentInChildren<MeshRenderer> ().transform;

		antigravZone.renderer.material = new Material (antigravZone.renderer.material);
		var playerColor = renderer.material.color;
		antigravZone.renderer.material.color = playerColor;
		directionMarker.renderer.material = renderer.material;
		// The marker's offset in the scene sets how far from the centre it sits when a stick is
		// pushed; the marker then starts at the centre.
		directionMarkerDistance = directionMarker.transform.localPosition.magnitude;
		directionMarker.transform.localPosition = Vector3.zero;
		scoreText.renderer.material = new Material (scoreText.renderer.material);
		scoreText.renderer.material.color = Color.black;

		// Goes through the setter so the label shows the starting score.
		Score = score;

		CreateBackstabArrow ();
	}
	
	// Update is called once per frame
	public void Update () {
		string gamepad = "Team" + gamepadIndex;
		string actionAxis = gamepad + "Action" + buttonIndex;
		if (Input.GetButtonDown (actionAxis)) {
			StartCoroutine (ShootBackstabArrow ());
		}

		// The arena is a circle around the origin, and the player is removed once its whole disc
		// is outside it: with arena radius 20 and x scale 2, that happens when the centre is more
		// than 21 away.
		if (transform.position.magnitude - transform.localScale.x / 2.0f > gameManager.ArenaRadius) {
			gameManager.DestroyPlayer(this, false);
		}
	}

	void LateUpdate() {
		// The zone is scaled to the field's diameter: score 10, pow 1 and 1 per score give radius
		// 10 and an x/y scale of 20.
		antigravZone.transform.localScale = new Vector3 (AntigravRadius * 2.0f, AntigravRadius * 2.0f, 0.1f);

		// Runs after Update, so the arrow follows both players' current positions.
		AlignBackstabArrow ();
	}

	float AntigravRadius {
		get { 
			return Mathf.Pow(score, antigravSizePow) * antigravSizePerScore;
		}
	}

	float AntigravForce {
		get {
			return Mathf.Pow(score, antigravForcePow) * antigravForcePerScore;
		}
	}

	void CreateBackstabArrow() {

		Player player = GetTeammate ();
		if (player == null) {
			return;
		}

		var backstabArrowGameObject = (GameObject) Instantiate (backstabArrowPrefab);
		currentBackstabArrow = backstabArrowGameObject.GetComponent<BackstabArrow> ();
		currentBackstabArrow.Alpha = 0.4f;
		currentBackstabArrow.transform.parent = transform;
		currentBackstabArrow.owner = this;
		currentBackstabArrow.target = player;

		AlignBackstabArrow ();
	}

	void AlignBackstabArrow () {
		if (currentBackstabArrow == null) {
			return;
		}

		// When the teammate is gone, the arrow is removed, and this method makes no replacement.
		if (currentBackstabArrow.target == null) {
			Destroy (currentBackstabArrow.gameObject);
			currentBackstabArrow = null;
			return;
		}

		// Example: with this player at (0,0) and the teammate at (0,2), the vector is (0,-2) and
		// the angle is -90°. The arrow then sits at (0, distance), on the teammate's side, with
		// its +x axis pointing away from the teammate.
		Vector3 vector = transform.position - currentBackstabArrow.target.transform.position;
		float angleRad = Mathf.Atan2(vector.y, vector.x);
		float angleDeg = angleRad * Mathf.Rad2Deg;
		currentBackstabArrow.transform.rotation = Quaternion.AngleAxis(angleDeg, Vector3.forward);
		currentBackstabArrow.transform.localPosition = new Vector3(
			Mathf.Cos (angleRad) * -backstabArrowDistance,
			Mathf.Sin (angleRad) * -backstabArrowDistance);
	}

	IEnumerator ShootBackstabArrow() {

		if (currentBackstabArrow == null) {
			yield break;
		}

		AlignBackstabArrow ();
		currentBackstabArrow.rigidbody.isKinematic = false;
		// The arrow's local -x faces the teammate, so Vector3.left fires it toward them.
		currentBackstabArrow.rigidbody.AddRelativeForce (Vector3.left * backstabArrowSpeed);
		currentBackstabArrow.correctionTimeLeft = backstabArrowCorrectionTime;
		currentBackstabArrow.Move = true;
		currentBackstabArrow.dangerous = true;
		currentBackstabArrow.Alpha = 1.0f;
		currentBackstabArrow.transform.parent = null;
		// Detached and forgotten, so further presses do nothing until CreateBackstabArrow runs
		// after the respawn delay.
		currentBackstabArrow = null;

		if (sfxShoot != null) {
			AudioSource.PlayClipAtPoint(sfxShoot, Camera.main.transform.position);
		}

		yield return new WaitForSeconds (backstabArrowRespawn);

		CreateBackstabArrow ();
	}

	/// <summary>
	/// Returns a teammate: the first other live player with the same teamIndex, or null when there
	/// is none.
	/// </summary>
	Player GetTeammate() {
		return gameManager.players
			.Where (player => player != null && player != this)
			.FirstOrDefault (player => player.teamIndex == teamIndex);
	}

	void FixedUpdate()
	{
		string gamepad = "Team" + gamepadIndex;
		string stick = gamepad + "_" + controlStickIndex;
		// Axis names follow a fixed pattern: gamepadIndex 2 and controlStickIndex 1 read
		// "Team2_1H" and "Team2_1V".
		float h = Input.GetAxisRaw (stick + "H");
		float v = Input.GetAxisRaw (stick + "V");
		rigidbody.AddRelativeForce (new Vector3 (h, v, 0) * speed);

		// direction marker
		directionMarker.transform.localPosition = new Vector3 (h, v).normalized * directionMarkerDistance + new Vector3(0, 0, -1);

		// Players on this team, this one included, are never pushed.
		foreach (var otherPlayer in gameManager.players) {
			if (otherPlayer == null) {
				continue;
			} else if (otherPlayer.teamIndex == teamIndex) {
				continue;
			}

			var diff = otherPlayer.transform.position - transform.position;
			var distance = diff.magnitude;
		
			// Skipping distances at or beyond the radius also keeps a zero radius from being
			// divided by.
			if (distance >= AntigravRadius) {
				continue;
			}

			// Example: with radius 10 and distance 4, the factor is 0.6, so the push is 60% of
			// AntigravForce, falling to 0 at the edge.
			var factor = 1.0f - distance / AntigravRadius; // force linear to distance
			float force = factor * AntigravForce;
			otherPlayer.rigidbody.AddRelativeForce (diff.normalized * force);
		}
	}
		 
	void OnTriggerEnter (Collider other) {
		
		// A disabled player collects no balls.
		if (!enabled) {
			return;
		}

		var ball = other.transform.GetComponent<Ball> ();
		if (ball != null) {
			Destroy (ball.gameObject);
			// Through the setter this refreshes the label, and a higher score widens and
			// strengthens the field.
			Score++;

			if (sfxPickedUp != null) {
				AudioSource.PlayClipAtPoint(sfxPickedUp, Camera.main.transform.position);
			}
		}
	}

	public float Score {
		get { return score; }
		set {
			score = value;
			scoreText.text = score.ToString ();
		}
	}
}
