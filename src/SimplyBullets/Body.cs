/*
 * Controls each target body. On Start it registers with BodyManager, finds its Head, Blood and
 * Arm_N children, and hides the blood and arms. Every frame it clamps velocity and kills itself
 * when moving. Kill runs once only: it shows the arms, loosens the head, swaps in the dead sprite,
 * decrements BodyManager's count, and moves the whole hierarchy to layer 13.
 */
namespace SimplyBullets
{
    using UnityEngine;

    /// <summary>
    /// Class <c>Body</c>
    /// Contains all the functionality for the man targets.
    /// </summary>
    public class Body : MonoBehaviour
    {
        private bool m_killed;
        /// <summary>
        /// Head rigidbody and the Blood object are found by child name in Start; Kill and Bloody
        /// rely on those children existing.
        /// </summary>
        private Rigidbody2D m_head;
        private GameObject[] m_arms;
        private float m_maxVelocity;
        private GameObject m_blood;

        private void Awake()
        {
            m_killed = false;
            m_maxVelocity = 10.0f;
            m_arms = new GameObject[2];
        }

        private void Start()
        {
            // Registering also enables BodyManager, which then checks for a win each LateUpdate.
            BodyManager.Instance.NumbersOfBodies++;
            BodyManager.Instance.enabled = true;
            foreach (Transform child in transform) {
                if (child.name == "Head") {
                    m_head = child.rigidbody2D;
                }
                if (child.name == "Blood") {
                    m_blood = child.gameObject;
                    m_blood.SetActive(false);
                }
                // Children named Arm_0 and Arm_1 are stored by the number after the underscore.
                // The array has two slots, and the arms stay hidden until Kill.
                if (child.name.Split('_')[0] == "Arm") {
                    m_arms[int.Parse(child.name.Split('_')[1])] = child.gameObject;
                    child.gameObject.SetActive(false);
                }
            }
        }

        // Controle the velocity of every body
        private void Update()
        {
            // Each axis is clamped to plus or minus 10 independently. Any axis moving faster than
            // 0.55 kills the body. Example: velocity (12, -0.3) becomes (10, -0.3), and the body
            // dies because 12 exceeds 0.55.
            Vector2 v = rigidbody2D.velocity;
            for (int i = 0; i < 2; i++)
            {
                if (Mathf.Abs(rigidbody2D.velocity[i]) > m_maxVelocity)
                {
                    v[i] = m_maxVelocity * Mathf.Sign(rigidbody2D.velocity[i]);
                }

                if (Mathf.Abs(rigidbody2D.velocity[i]) > 0.55f && ! m_killed)
                {
                    Kill();
                }
            }
            rigidbody2D.velocity = v;

            // The rigidbody is woken every frame, so physics keeps simulating it even when at
            // rest.
            if (rigidbody2D.IsSleeping())
            {
                rigidbody2D.WakeUp();
            }
        }

        private void OnCollisionStay2D(Collision2D collision)
        {
            if (!m_killed) {
                return;
            }
        }

        private void SetLayerRecursively(GameObject obj, int newLayer)
        {
            if (null == obj)
            {
                return;
            }
            
            obj.layer = newLayer;
            
            foreach (Transform child in obj.transform)
            {
                if (null == child)
                {
                    continue;
                }
                SetLayerRecursively(child.gameObject, newLayer);
            }
        }

        /// <summary>
        /// The early return makes repeated kills harmless, so the body counter drops once per body.
        /// </summary>
        public void Kill()
        {
            if (m_killed) {
                return;
            }
            GetComponent<AudioSource>().Play();
            m_killed = true;
            m_head.gravityScale = .9f;
            m_arms[0].SetActive(true);
            m_arms[1].SetActive(true);
            rigidbody2D.AddTorque(500.0f);
            GetComponent<SpriteRenderer>().sprite = BodyManager.Instance.DeadBody;
            BodyManager.Instance.NumbersOfBodies--;
            // Boom ignores bodies on layer 13, so an explosion cannot run Bloody or Kill again on
            // this dead body.
            this.SetLayerRecursively(gameObject, 13);
        }

        public void Bloody()
        {
            m_blood.SetActive(true);
        }
    }
}
