namespace Tordaza.BowTieXP.Diagram.Svg
{
    /// <summary>
    /// A group of SVG style properties, written as the text of a style attribute.
    /// </summary>
    public interface IStyle
    {
        string GetStyleString();
    }
}
