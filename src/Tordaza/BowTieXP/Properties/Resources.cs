using System.Drawing;

namespace Tordaza.BowTieXP.Properties
{
    /// <summary>
    /// The program's resource texts and images. The key names give the texts ({n} marks the n-th argument the
    /// caller formats in); images are drawn in code.
    /// </summary>
    internal partial class Resources
    {
        internal static string ExceptionAssertNull { get { return "Value must not be null"; } }
        internal static string TermHazard { get { return "Hazard"; } }
        internal static string TermParent { get { return "Parent"; } }
        internal static string TermTopEvent { get { return "Top event"; } }
    }
}
