/*
 * Runs the first-level tutorial. Start may show a tap-here hint. Each time BulletsManager creates
 * a bullet, the hint is hidden and a prepared tween sequence plays, typing the instruction into
 * the text mesh and then fading it out.
 */
namespace SimplyBullets
{
    using Holoville.HOTween;
    using Holoville.HOTween.Plugins;
    using UnityEngine;

    public class TutorialManager : MonoBehaviour
    {
        private const string INSTRUCTION = "To win you must kill all mafia men.";

        // ----------------------------------------------
        // Serialized Fields
        // ----------------------------------------------

        [SerializeField]
        private tk2dTextMesh m_textMesh;

        [SerializeField]
        private GameObject m_tapHere;

        // ----------------------------------------------
        // Private Members
        // ----------------------------------------------

        Sequence m_instruction;

        // ----------------------------------------------
        // Unity Methods
        // ----------------------------------------------

        private void OnEnable()
        {
            BulletsManager.OnBulletCreated += HandleOnBulletCreated;
        }
        
        private void OnDisable()
        {
            BulletsManager.OnBulletCreated -= HandleOnBulletCreated;
        }

        private void Awake()
        {
            // The sequence is only built here; it plays when the first bullet is fired.
            m_instruction = new Sequence();
            // The sequence types the string over 6 seconds, holds it for 4, then fades the alpha
            // to 0 over 4, for 14 seconds in total.
            var t1 = HOTween.To(m_textMesh, 6f,
                                new TweenParms().Prop("text", new PlugString(INSTRUCTION, EaseType.Linear)));
            m_instruction.Append(t1);
            m_instruction.AppendInterval(4f);
            Color c = m_textMesh.color;
            c.a = 0;
            var t2 = HOTween.To(m_textMesh, 4f,
                                new TweenParms().Prop("color", c)
                                                .Ease(EaseType.Linear));
            m_instruction.Append(t2);
        }

        private void Start()
        {
            // The hint stays hidden only when the level to load is above 1 and the saved level is
            // above 1. With no saved progress the stored level reads as 0, so the hint shows.
            if (Globals.lvToLoad > 1 && PlayerPrefs.GetInt("lv", 0) > 1) {
                return;
            }
            m_tapHere.SetActive(true);
        }

        /// <summary>
        /// This runs on every created bullet, including the first, which is what starts the
        /// instruction.
        /// </summary>
        private void HandleOnBulletCreated(object sender, System.EventArgs e)
        {
            m_tapHere.SetActive(false);
            m_instruction.Play();
        }
    }
}
