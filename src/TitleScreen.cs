/*
 * Title menu that starts the Game scene with a team count and joystick mode, chosen either by
 * on-screen buttons or by keys 4, 6 and 8. Escape quits.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour {

	public GUISkin buttons;
	public TextMesh centerText;
	public GameManager gameManagerPrefab;
	public float buttonsYPos = 0.8f;
	public float buttonsWidth = 120;
	public float buttonsHeight = 45;
	public float buttonsOffset = 0.1f;

	void Awake () {
	}

	void Start () {
	
	}

	void Update () {
		// Escape is checked while held, and if it is down no other input is read that frame.
		if (Input.GetKey (KeyCode.Escape)) {
			Application.Quit ();
			return;
		}

		if (Input.GetKeyDown (KeyCode.Alpha4)) {
			LoadGame (2, false);
		}
		if (Input.GetKeyDown (KeyCode.Alpha6)) {
			LoadGame (3, false);
		}
		if (Input.GetKeyDown (KeyCode.Alpha8)) {
			LoadGame(4, false);
		}
	}

	/// <summary>
	/// The choice is stored in the PersistentConfiguration instance before the Game scene loads.
	/// </summary>
	void LoadGame(int teamCount, bool separateJoysticks) {
		var pers = PersistentConfiguration.Instance;
		pers.TeamCount = teamCount;
		pers.SeparateJoysticks = separateJoysticks;
		Application.LoadLevel ("Game");
	}

	void OnGUI() {
		GUI.skin = buttons;

		float centerX = Screen.width / 2;
		float buttonsY = buttonsYPos * Screen.height;
		float offset = buttonsOffset * Screen.height;

		// Four buttons plus three gaps span 4 widths and 3 offsets; starting half that span left
		// of centre centres the row. Example: on a 1280x720 screen with width 120 and offset 72,
		// left is 292 and the row ends at 988.
		var left = centerX - offset * 1.5f - buttonsWidth * 2;
		var i = 0;
		bool buttonJoystick = GUI.Button (new Rect (left + (buttonsWidth + offset) * i++, buttonsY, buttonsWidth, buttonsHeight), "4 Players\n(4 gamepads)");
		bool buttonKeyboard = GUI.Button (new Rect (left + (buttonsWidth + offset) * i++, buttonsY, buttonsWidth, buttonsHeight), "4 Players\n(2 gamepads)");
		bool button6 = GUI.Button (new Rect (left + (buttonsWidth + offset) * i++, buttonsY, buttonsWidth, buttonsHeight), "6 Players\n(3 gamepads)");
		bool button8 = GUI.Button (new Rect (left + (buttonsWidth + offset) * i++, buttonsY, buttonsWidth, buttonsHeight), "8 Players\n(4 gamepads)");

		// The first two buttons both start two teams and differ only in separateJoysticks.
		if (buttonJoystick) {
			LoadGame (2, true);
		} else if (buttonKeyboard) {
			LoadGame (2, false);
		} else if (button6) {
			LoadGame (3, false);
		} else if (button8) {
			LoadGame (4, false);
		}
	}
}
