// Stand-in for the HOTween tween library (which can't be had here): a working replacement of what
// TutorialManager calls. A played Sequence is stepped once a frame by a hidden MonoBehaviour.
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>
    /// How a tween moves over its time; only linear here.
    /// </summary>
    public enum EaseType
    {
        Linear
    }

    /// <summary>
    /// Makes tweens.
    /// </summary>
    public static class HOTween
    {
        public static Tweener To(object target, float duration, TweenParms parms) => new Tweener(target, duration, parms);
    }

    /// <summary>
    /// The property a tween moves and its end value.
    /// </summary>
    public class TweenParms
    {
        internal string m_property;
        internal object m_endValue;

        public TweenParms Prop(string propertyName, object endValue)
        {
            m_property = propertyName;
            m_endValue = endValue;
            return this;
        }

        public TweenParms Ease(EaseType easeType) => this;
    }

    /// <summary>
    /// Moves a field of its target by reflection: a PlugString shows the share of its text that
    /// the time has reached, a Color moves linearly from its value at the start to the end value.
    /// </summary>
    public class Tweener
    {
        private readonly object m_target;
        private readonly TweenParms m_parms;
        private bool m_started;
        private Color m_from;

        internal readonly float m_duration;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            m_target = target;
            m_duration = duration;
            m_parms = parms;
        }

        internal void Apply(float share)
        {
            FieldInfo field = m_target.GetType().GetField(m_parms.m_property);
            object value;
            if (m_parms.m_endValue is PlugString)
            {
                string text = ((PlugString)m_parms.m_endValue).m_text;
                value = text.Substring(0, (int)(text.Length * share));
            }
            else
            {
                if (!m_started)
                {
                    m_started = true;
                    m_from = (Color)field.GetValue(m_target);
                }
                Color to = (Color)m_parms.m_endValue;
                value = new Color(m_from.r + (to.r - m_from.r) * share, m_from.g + (to.g - m_from.g) * share,
                                  m_from.b + (to.b - m_from.b) * share, m_from.a + (to.a - m_from.a) * share);
            }
            field.SetValue(m_target, value);
        }
    }

    /// <summary>
    /// Tweens and pauses one after another; runs only once played.
    /// </summary>
    public class Sequence
    {
        private readonly List<(float start, Tweener tween)> m_items = new List<(float, Tweener)>();
        private float m_length;
        private float m_elapsed;

        public void Append(Tweener tween)
        {
            m_items.Add((m_length, tween));
            m_length += tween.m_duration;
        }

        public void AppendInterval(float duration) => m_length += duration;

        public void Play() => SequenceRunner.Play(this);

        /// <summary>
        /// Moves the sequence on; false once it is complete.
        /// </summary>
        internal bool Step(float deltaTime)
        {
            float before = m_elapsed;
            m_elapsed += deltaTime;
            foreach ((float start, Tweener tween) in m_items)
            {
                if (m_elapsed >= start && before <= start + tween.m_duration)
                {
                    tween.Apply(System.Math.Min(1, (m_elapsed - start) / tween.m_duration));
                }
            }
            return m_elapsed < m_length;
        }
    }

    /// <summary>
    /// The hidden behaviour, made on first use, that steps the played sequences once a frame.
    /// </summary>
    internal class SequenceRunner : MonoBehaviour
    {
        private static SequenceRunner instance;
        private readonly List<Sequence> m_playing = new List<Sequence>();

        internal static void Play(Sequence sequence)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("HOTween");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<SequenceRunner>();
            }
            if (!instance.m_playing.Contains(sequence))
            {
                instance.m_playing.Add(sequence);
            }
        }

        private void Update() => m_playing.RemoveAll(sequence => !sequence.Step(Time.deltaTime));
    }
}

namespace Holoville.HOTween.Plugins
{
    /// <summary>
    /// Types out a text over the tween's time.
    /// </summary>
    public class PlugString
    {
        internal readonly string m_text;

        public PlugString(string endValue, EaseType easeType)
        {
            m_text = endValue;
        }
    }
}
