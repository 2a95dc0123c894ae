using SimplyBullets;
using UnityEngine;

/// <summary>
/// Class <c>Boom</c> 
/// Boom is the explosion which a Bullet creates or a DynamicObject with a
/// component attached to it. It pushes the Body objects away. The pushforce
/// depends on the point where the body was touched by the explosion.
/// </summary>
public class Boom : MonoBehaviour
{
    /// <summary>
    /// The collider radius grows by speed per second until it reaches toR, then the explosion is
    /// removed; at 1 and 3 that takes 3 seconds.
    /// </summary>
    public float toR = 3.0f;
    public float speed = 1.0f;

    private void Start()
    {

    }

    private void LateUpdate()
    {
        GetComponent<CircleCollider2D>().radius += speed * Time.deltaTime;

        if (GetComponent<CircleCollider2D>().radius >= toR)
        {
            Destroy(gameObject);
        }
    }
    
    private void Kill()
    {
        Destroy(gameObject);
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        // A hit on a child part of an "Obj" parent kills the parent Body; dead bodies (layer 13)
        // are not killed again but still get pushed.
        if (coll.gameObject.tag == "Body" && coll.gameObject.layer != 13)
        {
            if (coll.transform.parent.name == "Obj")
            {
                coll.transform.parent.GetComponent<Body>().Bloody();
                coll.transform.parent.GetComponent<Body>().Kill();
            }
            else
            {
                coll.transform.GetComponent<Body>().Bloody();
                coll.transform.GetComponent<Body>().Kill();
            }
        }
        // Force scales with the hit object's mass, so light and heavy objects get similar
        // acceleration; anything hit must have a Rigidbody2D.
        AddExplosionForce(coll.gameObject.rigidbody2D, coll.gameObject.rigidbody2D.mass * 9000.0f, transform.position, GetComponent<CircleCollider2D>().radius, coll.contacts[0].point);
    }

    /// <summary>
    /// Method <c>AddExplosionForce</c>
    /// Adds Force to Body. It computes the Position of the Body based on the
    /// position where the explosion touched the body and adds corresponding
    /// force to it.
    /// <param name="body">The body which will get the force.</param>
    /// <param name="explosionForce">The total force the explosion has.</param>
    /// <param name="explosionPosition">Center point of the explosion.</param>
    /// <param name="explosionRadius">Radius of the explosion.</param>
    /// <param name="collPoint">Point where Body got touched by the
    /// explosion</param>
    /// </summary>
    private void AddExplosionForce(Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius, Vector2 collPoint)
    {
        Vector3 diff = new Vector3(collPoint.x, collPoint.y, 0) - explosionPosition;
        // Falls off linearly with distance: radius 2, contact 1 away gives 0.5 of the force.
        float sc = 1.0f - (diff.magnitude / explosionRadius);
        // Contact exactly at the radius would give zero force, so a small minimum is kept.
        if (sc == 0)
        {
            sc = 0.01f;
        }
        body.AddForceAtPosition(diff.normalized * explosionForce * Mathf.Abs(sc), collPoint);
    }
}
