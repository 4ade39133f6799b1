/*
 * Holds three Color values, background, border and glyph, in a sealed mutable object.
 */
using System.Diagnostics;
using System.Drawing;

namespace ActionEnumeration;

public sealed class GlyphColors
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _background;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _border;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _glyph;

    public GlyphColors()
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

    /// <summary>
    /// Returns Color.Empty until assigned, because the constructor sets nothing; the setter keeps
    /// whatever value it is given, named or not.
    /// </summary>
    public Color Glyph
    {
        get { return _glyph; }
        set { _glyph = value; }
    }
}
