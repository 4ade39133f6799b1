/*
 * Holds a background and a text Color in a sealed mutable object; both start as Color.Empty and
 * change only through their setters.
 */
using System.Diagnostics;
using System.Drawing;

namespace ActionEnumeration;

public sealed class HeaderColors
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _background;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _text;

    public HeaderColors()
    {
    }

    public Color Background
    {
        get { return _background; }
        set { _background = value; }
    }

    public Color Text
    {
        get { return _text; }
        set { _text = value; }
    }
}
