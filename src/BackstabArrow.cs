/*
 * A homing projectile: while Move is on it steers toward its target for a limited time. If it
 * touches that target while dangerous, it removes the player and spawns a BackstabDrain that
 * carries the target's score times its multiplier back toward the owner. It destroys itself once
 * it is far outside the camera view.
 */
using UnityEngine;

public class BackstabArrow : MonoBehaviour {
    /// <summary>
    /// Wie hat den Pfeil abgeschossen.
    /// </summary>
    public Player owner = null;
    /// <summary>
    /// Auf welchen gegnerischen Spieler wird gezielt.
    /// </summary>
    public Player target = null;
    /// <summary>
    /// Ist der Pfeil relevant?
    /// </summary>
    public bool dangerous = false;
    /// <summary>
    /// Ab wann darf der Pfeil nicht mehr korrigieren.
    /// </summary>
    public float correctionTimeLeft = 0.0f;

    public float Alpha
    {
        get { return renderer.material.color.a; }
        set 
        {
            Color color = renderer.material.color;
            color.a = value;
            renderer.material.color = color;
        }
    }

    private bool move;
    public bool Move
    {
        get { return move; }
        set 
        {
            move = value;
            GetComponent<TrailRenderer>().enabled = value;
        }
    }

    private GameManager gameManager;

    private void Awake()
    {
        gameManager = (GameManager)FindSceneObjectsOfType(typeof(GameManager))[0];
        Move = false;
    }


    private void Start()
    {
        if (owner == null)
            return;

        // Copies the owner's colour but keeps the arrow's own alpha.
        float a = Alpha;
        renderer.material.color = owner.renderer.material.color;
        Alpha = a;

        TrailRenderer trail = GetComponent<TrailRenderer>();
        // Copies the trail material so the tint affects this trail only.
        trail.material = new Material(trail.material);
        trail.material.SetColor("_TintColor", renderer.material.color);
    }

    public void Update()
    {
        if (!Move)
            return;

        // Steering stops once the time has run out, yet a start value of 0 still gives one
        // steering frame.
        if (correctionTimeLeft < 0.0f)
            return;


        if (target != null)
        {
            correctionTimeLeft -= Time.deltaTime;
            // This vector points from the target to the arrow, so the angle turns local +x away
            // from the target and the force along local left drives the arrow toward it. Velocity
            // is cleared first so speed does not build up across frames.
            Vector3 direction = transform.position - target.transform.position;
            float oldAngle = transform.rotation.eulerAngles.z;
            float wantedAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            float angle = Mathf.MoveTowardsAngle(oldAngle, wantedAngle, owner.backstabArrowRotationSpeed * Time.deltaTime);
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            rigidbody.velocity = new Vector3();
            rigidbody.AddRelativeForce(Vector3.left * owner.backstabArrowSpeed);
        }
    }

    public void LateUpdate()
    {
        if (!Move)
            return;

        Vector3 point = Camera.main.WorldToViewportPoint(transform.position);
        // Viewport coordinates run from 0 to 1 on screen, so this leaves a wide margin before the
        // arrow is removed.
        if (point.x < -1.1f || point.x > 1.1f || point.y < -1.1f || point.y > 1.1f)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Check(other);
    }

    private void OnTriggerStay(Collider other)
    {
        // Stay also checks, so a target already overlapping when dangerous turns on is still hit.
        Check(other);
    }

    private void Check(Collider other)
    {
        if (!dangerous)
            return;

        Player target = other.transform.GetComponent<Player>();
        if (target == null)
            return;

        if (target != this.target)
            return;

        GameObject go = (GameObject)Instantiate(owner.backstabArrowDrainPrefab, target.transform.position, transform.rotation);
        go.rigidbody.AddRelativeForce(Vector3.left * owner.backstabArrowDrainSpeed);
        BackstabDrain drain = go.GetComponent<BackstabDrain>();
        drain.owner = owner;
        drain.Score = target.Score * target.backstabMultiplier;
        Destroy(gameObject);

        gameManager.DestroyPlayer(target, true);
    }
}
