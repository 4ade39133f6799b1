using System.Drawing;

namespace ActionEnumeration
{
    /// <summary>
    /// The fixed colours of the diagram shapes that have no styling of their own.
    /// </summary>
    internal static class ColorBrewer
    {
        internal static class BrewColorCollection
        {
            internal static class RcaEvent
            {
                internal static readonly Color Regular = Color.FromArgb(255, 230, 153);
                internal static readonly Color RegularGradient = Color.White;
            }
        }
    }
}
