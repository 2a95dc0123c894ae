/*
 * Player singleton set in Awake. While the mouse is held, the arm turns toward the cursor.
 * Releasing the button fires a bullet if any remain and the cursor is in the allowed region. A
 * body speed above 0.5 ends the level through Kill. CheckDynamics polls once a second until no
 * bullet exists and every DynamicObject has settled, then reports a loss. Disabling the component
 * stops both Update and CheckDynamics.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [SerializeField]
    private int m_numberOfBullets;
    [SerializeField]
    private int m_bestBullets;
    [SerializeField]
    private Transform m_arm;
    [SerializeField]
    private Rigidbody2D m_body;
    [SerializeField]
    private Rigidbody2D m_head;

    private bool m_failed = false;

    private float m_angle;
    private Camera m_cam;

    private static PlayerController instance;

    public int NumberOfBullets
    {
        get { return m_numberOfBullets; }
    }
    public int BestBullets
    {
        get { return m_bestBullets; }
    }
    public float Angle
    {
        get { return m_angle; }
    }
    public Transform Arm
    {
        get { return m_arm; }
    }
    public static PlayerController Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
        m_arm.eulerAngles = new Vector3(0f, 0f, 180f);
        m_cam = GameObject.Find("Main Camera").GetComponent<Camera>();
    }

    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            Vector3 p = m_cam.ScreenToWorldPoint(Input.mousePosition);
            p = p - m_arm.position;
            Vector2 v = new Vector2(p.x, p.y).normalized;

            // Vector2.Angle is unsigned (0 to 180), so the right-hand side is mirrored. Cursor
            // straight left gives 90, and straight right gives 90, which becomes 270. The angle
            // grows counterclockwise from up, matching a z rotation.
            m_angle = Vector2.Angle(Vector2.up, v);
            if (Mathf.Sign(p.x) == 1f)
            {
                m_angle = 360f - m_angle;
            }

            m_arm.eulerAngles = new Vector3(0f, 0f, m_angle);
        }

        if (Input.GetMouseButtonUp(0))
        {
            Vector3 p = m_cam.ScreenToWorldPoint(Input.mousePosition);
            // Fires only when the release point has world y above 0 and x above -0.3.
            if (m_numberOfBullets > 0 && p.y > 0 && p.x > -0.3f)
            {

                AudioManager.playMove();
                BulletsManager.Instance.CreateBullet(transform);
                m_numberOfBullets--;
            }
        }

        // Stays true on later frames, so Kill repeats until Lose disables this component.
        if (Mathf.Abs(m_body.velocity.magnitude) > 0.5f)
        {
            Kill();
        }
    }

    private void Kill()
    {
        m_head.gravityScale = 0.9f;
        UIBaseManager.Instance.Lose();
    }

    public void CheckDynamics()
    {
        if (!enabled)
        {
            return;
        }

        // A single Bullet-tagged object anywhere postpones the check by one second.
        GameObject bullet = GameObject.FindWithTag("Bullet");

        if (bullet != null)
        {
            Invoke("CheckDynamics", 1f);
            return;
        }

        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Dynamic"))
        {
            if (go.GetComponent<DynamicObject>() != null)
            {
                // Objects moving faster than 0.02 count as still moving.
                if (go.rigidbody2D.velocity.magnitude > 0.02f)
                {
                    Invoke("CheckDynamics", 1f);
                    return;
                }
            }
        }

        UIBaseManager.Instance.Lose();
        return;
    }
}
