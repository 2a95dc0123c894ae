using SimplyBullets;
using UnityEngine;
using System;

/// <summary>
/// Class <c>BulletsManager</c>
/// As the name already implies, this class manages bullets.
/// </summary>
public class BulletsManager : MonoBehaviour
{
    [SerializeField]
    private Transform m_bulletPrefab;

    private int m_numberOfShotsFired;

    private static BulletsManager instance;

    /// <summary>
    /// Raised before the bullet is spawned, with null event args.
    /// </summary>
    public static event EventHandler OnBulletCreated;

    public int NumberOfShotsFired
    {
        get { return m_numberOfShotsFired; }
    }

    public static BulletsManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
        m_numberOfShotsFired = 0;
    }

    /// <summary>
    /// Method <c>CreateBullet</c> creates a bullet
    /// The bullet will be created on the position and the rotation of Arm
    /// which is a child of the cannon. It fires in the actual angle the Arm
    /// object has.
    /// <param name="arm">Arm of the cannon</param>
    /// </summary>
    public void CreateBullet(Transform arm)
    {
        if (OnBulletCreated != null)
            OnBulletCreated(this, null);

        m_numberOfShotsFired++;
        Transform o = (Transform) Instantiate(m_bulletPrefab, arm.GetComponent<PlayerController>().Arm.position, arm.GetComponent<PlayerController>().Arm.rotation);
        // Converts the arm angle to a direction with 0 pointing up; 57.295 is degrees per radian,
        // e.g. angle 90 gives (1, 0).
        float angle = 360.0f - arm.GetComponent<PlayerController>().Angle;
        // A single large impulse; Bullet then rescales the speed to its fixed magnitude.
        o.rigidbody2D.AddForce(new Vector2(Mathf.Sin(angle / 57.295f), Mathf.Cos(angle / 57.295f)) * 150000.0f);
    }

    /// <summary>
    /// Method <c>CreateBullet</c>
    /// Creates a new bullet out of values. Because of that there is NO
    /// ADDITIONAL FORCE which is applied to the bullet.
    /// <param name="pos">The position of the bullet</param>
    /// <param name="rot">The rotation of the bullet</param>
    /// <param name="velo">The velocity of the bullet</param>
    /// <param name="num">Number of bounces(x- or y-collision only for this
    /// kind of bullet</param>
    /// </summary>
    public void CreateBullet(Vector3 pos, Quaternion rot, Vector2 velo, int num)
    {
        // No shot is counted and no event is raised for bullets made this way.
        Transform o = (Transform) Instantiate(m_bulletPrefab, pos, rot);
        o.rigidbody2D.velocity = velo;
        o.GetComponent<Bullet>().NumberOfBounces = num;
    }
}
