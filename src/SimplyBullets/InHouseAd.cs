/*
 * Shows a square in-house advert on this object's sprite and opens a link when the object is
 * tapped. Awake picks a store link by platform, and Start requests an ad as a coroutine. When the
 * ad service raises its received event, the handler swaps in the ad's image and URL, so later taps
 * open the ad instead of the store.
 */
namespace SimplyBullets
{
    using MELRATEC.Enums;
    using MELRATEC.Events;
    using UnityEngine;

    public class InHouseAd : MonoBehaviour 
    {
        // ----------------------------------------------
        // Market URLs
        // ----------------------------------------------
        
        private const string AMAZON_LINK =  "amzn://apps/android?s=Example%20Games%20Studio";
        private const string GOOGLE_PLAY_LINK = "https://play.google.com/store/apps/developer?id=Example+Games+Studio";
        private const string ITUNES_LINK = "https://itunes.apple.com/us/artist/example-games-studio/id000000000";
        private const string WINDOWS_PHONE_LINK = "http://www.windowsphone.com/en-GB/store/publishers?publisherId=Example%20Games%20Studio";
        
        // ----------------------------------------------
        // Serialized Fields
        // ----------------------------------------------

        [SerializeField]
        private bool m_isAmazon;

        /// <summary>
        /// When set, a specific ad is never requested, even in scene 0.
        /// </summary>
        [SerializeField]
        private bool m_randomOnStart;

        // ----------------------------------------------
        // Private Members
        // ----------------------------------------------

        private string m_linkToFollow;

        // ----------------------------------------------
        // Unity Methods
        // ----------------------------------------------

        private void OnEnable()
        {
            // The subscription in OnEnable is paired with removal in OnDisable, so a disabled or
            // destroyed object no longer receives ads.
            IAS.OnAdReceived += HandleOnAdReceived;
        }

        private void OnDisable()
        {
            IAS.OnAdReceived -= HandleOnAdReceived;
        }

        private void Awake()
        {
            // Android chooses between two store links by m_isAmazon. On a platform matching none
            // of these branches, no link is set until an ad arrives.
            if (Application.platform == RuntimePlatform.Android) {
                if (m_isAmazon) {
                    m_linkToFollow = AMAZON_LINK;
                }
                else {
                    m_linkToFollow = GOOGLE_PLAY_LINK;
                }
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                m_linkToFollow = ITUNES_LINK;
            }
            else if (Application.platform == RuntimePlatform.WP8Player) {
                m_linkToFollow = WINDOWS_PHONE_LINK;
            }
        }

        private void Start()
        {
            // Scene index 0 without the random flag asks for the ad with id "1"; every other case
            // asks for any square ad.
            if (Application.loadedLevel == 0 && ! m_randomOnStart) {
                StartCoroutine(IAS.Instance.GetAdvert("1", AdSize.Square));
            }
            else {
                StartCoroutine(IAS.Instance.GetAdvert(AdSize.Square));
            }
        }

        private void OnMouseDown()
        {
            Application.OpenURL(m_linkToFollow);
        }

        // ----------------------------------------------
        // Event Handler
        // ----------------------------------------------

        private void HandleOnAdReceived(object sender, EventAdArgs e)
        {
            // The pivot of 0.5, 0.5 centres the sprite on the object, and the rect covers the
            // whole received texture.
            m_linkToFollow = e.AdInfo.AdUrl;
            (renderer as SpriteRenderer).sprite = Sprite.Create(e.Image, new Rect(0, 0, e.Image.width, e.Image.height), Vector2.one * 0.5f);
        }
    }
}
