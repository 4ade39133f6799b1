/*
 * Holds five Color values in a sealed mutable object, each backed by its own debugger-hidden field
 * and read or written directly. Nothing ties the values together, so any combination, including
 * identical colors, is accepted.
 */
using System.Diagnostics;
using System.Drawing;

namespace ActionEnumeration;

public sealed class MenuItemColors
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _arrow;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _checkmark;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _checkmarkBackground;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _itemBackground;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _text;

    public MenuItemColors()
    {
    }

    public Color Arrow
    {
        get { return _arrow; }
        set { _arrow = value; }
    }

    public Color Checkmark
    {
        get { return _checkmark; }
        set { _checkmark = value; }
    }

    /// <summary>
    /// Stored apart from Checkmark, so the two can be set independently and either can stay
    /// Color.Empty.
    /// </summary>
    public Color CheckmarkBackground
    {
        get { return _checkmarkBackground; }
        set { _checkmarkBackground = value; }
    }

    public Color ItemBackground
    {
        get { return _itemBackground; }
        set { _itemBackground = value; }
    }

    public Color Text
    {
        get { return _text; }
        set { _text = value; }
    }
}
