/*
 * Reacts to bullets touching a scene object, with three inspector flags choosing the result. The
 * object can play its AudioSource, remove the bullet, and destroy itself. When it destroys itself
 * it can first spawn BodyManager's boom prefab, the growing explosion that pushes and kills
 * bodies.
 */
using SimplyBullets;
using UnityEngine;

/// <summary>
/// Class <c>DynamicObject</c>
/// </summary>
public class DynamicObject : MonoBehaviour
{
    [SerializeField]
    private bool m_boomPower;

    [SerializeField]
    private bool m_destroyBullet;

    [SerializeField]
    private bool m_destroyOnShot;

    /// <summary>
    /// The enter, stay and leave handlers all pass the other transform to Collided, so a bullet
    /// touching over several frames runs it again on each call.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        Collided(collision.transform);
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        Collided(collision.transform);
    }

    private void OnCollisionLeave2D(Collision2D collision)
    {
        Collided(collision.transform);
    }

    private void Booms()
    {
        AudioManager.playYeah();
        // The boom prefab comes from BodyManager, so a BodyManager instance must already exist in
        // the scene.
        Instantiate(BodyManager.Instance.BoomPrefab, transform.position, transform.rotation);
    }

    public void Collided(Transform collision)
    {
        if (collision.gameObject.tag == "Bullet")
        {
            if (GetComponent<AudioSource>() != null)
            {
                if (m_destroyOnShot)
                {
                    // The crate goes this frame, so its sound plays from a point that outlives it.
                    AudioSource.PlayClipAtPoint(GetComponent<AudioSource>().clip, transform.position);
                }
                else
                {
                    GetComponent<AudioSource>().Play();
                }
            }

            // Only objects tagged Bullet get here, so the destroyed object is the bullet itself.
            if (m_destroyBullet)
            {
                Destroy(collision.gameObject);
            }

            if (m_destroyOnShot)
            {
                // The explosion is only possible together with destroy-on-shot; with m_boomPower
                // alone, a hit does nothing beyond sound and bullet removal.
                if (m_boomPower)
                {
                    Booms();
                }
                Destroy(gameObject);
            }
        }
    }
}
