/*
 * Holds three Color values, background, border and text, as a sealed mutable object with plain
 * property access.
 */
using System.Diagnostics;
using System.Drawing;

namespace ActionEnumeration;

public sealed class FrameColors
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _background;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _border;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _text;

    public FrameColors()
    {
    }

    /// <summary>
    /// Color is a struct, so the getter hands back a copy, and changing that copy leaves the stored
    /// value as it was.
    /// </summary>
    public Color Background
    {
        get { return _background; }
        set { _background = value; }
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
