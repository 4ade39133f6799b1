/*
 * Holds three Color values in a sealed mutable object whose properties read and write their own
 * backing fields, accepting any Color without validation or change notification.
 */
using System.Diagnostics;
using System.Drawing;

namespace ActionEnumeration;

public sealed class BackgroundBorderTextColors
{
    /// <summary>
    /// Hidden from debugger variable windows so each value shows once, under its property.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _background;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _border;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _text;

    public BackgroundBorderTextColors()
    {
    }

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
