/*
 * A score pickup that homes in on its owner: each frame it turns toward the owner and is pushed
 * along local left. When it touches the owner, it adds its Score to the owner's, shows a "+N
 * power!" text and plays the owner's power-up sound. It stays idle while owner is null.
 */
using UnityEngine;

public class BackstabDrain : MonoBehaviour
{
    /// <summary>
    /// Wessen Backstab das ist.
    /// </summary>
    public Player owner;

    private float score;
    public float Score
    {
        get { return score; }
        set 
        { 
            score = value;
            // Setting Score also updates the label, so scoreText must be assigned first.
            scoreText.text = score.ToString();
        }
    }

    public TextMesh scoreText;

    private GameManager gameManager;

    private void Awake()
    {
        gameManager = (GameManager)FindSceneObjectsOfType(typeof(GameManager))[0];
    }

    // Use this for initialization
    private void Start()
    {
        if (owner == null)
            return;
        
        scoreText.renderer.material = new Material(scoreText.renderer.material);
        scoreText.renderer.material.color = Color.white;

        renderer.material.color = owner.renderer.material.color;
    }

    // Update is called once per frame
    public void Update()
    {
        if (owner != null)
        {
            Vector3 direction = transform.position - owner.transform.position;
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            // Velocity is cleared each frame so the push gives a steady speed rather than speeding
            // up.
            rigidbody.velocity = new Vector3();
            rigidbody.AddRelativeForce(Vector3.left * owner.backstabArrowDrainSpeed);

            // Keeps the label upright while the body rotates.
            scoreText.transform.rotation = Quaternion.identity;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Player player = other.transform.GetComponent<Player>();

        if (player == null)
            return;

        if (player != owner)
            return;

        owner.Score += Score;
        Destroy(gameObject);

        gameManager.CreateActionText("+" + Score + " power!", transform.position, owner.renderer.material.color);
        if (player.sfxPowerUp != null)
            AudioSource.PlayClipAtPoint(player.sfxPowerUp, Camera.main.transform.position);
    }
}
