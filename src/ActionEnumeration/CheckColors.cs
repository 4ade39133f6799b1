/*
 * Holds three Color values in a sealed mutable object, each property storing its own field as
 * given with no checks.
 */
using System.Diagnostics;
using System.Drawing;

namespace ActionEnumeration;

public sealed class CheckColors
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _checkmark;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _checkmarkBackground;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _text;

    /// <summary>
    /// Parameterless and empty, so every color starts as Color.Empty and callers fill them in, for
    /// example with an object initializer.
    /// </summary>
    public CheckColors()
    {
    }

    public Color Checkmark
    {
        get { return _checkmark; }
        set { _checkmark = value; }
    }

    public Color CheckmarkBackground
    {
        get { return _checkmarkBackground; }
        set { _checkmarkBackground = value; }
    }

    public Color Text
    {
        get { return _text; }
        set { _text = value; }
    }
}
