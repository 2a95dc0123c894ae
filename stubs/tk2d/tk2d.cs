// Stand-in for 2D Toolkit (which can't be had here): a working replacement of the text mesh, sliced
// sprite and UI items that the game calls. Nothing is drawn; the example clicks the items.
using System;
using UnityEngine;

/// <summary>
/// A line of text and its colour.
/// </summary>
public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
    public Color color = new Color(1, 1, 1, 1);

    /// <summary>
    /// Makes a change of text or colour show; there is nothing to redraw here.
    /// </summary>
    public void Commit()
    {
    }
}

/// <summary>
/// A sprite tinted by its colour.
/// </summary>
public class tk2dSlicedSprite : MonoBehaviour
{
    public Color color = new Color(1, 1, 1, 1);
}

/// <summary>
/// A clickable UI item.
/// </summary>
public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick;

    /// <summary>
    /// A click on the item, as the example gives it.
    /// </summary>
    public void Click() => OnClick?.Invoke();
}

/// <summary>
/// A button that is on or off; a click on its object's item flips it.
/// </summary>
public class tk2dUIToggleButton : MonoBehaviour
{
    public bool IsOn;

    public event Action<tk2dUIToggleButton> OnToggle;

    private void Awake() => GetComponent<tk2dUIItem>().OnClick += Toggle;

    private void Toggle()
    {
        IsOn = !IsOn;
        OnToggle?.Invoke(this);
    }
}

/// <summary>
/// The toggle control the sound checkbox uses.
/// </summary>
public class tk2dUIToggleControl : tk2dUIToggleButton
{
}
