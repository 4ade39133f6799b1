/*
 * Holds eight Color values in a sealed mutable object; each property reads and writes its own
 * field with no validation, events or cross-checks. A new instance has every value at Color.Empty
 * until a caller assigns it.
 */
using System.Diagnostics;
using System.Drawing;

namespace ActionEnumeration;

public sealed class MenuStripColors
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _arrow;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _backgroundBottom;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _backgroundTop;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _border;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _checkmark;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _checkmarkBackground;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _iconBackground;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _separator;

    public MenuStripColors()
    {
    }

    public Color Arrow
    {
        get { return _arrow; }
        set { _arrow = value; }
    }

    /// <summary>
    /// BackgroundBottom and BackgroundTop are two independent fields; nothing here orders them or
    /// requires them to differ, so setting one leaves the other as it was.
    /// </summary>
    public Color BackgroundBottom
    {
        get { return _backgroundBottom; }
        set { _backgroundBottom = value; }
    }

    public Color BackgroundTop
    {
        get { return _backgroundTop; }
        set { _backgroundTop = value; }
    }

    public Color Border
    {
        get { return _border; }
        set { _border = value; }
    }

    public Color Checkmark
    {
        get { return _checkmark; }
        set { _checkmark = value; }
    }

    /// <summary>
    /// Kept apart from Checkmark and IconBackground; each setter touches only its own field.
    /// </summary>
    public Color CheckmarkBackground
    {
        get { return _checkmarkBackground; }
        set { _checkmarkBackground = value; }
    }

    public Color IconBackground
    {
        get { return _iconBackground; }
        set { _iconBackground = value; }
    }

    public Color Separator
    {
        get { return _separator; }
        set { _separator = value; }
    }
}
