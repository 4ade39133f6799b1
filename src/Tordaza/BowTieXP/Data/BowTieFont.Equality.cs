namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Two fonts are equal when they are written the same, so a compare and a change check see no
    /// difference between a font and the same font read back from a file.
    /// </summary>
    public partial class BowTieFont
    {
        public override bool Equals(object obj)
        {
            return obj is BowTieFont other && other.FontString == FontString;
        }

        public override int GetHashCode()
        {
            return FontString.GetHashCode();
        }
    }
}
