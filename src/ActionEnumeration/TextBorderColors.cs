/*
 * Holds a border and a text Color in a sealed mutable object; getters return the stored values, or
 * Color.Empty if never set, and setters overwrite them.
 */
using System.Diagnostics;
using System.Drawing;

namespace ActionEnumeration;

public sealed class TextBorderColors
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _border;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _text;

    public TextBorderColors()
    {
    }

    public Color Border
    {
        get { return _border; }
        set { _border = value; }
    }

    public Color Text
    {
        get { return _text; }
        set { _text = value; }
    }
}
