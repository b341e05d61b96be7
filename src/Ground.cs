using UnityEngine;

public class Ground : MonoBehaviour
{
	/// <summary>
	/// Um wieviel soll der den Boden tragende Kreis translated werden, solange der Ball den Boden berührt?
	/// </summary>
	public Vector3 velocity;

	/// <summary>
	///  Berührt der Ball den Boden?
	/// </summary>
	private bool ballInside;

	public void Awake()
	{
        
		ballInside = false;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(ballInside)
		{
			// Moves the parent of the ground while a ball touches it, not the ground itself.
			transform.parent.transform.Translate(velocity*Time.deltaTime);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.GetComponent<Ball>() == null)
			return;
		ballInside = true;
	}

	void OnTriggerExit(Collider other)
	{
		if(other.GetComponent<Ball>() == null)
			return;
		// Any single ball leaving clears the flag, even if another ball is still inside.
		ballInside = false;
	}
}
