// Stand-in for the Unity engine (which can't be had here): the components that the game's scripts
// use, with just the members they call. No drawing, no sound output, no gravity.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A part of a game object.
    /// </summary>
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;

        public Transform transform => m_gameObject.transform;

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public string tag => m_gameObject.tag;

        public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();

        public Renderer renderer => GetComponent<Renderer>();

        public Collider collider => GetComponent<Collider>();

        public T GetComponent<T>() where T : Component
        {
            return m_gameObject.GetComponent<T>();
        }

        public void SendMessage(string methodName, object value) => m_gameObject.SendMessage(methodName, value);
    }

    /// <summary>
    /// A component that can be switched on and off.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                m_enabled = value;
                Engine.Sync();
            }
        }
    }

    /// <summary>
    /// Base of the game's scripts: the engine calls their messages by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_live;
        internal bool m_started;

        /// <summary>
        /// Calls the named method after the given seconds, even while disabled, never after Destroy.
        /// </summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));

        /// <summary>
        /// Steps the routine now and then once a frame until it ends.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.routines.Add((this, routine));
            Engine.Resume(this, routine);
        }

        /// <summary>
        /// Awake and OnEnable when first active, OnEnable and OnDisable as it goes live or not.
        /// </summary>
        internal void Refresh()
        {
            if (m_destroyed || !gameObject.activeInHierarchy && !m_live)
            {
                return;
            }
            if (!m_awoken)
            {
                m_awoken = true;
                Engine.Send(this, "Awake", null);
            }
            bool live = m_enabled && gameObject.activeInHierarchy;
            if (live != m_live)
            {
                m_live = live;
                Engine.Send(this, live ? "OnEnable" : "OnDisable", null);
            }
        }
    }

    /// <summary>
    /// Place, rotation (Euler angles about z) and children of a game object; no parent rotation or
    /// scale is applied.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private Transform m_parent;
        private readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 eulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>
        /// Setting it re-parents and keeps the world position.
        /// </summary>
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 p = position;
                m_parent?.m_children.Remove(this);
                m_parent = value;
                value?.m_children.Add(this);
                position = p;
                Engine.Sync();
            }
        }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
            set { localPosition = m_parent == null ? value : value - m_parent.position; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z); }
            set { eulerAngles = value.eulerAngles; }
        }

        public Transform root => m_parent == null ? this : m_parent.root;

        public Transform GetChild(int index) => m_children[index];

        public Transform FindChild(string name) => m_children.Find(child => child.name == name);

        /// <summary>
        /// Moves along its own axes, turned by its rotation about z.
        /// </summary>
        public void Translate(float x, float y, float z)
        {
            float a = eulerAngles.z * Mathf.Deg2Rad;
            position += new Vector3(x * Mathf.Cos(a) - y * Mathf.Sin(a), x * Mathf.Sin(a) + y * Mathf.Cos(a), z);
        }

        internal bool IsIn(Transform other) => this == other || m_parent != null && m_parent.IsIn(other);

        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
    }

    /// <summary>
    /// An orthographic camera centred on its position.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            return transform.position + new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, position.z);
        }
    }

    /// <summary>
    /// A sound that is playing or not; nothing is heard.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private bool m_playing;

        public float pitch = 1;
        public float volume = 1;
        public AudioClip clip;

        public bool isPlaying => m_playing;

        /// <summary>
        /// Plays a clip from a new object at a point, so the sound outlives whatever started it.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
        }

        public void Play() => m_playing = true;

        public void Stop() => m_playing = false;

        public void Pause() => m_playing = false;
    }

    /// <summary>
    /// A sound's data; nothing is held.
    /// </summary>
    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Something drawn, shown or hidden.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Draws a sprite.
    /// </summary>
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    /// <summary>
    /// The area that takes a click or a tap; off means it takes none.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Moves its object by velocity x deltaTime; no gravity, no drag.
    /// </summary>
    public class Rigidbody2D : Component
    {
        private float m_torque;

        public Vector2 velocity;
        public float mass = 1;
        public float gravityScale = 1;

        public void AddForce(Vector2 force) => velocity += force * (0.02f / mass);

        public void AddForceAtPosition(Vector2 force, Vector2 position) => AddForce(force);

        public void AddTorque(float torque) => m_torque += torque;

        public bool IsSleeping() => velocity.x == 0 && velocity.y == 0;

        public void WakeUp()
        {
        }
    }

    /// <summary>
    /// A 2D collider; a trigger reports overlaps without bouncing.
    /// </summary>
    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    /// <summary>
    /// The only shape: a circle at the object's position.
    /// </summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    /// <summary>
    /// One point where two colliders meet.
    /// </summary>
    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    /// <summary>
    /// What a collision message tells: the other collider and the contact point.
    /// </summary>
    public class Collision2D
    {
        public readonly Collider2D collider;
        public readonly ContactPoint2D[] contacts;

        internal Collision2D(Collider2D other, Vector2 point)
        {
            collider = other;
            contacts = new[] { new ContactPoint2D { point = point } };
        }

        public GameObject gameObject => collider.gameObject;

        public Transform transform => collider.transform;
    }
}
