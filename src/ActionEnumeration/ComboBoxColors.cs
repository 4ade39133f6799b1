/*
 * Groups seven Color values in a sealed mutable object: two plain ones, two prefixed Button and
 * three prefixed Glyph. Each property passes straight through to its own field, so setting one
 * never affects another, and no value is checked.
 */
using System.Diagnostics;
using System.Drawing;

namespace ActionEnumeration;

public sealed class ComboBoxColors
{
    /// <summary>
    /// Fields are hidden from the debugger so the inspector lists only the public properties, not
    /// each color twice.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _background;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _border;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _buttonBackground;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _buttonBorder;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _glyphBackground;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _glyphArrow;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _glyphBorder;

    public ComboBoxColors()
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
    /// Button values are separate fields from Background and Border; setting those does not carry
    /// over here.
    /// </summary>
    public Color ButtonBackground
    {
        get { return _buttonBackground; }
        set { _buttonBackground = value; }
    }

    public Color ButtonBorder
    {
        get { return _buttonBorder; }
        set { _buttonBorder = value; }
    }

    public Color GlyphBackground
    {
        get { return _glyphBackground; }
        set { _glyphBackground = value; }
    }

    public Color GlyphArrow
    {
        get { return _glyphArrow; }
        set { _glyphArrow = value; }
    }

    public Color GlyphBorder
    {
        get { return _glyphBorder; }
        set { _glyphBorder = value; }
    }
}
