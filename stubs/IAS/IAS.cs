// Stand-in for the in-house ad service (a plain one: there is no ad server here). It serves no
// advert: GetAdvert ends without raising OnAdReceived.
using System;
using System.Collections;
using MELRATEC.Enums;
using MELRATEC.Events;
using UnityEngine;

namespace MELRATEC.Enums
{
    /// <summary>
    /// The shapes of advert.
    /// </summary>
    public enum AdSize
    {
        Square
    }
}

namespace MELRATEC.Events
{
    /// <summary>
    /// A received advert: its link and picture.
    /// </summary>
    public class EventAdArgs : EventArgs
    {
        public AdInfo AdInfo;
        public Texture2D Image;
    }

    /// <summary>
    /// What an advert links to.
    /// </summary>
    public class AdInfo
    {
        public string AdUrl;
    }
}

/// <summary>
/// The in-house ad service.
/// </summary>
public class IAS
{
    public static IAS Instance = new IAS();

    public static event EventHandler<EventAdArgs> OnAdReceived;

    /// <summary>
    /// Asks for the advert with this id; none comes.
    /// </summary>
    public IEnumerator GetAdvert(string id, AdSize size)
    {
        yield break;
    }

    /// <summary>
    /// Asks for any advert of this size; none comes.
    /// </summary>
    public IEnumerator GetAdvert(AdSize size)
    {
        yield break;
    }
}
