/*
 * Contract for diagram shapes that expose position, size, font and text, and build themselves into
 * an SvgElement tree.
 */
using System.Drawing;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    public interface ISvgShape
    {
        string Id { get; set; }
        PointF Location { get; set; }
        SizeF Size { get; set; } 
        Data.BowTieFont Font { get; set; }
        string Text { get; set; }

        SvgElement GetSvgElement();                

    }
}
