/*
 * Wraps one Color, Glyph, in a sealed mutable object with a plain getter and setter and no
 * validation.
 */
using System.Diagnostics;
using System.Drawing;

namespace ActionEnumeration;

public sealed class GlyphOnlyColors
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _glyph;

    public GlyphOnlyColors()
    {
    }

    public Color Glyph
    {
        get { return _glyph; }
        set { _glyph = value; }
    }
}
