/*
 * Holds the assets bodies need, the dead sprite and the boom prefab. It also holds a live count of
 * bodies that bodies increase on Start and decrease on Kill, and it calls the UI's Win while that
 * count is zero.
 */
namespace SimplyBullets
{
    using UnityEngine;

    public class BodyManager : MonoBehaviour
    {
        [SerializeField]
        private Sprite m_deadBody;

        [SerializeField]
        private Transform m_boomPrefab;

        private int m_numbersOfBodies;

        private static BodyManager instance;

        public int NumbersOfBodies
        {
            get { return m_numbersOfBodies; }
            set { m_numbersOfBodies = value; }
        }

        public Sprite DeadBody
        {
            get { return m_deadBody; }
        }

        public Transform BoomPrefab
        {
            get { return m_boomPrefab; }
        }
        
        public static BodyManager Instance
        {
            get { return instance; }
        }

        private void Awake()
        {
            instance = this;
            m_numbersOfBodies = 0;
            // It starts disabled so LateUpdate cannot see a zero count before any Body has
            // registered; the first Body's Start turns it on.
            enabled = false;
        }

        private void LateUpdate()
        {
            // This runs in every LateUpdate while the count is zero, so Win may be called on many
            // frames.
            if ( 0 == m_numbersOfBodies ) {
                UIBaseManager.Instance.Win();
            }
        }
	}
}
