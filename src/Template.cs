using UnityEngine;

/// <summary>
/// Empty MonoBehaviour skeleton with only stub Unity callbacks.
/// </summary>
public class Template : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	
	}

	void Start () {
	
	}

	void Update () {
	
	}
}
