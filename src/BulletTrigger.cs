/*
 * Kills any Body whose collider enters this trigger: it shows blood, calls Kill, pushes the body
 * down with a force of 1000, then copies the parent bullet's velocity onto the hit collider's
 * rigidbody.
 */
using SimplyBullets;
using UnityEngine;

public class BulletTrigger : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collider)
    {
        // A collider under a parent named Obj has its Body and rigidbody taken from that parent;
        // otherwise the collider's own object is used.
        if (collider.transform.parent.name == "Obj") {
            collider.transform.parent.GetComponent<Body>().Bloody();
            collider.transform.parent.GetComponent<Body>().Kill();
            collider.transform.parent.rigidbody2D.AddForce(Vector2.up * -1000.0f);
        } else {
            collider.transform.GetComponent<Body>().Bloody();
            collider.transform.GetComponent<Body>().Kill();
            collider.transform.rigidbody2D.AddForce(Vector2.up * -1000.0f);
        }
        collider.transform.rigidbody2D.velocity = transform.parent.rigidbody2D.velocity;
    }
}
