/*
 * Specializes ActionShape to draw in green: it supplies a bright and a dark green through the base
 * class's color hooks and reports that it shows active state.
 */
using System.Drawing;

namespace ActionEnumeration
{
  internal sealed class GreenPaintStyle : ActionShape
  {
    public GreenPaintStyle(Tordaza.BowTieXP.Data.GraphableEntity n, Tordaza.BowTieXP.Data.IBowTieList a_list, ICollapsibleDiagramView parent)
      : base(n, a_list, parent)
    { }

    protected override bool ShowsActiveState
    {
      get { return true; }
    }

    // The following two properties control the colors used.
    protected override Color PrimaryColor
    {
      get { return Color.FromArgb(0, 255, 0); }
    }

    protected override Color SecondaryColor
    {
      // Same hue as PrimaryColor at about 43% intensity (110 of 255).
      get { return Color.FromArgb(0, 110, 0); }
    }
  }
}
