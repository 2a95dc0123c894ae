// Stand-in for the Unity engine (which can't be had here): its objects and game objects, with just
// the members that the game's scripts and the example call. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine keeps; copies and destroys game objects.
    /// </summary>
    public class Object
    {
        internal bool m_destroyed;

        public virtual string name { get; set; }

        public static Object Instantiate(Object original) => Engine.Copy(original, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Copy(original, position, rotation);

        /// <summary>
        /// Removes a game object at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => Engine.destroying.Add(obj as GameObject);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.m_kept = true;
        }

        /// <summary>
        /// The components of type T on active game objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.Active().SelectMany(go => go.m_components.OfType<T>()).ToArray();
        }
    }

    /// <summary>
    /// A named object in the scene holding a Transform and other components.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_kept;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            m_components.Add(new Transform { m_gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)m_components[0];

        public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();

        public bool activeSelf => m_active;

        public bool activeInHierarchy => m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            m_active = value;
            Engine.Sync();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.m_gameObject = this;
            m_components.Add(component);
            Engine.Sync();
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return m_components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Calls the named method of each MonoBehaviour here, with the value when it takes one.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in m_components.OfType<MonoBehaviour>().ToArray())
            {
                Engine.Send(behaviour, methodName, value);
            }
        }

        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(go => go.name == name);

        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(go => go.tag == tag).ToArray();
    }
}
