/*
 * An owner-attached area that, while dangerous, removes a qualifying player standing in it and
 * adds that player's score times their multiplier to the owner. Its alpha shows whether it is
 * armed.
 */
using UnityEngine;

public class BackstabZone : MonoBehaviour {

	/// <summary>
	/// Wem gehört der Backstab?
	/// </summary>
	public Player owner;
	private GameManager gameManager;
    public bool dangerous = false;

	void Awake()
	{
		gameManager = (GameManager)FindSceneObjectsOfType(typeof(GameManager))[0];
	}

    public void Update()
    {
        Color color = renderer.material.color;
        color.a = dangerous ? 0.7f : 0.2f;
        renderer.material.color = color;
    }



	void OnTriggerStay(Collider other)
	{
        if (!dangerous)
            return;

		Player target = other.transform.GetComponent<Player>();
		if (target == null)
			return;

		if (target == owner)
			return;

		if(target.teamIndex != owner.teamIndex) //Team mates
			return;

		gameManager.DestroyPlayer(target, true);
		// Destroy is deferred to the end of the frame, so the removed player's Score can still be
		// read here.
		owner.Score += (target.Score * target.backstabMultiplier);
	}
}
