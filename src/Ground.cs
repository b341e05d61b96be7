using UnityEngine;

public class Ground : MonoBehaviour
{
	/// <summary>
	/// Um wieviel soll der den Boden tragende Kreis translated werden, solange der Ball den Boden berührt?
	/// </summary>
	public Vector3 velocity;

	/// <summary>
	///  Wieviele Bälle berühren den Boden?
	/// </summary>
	private int ballInside;

	public void Awake()
	{
        
		ballInside = 0;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(ballInside > 0)
		{
			// Moves the parent of the ground while a ball touches it, not the ground itself.
			transform.parent.transform.Translate(velocity*Time.deltaTime);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.GetComponent<Ball>() == null)
			return;
		ballInside++;
	}

	void OnTriggerExit(Collider other)
	{
		if(other.GetComponent<Ball>() == null)
			return;
		ballInside--;
	}
}
