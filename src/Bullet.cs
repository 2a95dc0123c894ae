/*
 * Each frame this rescales the bullet's rigidbody to a fixed speed of 25 and turns the transform
 * so its up axis follows the velocity. A collision counter decides when the bullet dies, and each
 * collision before that plays a sound. When a bullet is destroyed and the player's bullet count is
 * zero or below, it hands control back to PlayerController through CheckDynamics.
 */
using SimplyBullets;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    /// <summary>
    /// Counts collisions so far; BulletsManager's value-based CreateBullet sets it after
    /// Instantiate, when Awake has already reset it to 0, so the passed count survives.
    /// </summary>
    private int m_numberOfBounces;
    private float m_magnitude;
    private Transform m_trigger;

    public int NumberOfBounces
    {
        get { return m_numberOfBounces; }
        set { m_numberOfBounces = value; }
    }

    private void Awake()
    {
        m_magnitude = 25.0f;
        m_numberOfBounces = 0;
        // Child named Shell, re-pinned to the bullet's origin every Update so it cannot drift away
        // from the bullet.
        m_trigger = transform.FindChild("Shell");
    }

    private void Start()
    {
        // Translate works in local space here, so the offset of -0.1 and 1.5 follows the bullet's
        // spawn rotation.
        transform.Translate(-0.1f, 1.5f, 0.0f);
    }
    
    private void Update()
    {
        m_trigger.localPosition = Vector3.zero;


        // The speed is rescaled only for a non-zero target and a moving body, which avoids
        // dividing by zero. Example: velocity (3, 4) has magnitude 5, so it is multiplied by 25/5
        // and becomes (15, 20).
        if (m_magnitude != 0)
        {
            if (rigidbody2D.velocity.magnitude != 0)
            {
                rigidbody2D.velocity *= m_magnitude / rigidbody2D.velocity.magnitude;
            }
        }

        // Vector2.Angle is unsigned, from 0 to 180. For rightward motion it is mirrored to 360
        // minus the angle, so a velocity of (1, 0) gives 90, then 270, and the up axis points
        // along the motion.
        float angle = Vector2.Angle(Vector2.up, rigidbody2D.velocity.normalized);
        if (rigidbody2D.velocity.x > 0)
        {
            angle = 360.0f - angle;
        }

        transform.eulerAngles = new Vector3(0, 0, angle);
    }
    
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // The counter reaches 10 after ten collisions, so the eleventh collision destroys the
        // bullet without playing the sound.
        if (m_numberOfBounces > 9)
        {
            Destroy(gameObject);
            return;
        }
        ++m_numberOfBounces;
        AudioManager.playBoom();
    }

    private void OnDestroy()
    {
        if ( PlayerController.Instance.NumberOfBullets <= 0) {
            PlayerController.Instance.CheckDynamics();
        }
    }
}
