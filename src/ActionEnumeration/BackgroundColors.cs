/*
 * Wraps a single Color in a sealed mutable object; until Background is set it returns
 * default(Color), which equals Color.Empty.
 */
using System.Diagnostics;
using System.Drawing;

namespace ActionEnumeration;

public sealed class BackgroundColors
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Color _background;

    public BackgroundColors()
    {
    }

    public Color Background
    {
        get { return _background; }
        set { _background = value; }
    }
}
