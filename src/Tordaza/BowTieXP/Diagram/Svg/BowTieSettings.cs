namespace Tordaza.BowTieXP.Diagram.Svg
{
    /// <summary>
    /// Constants the SVG writer shares.
    /// </summary>
    internal static class BowTieSettings
    {
        /// <summary>
        /// The namespace every SVG element is created in.
        /// </summary>
        public const string SvgNamespace = "http://www.w3.org/2000/svg";
    }
}
