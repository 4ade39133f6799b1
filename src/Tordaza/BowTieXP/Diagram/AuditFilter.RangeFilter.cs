namespace Tordaza.BowTieXP.Diagram
{
    public partial class AuditFilter
    {
        /// <summary>
        /// The range, from -1 to 1, an answer profile must lie in, as SetRangeFilter set it.
        /// </summary>
        public void GetRangeFilter(out float minimum, out float maximum)
        {
            minimum = rangeMinimum;
            maximum = rangeMaximum;
        }
    }
}
