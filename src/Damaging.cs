/*
 * Makes an object lethal: colliding players are removed as non-backstab deaths, and arrows
 * entering its trigger are destroyed.
 */
using UnityEngine;

public class Damaging : MonoBehaviour
{
    private GameManager gameManager;

    private void Awake()
    {
        gameManager = (GameManager)FindSceneObjectsOfType(typeof(GameManager))[0];
    }

    void OnCollisionEnter(Collision collision)
    {
        // Unity sends collision and trigger messages even to disabled scripts, so this check is
        // needed to switch the hazard off.
        if(!enabled)
            return;

        Player player = collision.transform.GetComponent<Player>();
        if (player != null)
        {
            gameManager.DestroyPlayer(player, false);
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (!enabled)
            return;

        BackstabArrow arrow = collider.transform.GetComponent<BackstabArrow>();
        if (arrow != null)
        {
            Destroy(arrow.gameObject);
        }
    }
}
