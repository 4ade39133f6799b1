/*
 * Holds eight Color values in a sealed mutable object, each property a direct read or write of its
 * own debugger-hidden field. The class computes nothing and checks nothing, so every value is
 * whatever was last assigned, or Color.Empty on a new instance.
 */
using System.Diagnostics;
using System.Drawing;

namespace ActionEnumeration;

public sealed class ToolStripColors
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _background;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _border;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _grip;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _overflowButtonBackground;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _overflowButtonGlyph;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _separator;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _separatorAccent;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _tray;

    public ToolStripColors()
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

    public Color Grip
    {
        get { return _grip; }
        set { _grip = value; }
    }

    /// <summary>
    /// Separate fields from Background; changing Background leaves both overflow-button values
    /// untouched.
    /// </summary>
    public Color OverflowButtonBackground
    {
        get { return _overflowButtonBackground; }
        set { _overflowButtonBackground = value; }
    }

    public Color OverflowButtonGlyph
    {
        get { return _overflowButtonGlyph; }
        set { _overflowButtonGlyph = value; }
    }

    public Color Separator
    {
        get { return _separator; }
        set { _separator = value; }
    }

    /// <summary>
    /// SeparatorAccent is independent of Separator: nothing derives one from the other, so both
    /// must be set when both are needed.
    /// </summary>
    public Color SeparatorAccent
    {
        get { return _separatorAccent; }
        set { _separatorAccent = value; }
    }

    public Color Tray
    {
        get { return _tray; }
        set { _tray = value; }
    }
}
